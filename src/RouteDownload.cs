// Older name for the downloaded state of DownloadState.
public static class RouteDownload {
	public const DownloadState Downloaded = DownloadState.fully_downloaded;
}
