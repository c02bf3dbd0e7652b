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

	public AssetBundleClass GetAssetFromID(int id) {
		return null;
	}

	public IEnumerator GetDownloads(int id) {
		yield return null;
	}

	public IEnumerator SetDownloads(int id) {
		yield return null;
	}
}
