/*
 * Shows a queue of assets and downloads them one after another. DrawScreen hides the installer's
 * detail panel and calls Init, which builds one row per entry in assetsList and wires the Download
 * button to the item at startingDownload. DownloadAll subscribes OnDownloadComplete, starts the
 * download and runs a coroutine that copies DownloadInstance's progress into the current row. Each
 * successful result marks the row INSTALLED, advances startingDownload and starts the next item.
 * The static downloadstate blocks the back button while a download runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class DownloadList : MonoBehaviour 
{
	[HideInInspector]
	public GameObject
		sampleButton;
	[HideInInspector]
	public Button
		download;
	public GameObject
		buttonParent;
	public GameObject
		downloadListParent;
	[HideInInspector]
	public GameObject[]
		btns;
	[HideInInspector]
	public List<AssetBundleClass>
		assetsList = new List<AssetBundleClass>();
	
	[HideInInspector]
	public int
		totalbutton;
	public TopBar
		topBar;
	public BottomBar
		bottomBar;
	/// <summary>
	/// Index into assetsList and btns of the item being or next to be downloaded; advanced only on
	/// success.
	/// </summary>
	[HideInInspector]
	public int 
		startingDownload;
	[HideInInspector]
	public GameObject
		ProgressBar_Parent;
	/// <summary>
	/// Static, so one value is shared by every instance; BackButton reads it.
	/// </summary>
	public static AssetDownloadState
		downloadstate;
	[HideInInspector]
	public Image
		ProgressBar;
	[HideInInspector]
	public Text
		ProgressBar_percenteges;
	public AssetBundleClass
		assets;
	public string
		AssetName;
	public int
		percentage;
	public float
		processValue;
	public void DrawScreen()
	{
		MenuITS.uiManager.AssetInstaller.AssetDetails.SetActive (false);
		gameObject.SetActive (true);
		TopBarItems ();
		Init ();
		ShowScreen ();
	}
	
	public void Init()
	{
		startingDownload = 0;
		downloadListParent.SetActive (true);
		totalbutton = assetsList.Count;
		btns = new GameObject[totalbutton];
		ButtonArrangement ();

		download.gameObject.SetActive (true);
		// A listener left from an earlier visit would start a second download.
		download.onClick.RemoveAllListeners ();
		// The lambda reads startingDownload when clicked, not when added, so it starts whichever
		// item is current at that moment.
		download.onClick.AddListener (() => DownloadAll (assetsList[startingDownload]));
		downloadstate = AssetDownloadState.Not_downloading;
	}
	
	public void ShowScreen()
	{
		
	}
	
	/// <summary>
	/// Destroys the rows; totalbutton must still match the btns array Init built.
	/// </summary>
	public void ClearScreen()
	{
		gameObject.SetActive(false);
		for (int i = 0; i < totalbutton; i++) {
			Destroy(btns[i].gameObject);
		}
		downloadListParent.SetActive (false);
	}
	
	/// <summary>
	/// Fills each row from its AssetBundleClass: name, size in MB, thumbnail, upper-cased type and
	/// a 0 MB progress text; status reads FREE and the progress bar stays hidden until that item
	/// starts.
	/// </summary>
	public void ButtonArrangement ()
	{
		for (int i = 0; i < totalbutton; i++) {
			btns [i] = Instantiate (sampleButton); 
			// AssetClass writes the shared AssetName field, which the next line reads.
			AssetClass (assetsList [i]);
			btns [i].transform.FindChild ("Model_Name").GetComponent<Text> ().text = AssetName;
			btns [i].transform.FindChild ("Asset_Size").GetComponent<Text> ().text = "" + assetsList [i].file_size + "MB";
			btns [i].transform.FindChild ("Thumbnail").GetComponent<Image> ().sprite = assetsList [i].ThumbnailImage;
			btns [i].transform.FindChild ("Category_Name").GetComponent<Text> ().text = "" + assetsList [i].assetType.ToString ().ToUpper ();
			btns [i].transform.FindChild ("Progress Bar").FindChild ("value Size").GetComponent<Text> ().text = "" + 0 + " MB/" + assetsList [i].file_size + " MB";
			btns [i].transform.FindChild ("Model_Status0").GetComponent<Text> ().text = "FREE" ;
			btns [i].transform.FindChild ("Status Symbol0").gameObject.SetActive (false) ;
			btns [i].transform.FindChild ("Progress Bar").gameObject.SetActive (false);
			btns [i].name = "DownloadList " + (i + 1);
			btns [i].transform.parent = buttonParent.transform;
			btns [i].GetComponent<RectTransform> ().localScale = new Vector3 (5.001085f, 1.500325f, 1.370111f);
		}
	}

	public void TopBarItems ()
	{
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(() => BackButton());
	}
	
	/// <summary>
	/// Ignored while downloadstate is Downloading; otherwise returns to previousMenu.
	/// </summary>
	public void BackButton()
	{		
		if (downloadstate != AssetDownloadState.Downloading) {
			ClearScreen();	
			MenuITS.uiManager.DrawMenu (MenuITS.uiManager.previousMenu);
		}
	}

	/// <summary>
	/// Hides the Download button and clears its listeners so a second click cannot start another
	/// download; the current row swaps its status text for a zeroed progress bar.
	/// </summary>
	public void DownloadAll (AssetBundleClass Assets)
	{
		assets = Assets;
		downloadstate = AssetDownloadState.Not_downloading;
		download.onClick.RemoveAllListeners ();
		download.gameObject.SetActive (false);
		if (downloadstate != AssetDownloadState.Downloading) {

			downloadstate = AssetDownloadState.Downloading;
			btns [startingDownload].transform.FindChild ("Model_Status0").gameObject.SetActive (false);
			btns [startingDownload].transform.FindChild ("Progress Bar").gameObject.SetActive (true);
			btns [startingDownload].transform.FindChild ("Progress Bar").FindChild ("Progress").GetComponent<Image> ().fillAmount = 0;
			btns [startingDownload].transform.FindChild ("Progress Bar").FindChild ("ProgressPercentage").GetComponent<Text> ().text = "" + 0 + "%";
			MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
			MenuITS.assetBundleDownload.downloadAsset (Assets);
			StartCoroutine (Progressbar (assets));
		}
	}
	
	/// <summary>
	/// Polls DownloadInstance each frame and updates the current row until the reported percentage
	/// reaches 100.
	/// </summary>
	IEnumerator Progressbar (AssetBundleClass Assets)
	{
		percentage = 0;
		processValue = 0;
		while (percentage <  100) {
			percentage =(int)DownloadInstance.percentage;
			processValue = DownloadInstance.progressvalue;
			Progressbar (percentage, processValue, Assets);
			yield return null;
		}
	}

	/// <summary>
	/// On success the item is marked fully_downloaded and recorded by SetDownloads, its row shows
	/// INSTALLED, and the next item starts until startingDownload reaches assetsList.Count. On
	/// failure the row returns to FREE and Download reappears for the same item.
	/// </summary>
	public void OnDownloadComplete (DownloadResultDataNew _drdn)
	{
		// Other loads and downloads report on the same event; only this item's result counts.
		if (_drdn.id != assets.id) return;
		// Detached before DownloadAll subscribes again for the next item, keeping one handler
		// attached at a time.
		MenuITS.assetBundleDownload.downloadResultEvent -= OnDownloadComplete;
		if (_drdn.success == true ) {
			downloadstate = AssetDownloadState.Not_downloading;
			assets.downloadState = DownloadState.fully_downloaded;
			StartCoroutine(MenuITS.allAssetManager.SetDownloads(assets.id));
			// Advanced before the row is updated, so the finished row is startingDownload - 1:
			// after item 0 succeeds the index is 1, row 0 shows INSTALLED and item 1 starts.
			startingDownload++;
			btns [startingDownload - 1].transform.FindChild ("Model_Status0").gameObject.SetActive (true);
			btns [startingDownload - 1].transform.FindChild ("Model_Status0").GetComponent<Text> ().text= "INSTALLED";
			btns [startingDownload - 1].transform.FindChild ("Status Symbol0").gameObject.SetActive (true);
			if (startingDownload < assetsList.Count) {
				DownloadAll (assetsList [startingDownload]);
			} else {
				downloadstate = AssetDownloadState.Not_downloading;
			}
		}
		else
		{
			downloadstate = AssetDownloadState.Not_downloading;

			btns [startingDownload].transform.FindChild ("Model_Status0").gameObject.SetActive (true);
			btns [startingDownload].transform.FindChild ("Model_Status0").GetComponent<Text> ().text= "FREE";
			btns [startingDownload].transform.FindChild ("Status Symbol0").gameObject.SetActive (false);
		}
		if (_drdn.success == true) {
			btns [startingDownload - 1].transform.FindChild ("Progress Bar").gameObject.SetActive (false);
		} else {
			btns [startingDownload].transform.FindChild ("Progress Bar").gameObject.SetActive (false);
			download.gameObject.SetActive(true);
			// DownloadAll cleared the earlier listener, so this is the button's only one; it
			// retries the failed item.
			download.onClick.AddListener (() => DownloadAll (assetsList[startingDownload]));
		}
	}
	
	/// <summary>
	/// Percentage_Range is a 0 to 1 fraction: with 0.25 and a 40 MB file the row shows 10 MB /40 MB
	/// and the bar is a quarter full.
	/// </summary>
	public void Progressbar (int percentage, float Percentage_Range, AssetBundleClass Assets)
	{
		btns [startingDownload].transform.FindChild ("Progress Bar").FindChild ("ProgressPercentage").GetComponent<Text> ().text = "" + percentage + "%";
		btns [startingDownload].transform.FindChild ("Progress Bar").FindChild ("value Size").GetComponent<Text> ().text = "" + System.Math.Round (Percentage_Range * Assets.file_size, 2) + " MB /" + Assets.file_size + " MB";
		btns [startingDownload].transform.FindChild ("Progress Bar").FindChild ("Progress").GetComponent<Image> ().fillAmount = Percentage_Range;
	}


	/// <summary>
	/// Engines use EngineClass.nameValue upper-cased, coaches nameValue, chapters chapter_name, and
	/// sounds and routes their component's object name; any other type leaves AssetName null.
	/// </summary>
	public void AssetClass (AssetBundleClass assets)
	{
		AssetName = null;
		if (assets.assetType == AssetBundleType.engine) {
			AssetName = assets.GetComponent<EngineClass> ().nameValue.ToUpper ();
			Debug.Log ("" + AssetName);
		} else if (assets.assetType == AssetBundleType.coach) {
			AssetName = assets.GetComponent<CoachClass> ().nameValue;
		} else if (assets.assetType == AssetBundleType.chapter) {
			AssetName = assets.GetComponent<ChapterClass> ().chapter_name;
		} else if (assets.assetType == AssetBundleType.sound) {
			AssetName = assets.GetComponent<SoundClass> ().name;
		} else if (assets.assetType == AssetBundleType.route) {
			AssetName = assets.GetComponent<RouteClass> ().name;
		}

	}
}
