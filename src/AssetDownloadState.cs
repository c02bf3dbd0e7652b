/// <summary>
/// Two values: a download not in progress, or one in progress.
/// </summary>
public enum AssetDownloadState {
	Not_downloading,
	Downloading,
}
