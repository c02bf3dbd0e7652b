using UnityEngine;

/// <summary>
/// One downloadable item (engine, coach, chapter, sound, route or an info) as its info lists it.
/// </summary>
public class AssetBundleClass : MonoBehaviour {
	public int id;
	public int version;
	public int supported_bundle_version;
	public DownloadState downloadState;
	public AssetBundleType assetType;
	public string local_link;
	public float file_size;
	public Sprite ThumbnailImage;

	// A free server item whose bundle is stored on this device counts as downloaded.
	void Awake() {
		if (downloadState == DownloadState.local && MenuITS.assetBundleDownload != null && MenuITS.assetBundleDownload.checkIfLocal(this))
			downloadState = DownloadState.fully_downloaded;
	}
}
