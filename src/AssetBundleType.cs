// In the order of the store's option buttons and AssetInstaller.categorySymbols.
public enum AssetBundleType {
	engine,
	coach,
	chapter,
	sound,
	route,
}
