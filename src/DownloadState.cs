/// <summary>
/// not_downloaded (0) ships in Resources and loads through local_link.
/// </summary>
public enum DownloadState {
	not_downloaded = 0,
	local,
	locked,
	fully_downloaded,
}
