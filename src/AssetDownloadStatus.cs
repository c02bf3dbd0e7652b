// Older name for the shipped state of DownloadState.
public static class AssetDownloadStatus {
	public const DownloadState InPath = DownloadState.not_downloaded;
}
