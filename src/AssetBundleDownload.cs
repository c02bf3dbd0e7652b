using UnityEngine;

public class AssetBundleDownload : MonoBehaviour {
	public delegate void DownloadResult(DownloadResultDataNew result);
	public delegate void DownloadResultCompleted();
	public event DownloadResult downloadResultEvent;
	public event DownloadResultCompleted DownloadResultCompletedEvent;

	public bool checkIfLocal(AssetBundleClass asset) {
		return asset.downloadState == DownloadState.not_downloaded;
	}

	public bool deleteLocalData(AssetBundleClass asset) {
		return false;
	}

	public void downloadAsset(AssetBundleClass asset) {
	}

	public void loadFromLocal(AssetBundleClass asset) {
	}
}
