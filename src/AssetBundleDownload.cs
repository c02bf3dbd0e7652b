using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Fetches items' bundles from the game's server and keeps them on this device under
/// persistentDataPath/bundles/&lt;id&gt;.prefab; loads stored bundles, and shipped items from Resources
/// (not_downloaded ones, and downloaded ones with no stored bundle whose local_link names a prefab there).
/// </summary>
public class AssetBundleDownload : MonoBehaviour {
	public const string server = "http://peldano.in/ServerCom/TestApplication/";

	public delegate void DownloadResult(DownloadResultDataNew result);
	public delegate void DownloadResultCompleted();
	public event DownloadResult downloadResultEvent;
	public event DownloadResultCompleted DownloadResultCompletedEvent;

	int loading;

	static string LocalPath(int id) {
		return Path.Combine(Application.persistentDataPath, "bundles", id + ".prefab");
	}

	public bool checkIfLocal(AssetBundleClass asset) {
		return asset.downloadState == DownloadState.not_downloaded || File.Exists(LocalPath(asset.id))
			|| (asset.downloadState == DownloadState.fully_downloaded && !string.IsNullOrEmpty(asset.local_link) && Resources.Load(asset.local_link) != null);
	}

	public bool deleteLocalData(AssetBundleClass asset) {
		if (!File.Exists(LocalPath(asset.id)))
			return false;
		File.Delete(LocalPath(asset.id));
		if (asset.downloadState == DownloadState.fully_downloaded)
			asset.downloadState = DownloadState.local;
		return true;
	}

	public void downloadAsset(AssetBundleClass asset) {
		StartCoroutine(Download(asset.id));
	}

	IEnumerator Download(int id) {
		DownloadInstance.percentage = 0;
		DownloadInstance.progressvalue = 0;
		WWW www = new WWW(server + "Bundles/" + id + ".prefab");
		while (!www.isDone) {
			DownloadInstance.progressvalue = www.progress;
			DownloadInstance.percentage = www.progress * 100;
			yield return null;
		}
		DownloadResultDataNew result = new DownloadResultDataNew();
		result.id = id;
		if (www.error == null) {
			result.asset = Open(() => www.assetBundle);
			if (result.asset != null) {
				Directory.CreateDirectory(Path.GetDirectoryName(LocalPath(id)));
				File.WriteAllBytes(LocalPath(id), www.bytes);
				result.success = true;
				DownloadInstance.progressvalue = 1;
				DownloadInstance.percentage = 100;
				// The progress bars that poll these see 100 and end before the result is raised.
				yield return null;
				yield return null;
			}
		} else
			Debug.Log("download " + id + ": " + www.error);
		if (downloadResultEvent != null)
			downloadResultEvent(result);
	}

	public void loadFromLocal(AssetBundleClass asset) {
		loading++;
		StartCoroutine(Load(asset.id, asset.downloadState == DownloadState.not_downloaded || !File.Exists(LocalPath(asset.id)) ? asset.local_link : null));
	}

	IEnumerator Load(int id, string link) {
		yield return null;
		DownloadResultDataNew result = new DownloadResultDataNew();
		result.id = id;
		result.asset = link != null ? (GameObject)Resources.Load(link) : Open(() => AssetBundle.LoadFromFile(LocalPath(id)));
		result.success = result.asset != null;
		loading--;
		if (downloadResultEvent != null)
			downloadResultEvent(result);
		if (loading == 0 && DownloadResultCompletedEvent != null)
			DownloadResultCompletedEvent();
	}

	// The bundle's main asset; null when it cannot be read.
	static GameObject Open(Func<AssetBundle> bundle) {
		try {
			AssetBundle b = bundle();
			return b != null ? (GameObject)b.mainAsset : null;
		} catch (Exception e) {
			Debug.Log(e.Message);
			return null;
		}
	}
}
