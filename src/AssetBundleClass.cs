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
}
