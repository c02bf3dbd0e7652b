using System.Collections;
using UnityEngine;

public class AllAssetManager : MonoBehaviour {
	public delegate void DownloadCount(int id, int count);
	public event DownloadCount DownloadCountEvent;

	/// <summary>
	/// Six slots in the order engine, coach, career, sound, route, express.
	/// </summary>
	public GameObject[] Infos;
	public GameObject gameInfo;

	// The item with that id among the children of the six infos; null when none has it.
	public AssetBundleClass GetAssetFromID(int id) {
		for (int i = 0; i < Infos.Length; i++) {
			for (int k = 0; Infos[i] != null && k < Infos[i].transform.childCount; k++) {
				AssetBundleClass asset = Infos[i].transform.GetChild(k).GetComponent<AssetBundleClass>();
				if (asset != null && asset.id == id)
					return asset;
			}
		}
		return null;
	}

	// Asks the server for the item's download count and raises DownloadCountEvent with it; nothing
	// when the server cannot be reached.
	public IEnumerator GetDownloads(int id) {
		WWW www = new WWW(AssetBundleDownload.server + "GetDownloads.php?id=" + id);
		yield return www;
		int count;
		if (www.error == null && int.TryParse(www.text.Trim(), out count) && DownloadCountEvent != null)
			DownloadCountEvent(id, count);
	}

	// Raises the item's download count on the server by one.
	public IEnumerator SetDownloads(int id) {
		yield return new WWW(AssetBundleDownload.server + "SetDownloads.php?id=" + id);
	}
}
