using UnityEngine;
using UnityEngine.UI;

public class DownloadManager : MonoBehaviour {
	public GameObject download_Tab;
	/// <summary>
	/// Button slots for the download tab; they are set in the Inspector and are not wired here.
	/// </summary>
	public Button[] DownloadManager_Option = new Button[5];
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DrawScreen () {
		gameObject.SetActive (true);
	}

	public void ClearScreen () {
		download_Tab.SetActive (false);
		gameObject.SetActive (false);
	}
}
