using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store: one option button a type of item, the chosen type's items as rows with their status;
/// a row opens the item in AssetInstaller.
/// </summary>
public class DownloadManager : MonoBehaviour {
	public GameObject download_Tab;
	/// <summary>
	/// Button slots for the download tab, in AssetBundleType order; wired in DrawScreen.
	/// </summary>
	public Button[] DownloadManager_Option = new Button[5];
	public CategoryDetailsItems sampleItem;
	/// <summary>
	/// Status symbols in the order free, installed, locked, update.
	/// </summary>
	public Sprite[] statusSymbols;
	public AssetBundleType currentType;
	List<GameObject> items = new List<GameObject>();
	static readonly string[] statusText = { "FREE", "INSTALLED", "LOCKED", "UPDATE" };

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp (KeyCode.Escape))
			BackButton ();
	}

	public void DrawScreen () {
		MenuITS.uiManager.currentMenu = MenuType.downloadManager;
		MenuITS.uiManager.AssetInstaller.gameObject.SetActive (true);
		MenuITS.uiManager.AssetInstaller.AssetDetails.SetActive (false);
		gameObject.SetActive (true);
		TopBar topBar = MenuITS.uiManager.topBar.GetComponent<TopBar> ();
		topBar.gameObject.SetActive (true);
		topBar.back.SetActive (true);
		topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
		topBar.back.GetComponent<Button> ().onClick.AddListener (() => BackButton ());
		for (int i = 0; i < DownloadManager_Option.Length; i++) {
			AssetBundleType type = (AssetBundleType)i;
			DownloadManager_Option [i].onClick.RemoveAllListeners ();
			DownloadManager_Option [i].onClick.AddListener (() => ShowItems (type));
		}
		ShowItems (currentType);
	}

	/// <summary>
	/// One row an item of the type's info, with name, category and status.
	/// </summary>
	public void ShowItems (AssetBundleType type) {
		currentType = type;
		foreach (GameObject item in items)
			Destroy (item);
		items.Clear ();
		download_Tab.SetActive (true);
		Transform info = MenuITS.allAssetManager.Infos [(int)type].transform;
		for (int i = 0; i < info.childCount; i++) {
			AssetBundleClass asset = info.GetChild (i).GetComponent<AssetBundleClass> ();
			if (asset == null)
				continue;
			int index = i, status = Status (asset);
			CategoryDetailsItems row = Instantiate (sampleItem);
			row.name = asset.name;
			row.transform.parent = download_Tab.transform;
			MenuITS.uiManager.AssetInstaller.AssetClass (asset);
			row.Model_Name.text = MenuITS.uiManager.AssetInstaller.AssetName;
			row.Model_Category.text = SelectLanguage.messageTranslate (type.ToString ().ToUpper ());
			row.Status.text = SelectLanguage.messageTranslate (statusText [status]);
			row.Status_Image.sprite = statusSymbols [status];
			row.ThumbNail.sprite = asset.ThumbnailImage;
			row.GetComponent<Button> ().onClick.AddListener (() => MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen (index, MenuITS.assetBundleDownload.checkIfLocal (asset), asset));
			items.Add (row.gameObject);
		}
	}

	// 0 free, 1 installed, 2 locked, 3 update (an "AssetState" of 1, as AssetInstaller reads it).
	int Status (AssetBundleClass asset) {
		if (asset.downloadState == DownloadState.locked)
			return 2;
		if (!MenuITS.assetBundleDownload.checkIfLocal (asset))
			return 0;
		return PlayerPrefs.GetInt ("AssetState" + asset.id) == 1 ? 3 : 1;
	}

	/// <summary>
	/// From an item's screen back to the list, from the list to the screen that opened the store;
	/// refused while AssetInstaller's download runs, as DownloadList refuses it.
	/// </summary>
	public void BackButton () {
		if (AssetInstaller.downloadstate == AssetDownloadState.Downloading)
			return;
		if (MenuITS.uiManager.currentMenu == MenuType.downloadmanagerdetails) {
			DrawScreen ();
		} else {
			ClearScreen ();
			MenuITS.uiManager.DrawMenu (MenuITS.uiManager.previousMenu);
		}
	}

	public void ClearScreen () {
		download_Tab.SetActive (false);
		gameObject.SetActive (false);
	}
}
