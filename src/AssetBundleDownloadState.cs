// Older name for the shipped state of DownloadState: nothing on the server.
public static class AssetBundleDownloadState {
	public const DownloadState Not_uploaded = DownloadState.not_downloaded;
}
