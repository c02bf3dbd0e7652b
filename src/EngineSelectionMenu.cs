/*
 * Engine picker for the menu scene. DrawScreen first clears any earlier visit, then Init builds
 * one button per entry of the engine info's engineClass array, and ShowScreen places a 3D menu
 * model of each available engine under the menu camera's trainPosition. Engines shipped in
 * Resources are created at once, while engines whose bundles are stored locally load
 * asynchronously and arrive through LoadedFromLocal, with AllCompleted ending the wait. The index
 * saved under "gamedata_engine" picks the highlighted button, and ButtonManagement makes the
 * bottom bar's select button read Select or Download for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EngineSelectionMenu : MonoBehaviour {

	public GameObject a;
	public int totalButtons;
	public Button Sample_Button;
	public Button[] btns;
	public GameObject Button_Parent;
	public TopBar topBar;
	public BottomBar bottomBar;
	/// <summary>
	/// Index into engineClass, btns and engines for the highlighted engine; ShowScreen reads it
	/// from "gamedata_engine" and ButtonClicked writes it back.
	/// </summary>
	public int currentBtn;
	public Transform enginePosition;
	/// <summary>
	/// Parallel to engineClass: slot i holds the menu model for engine i, or stays null while its
	/// bundle loads or when it is neither in Resources nor stored locally.
	/// </summary>
	public GameObject[] engines;//currengine instantiated
	public GameObject preview;
	public GameObject previewButton;
	public Text speedValue;
	public Text powerValue;
	public Text serviceValue;
	public Text operatorValue;
	public Text nameValue;
	public Text jobValue;

	public int totalButton_Height;
	public Scrollbar scrollbar;
	/// <summary>
	/// Vertical offset that scrollBarRoutine scrolls the button list to, so the saved engine's
	/// button comes into view; set in Init.
	/// </summary>
	public float ScrollBarRange;

	public EngineInfo engineinfo;
	public Transform engineButtonParent;
	public RectTransform engineButtonScroll;
	public Transform engineInfoText;

	public void Init() {
		engineinfo = null;
		// The length of engineClass sizes engines and btns, so every later index loop relies on
		// these three arrays keeping the same length.
		engineinfo = MenuITS.allAssetManager.Infos [(int)AssetBundleType.engine].GetComponent<EngineInfo> ();
		totalButtons = engineinfo.engineClass.Length;
		engines = new GameObject[totalButtons];
		btns = new Button[totalButtons];

		// Each button counts as the sample's height plus 30 of spacing; for example a 70-high
		// button and a saved index of 3 give (70 + 30) * 3 = 300.
		ScrollBarRange = (Sample_Button.GetComponent<RectTransform> ().rect.height + 30) * PlayerPrefs.GetInt ("gamedata_engine");
		TopBarItems ();
		BottomBarItems ();
		Button_Arrangement();
		preview.SetActive (false);
	}


	public void Button_Arrangement() {
		for (int i = 0; i < totalButtons; i++)
		{
			btns[i] = Instantiate(Sample_Button);
			btns[i].name = "engineButton"+(i+1);
			// Running total of preferred heights, compared with 750 below to decide whether the
			// list needs its scrollbar.
			totalButton_Height += (int)btns[i].GetComponent<LayoutElement>().preferredHeight;
			btns[i].transform.parent = Button_Parent.transform;
			btns[i].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);//Resize the Button local scale to prevent any complexities in childObject values

		}

		/*******************************************************
		 * This is a Forloop containing a delegate that will be called by the Button Background Buutons.
		 * The delegate will make a call on ButtonClicked(i) where i is its Button Number.
		 * **************************************************/
		for (int i = 0; i < btns.Length; i++)
		{
			int temp = i;
			btns[i].onClick.AddListener(delegate () {

				ButtonClicked(temp);
			});
		}

		//for scroll bar disappear
		if (totalButton_Height <= 750) {
			scrollbar.gameObject.SetActive (false);
		}
	}

	public void Update() {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			BackButton();
		}
	}
	public void ShowScreen() {

		for (int i = 0; i < engines.Length; i++) {
			Destroy (engines [i]);
		}
		// Models are created before the selection is applied so ButtonManagement can show the
		// chosen engine's model when it was created synchronously.
		InstantiateAbsentEngines ();
		currentBtn = PlayerPrefs.GetInt ("gamedata_engine");
		// currentBtn already equals the saved index here, so ButtonClicked only colours the
		// buttons and fills the info texts; the explicit call below sets up the select button and
		// the model.
		ButtonClicked (currentBtn);
		ButtonManagement ();
	}

	public void LoadedFromLocal(DownloadResultDataNew _drdn){
		if (_drdn.success == true) {
			for(int i=0;i<engineinfo.engineClass.Length;i++){
				// Results arrive asynchronously and carry no index, so a result is matched to its
				// slot by comparing bundle ids.
				if (engineinfo.engineClass[i].GetComponent<AssetBundleClass>().id == _drdn.id) {
					//here we instantiate from sampleMenuEngine
					engines [i] = Instantiate(_drdn.asset.transform.FindChild("MenuEngine").gameObject);
					engines [i].transform.parent = Menu.MenuSceneCamera.transform.FindChild("trainPosition");
					//perform subsequent scalings
					engines [i].transform.localScale=new Vector3 (15,15,15);
					engines [i].transform.localPosition = Vector3.zero;
				}
			}
		}
		// Runs even when the load failed, so the bottom bar and preview follow the current
		// selection after every result.
		ButtonManagement ();
	}

	public void AllCompleted(){
		// Once every load has reported, both handlers are detached and the select button is shown,
		// which also lets BackButton act again.
		MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
		bottomBar.select.SetActive (true);
	}

	public void turnOffEngines(){
		for (int i = 0; i < engines.Length; i++) {
			if (engines [i]) {
				engines [i].SetActive (false);
			}
		}
	}

	public void InstantiateAbsentEngines() {
		Menu.MenuSceneCamera.SetActive (true);
		bool allInLocal = true;
		// Handlers are attached before the loop so that results of loads started inside it are not
		// missed.
		MenuITS.assetBundleDownload.downloadResultEvent += LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent += AllCompleted;
		for (int i = 0; i < engines.Length; i++) {
			
			if (engines [i] == null) {
				// InPath engines load from Resources by local_link and are created at once; only
				// the child named MenuEngine is copied, scaled by 15 and placed at the
				// trainPosition origin.
				if (engineinfo.engineClass [i].GetComponent<AssetBundleClass> ().downloadState == AssetDownloadStatus.InPath) {
					
					engines [i] = Instantiate(((GameObject)Resources.Load(engineinfo.engineClass [i].GetComponent<AssetBundleClass> ().local_link)).transform.FindChild("MenuEngine").gameObject);
					engines [i].transform.parent = Menu.MenuSceneCamera.transform.FindChild("trainPosition");
					//perform subsequent scalings
					engines [i].transform.localScale = new Vector3 (15, 15, 15);
					engines [i].transform.localPosition = Vector3.zero;

					Debug.Log (engines[i].transform.localScale+string.Empty+engines[i].transform.localPosition);
				}
				else{
					if (MenuITS.assetBundleDownload.checkIfLocal (engineinfo.engineClass [i].GetComponent<AssetBundleClass> ())) {
						Debug.Log ("calling id\t" + i);
						Debug.Log ("load from local called");
						// Any engine needing an asynchronous load clears allInLocal, leaving the
						// handlers attached until AllCompleted; an engine neither in path nor
						// local gets no model and later shows Download.
						allInLocal = false;
						MenuITS.assetBundleDownload.loadFromLocal (engineinfo.engineClass [i].GetComponent<AssetBundleClass> ());
					}
					else{
						Debug.Log ("not in local");
					}

				}

				/***************************THIS STATEMENT IS COMMON ON BOTH IF-ELSE IN THE PREVIOUS CODE AND IS HENCE USED HERE */
				/***************************CHANGE THE IMAGE OF THE BUTTONS IN THE SELECTION MENU */
				btns[i].transform.FindChild("image").GetComponent<Image>().sprite = engineinfo.engineClass[i].GetComponent<AssetBundleClass>().ThumbnailImage;

			}
		}
		// With no load pending, the waiting state ends here instead of in AllCompleted.
		if (allInLocal) {
			MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
			MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
			bottomBar.select.SetActive(true);

		}
	}

	/***********************Manage the buttons in the screen****************/
	void ButtonManagement(){
		// Three cases for the highlighted engine: in path, or stored locally, gives a translated
		// Select wired to SelectBtn and shows only that engine's model; otherwise the label
		// becomes Download, wired to DownloadPreviewBtn, and the preview panel replaces every
		// model.
		if (engineinfo.engineClass [currentBtn].GetComponent<AssetBundleClass> ().downloadState == AssetDownloadStatus.InPath) {
			bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Select";
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.AddListener (delegate() {
					SelectBtn ();
				});
			//text lang change
			bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = SelectLanguage.messageTranslate (bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text);
			turnOffEngines ();

			if (engines [currentBtn]) {
				engines [currentBtn].SetActive (true);
			}
					preview.SetActive (false);
				
		} else {
			if(MenuITS.assetBundleDownload.checkIfLocal(engineinfo.engineClass[currentBtn].GetComponent<AssetBundleClass>())){
				bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Select";
				bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = SelectLanguage.messageTranslate (bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text);
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.AddListener (delegate() {
					SelectBtn ();
				});
				turnOffEngines ();

				// The slot can still be null while its local bundle loads; LoadedFromLocal calls
				// this method again when the bundle arrives.
				if (engines [currentBtn])
					engines [currentBtn].SetActive (true);
				
				preview.SetActive (false);
			}
			else{
			bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Download";
			bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = SelectLanguage.messageTranslate (bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text);
			bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
			bottomBar.select.GetComponent<Button> ().onClick.AddListener (delegate() {
				DownloadPreviewBtn ();
			});
			turnOffEngines ();
			preview.SetActive (true);
			}
		}
	}

	public void DownloadPreviewBtn(){
		// Leaves this screen and opens the store with the installer on the highlighted engine,
		// passing currentBtn as the item index.
		ClearScreen();

		MenuITS.uiManager.DrawMenu (MenuType.downloadManager);
		AssetBundleClass asset=engineinfo.engineClass [currentBtn].GetComponent<AssetBundleClass> ();
		MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen (currentBtn, MenuITS.assetBundleDownload.checkIfLocal(asset),asset);
	}
	public void PurchaseBtn(){

	}

	public void TopBarItems() {
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);

		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(delegate() {
			BackButton();
		});
	}

	public void BottomBarItems() {
		bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
		bottomBar.gameObject.SetActive(true);
		// The select button stays hidden until engine loading finishes; BackButton checks it to
		// refuse leaving while loads are pending.
		bottomBar.select.SetActive(false);
		bottomBar.bottomBarText.gameObject.SetActive (true);
		bottomBar.bottomBarText.text = "ENGINE SELECTION";
		bottomBar.bottomBarText.text = SelectLanguage.messageTranslate (bottomBar.bottomBarText.text);

		//because this is a different button. Hence the listening of different button
		previewButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
		previewButton.GetComponent<Button> ().onClick.AddListener (delegate() {
			DownloadPreviewBtn ();
		});
	}

	public void DrawScreen() {
		// Removes the buttons, models and event handlers of any earlier visit before Init builds
		// new ones.
		ClearScreen();
		Init();
		bottomBar.select.SetActive(false);
		ShowScreen();
		gameObject.SetActive(true);

		// The list auto-scrolls only when its scrollbar is shown and the saved engine is not the
		// first; otherwise it is reset to the top.
		if (scrollbar.gameObject.activeInHierarchy && PlayerPrefs.GetInt ("gamedata_engine") != 0) {
			StartCoroutine (scrollBarRoutine());
		} else {
			Button_Parent.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (Button_Parent.GetComponent<RectTransform> ().anchoredPosition.x, 0, 0);
		}
	}

	//for scroll bar working.......
	IEnumerator scrollBarRoutine(){
		// Starts at the top, waits half a second, then moves the list up by 30 * deltaTime * 60
		// each frame (30 units a frame at 60 fps) until its y reaches ScrollBarRange; a scrollbar
		// value of 0 means the end is reached and stops the loop.
		float scrollvalue = -1f;
		Button_Parent.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (Button_Parent.GetComponent<RectTransform> ().anchoredPosition.x, 0, 0);
		float scrollrange =Button_Parent.GetComponent<RectTransform> ().anchoredPosition.y;
		scrollbar.value = 1;
		yield return new WaitForSeconds (0.5f);

		while (scrollrange < ScrollBarRange) {
			if(scrollbar.value!=0)
			{
				Button_Parent.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (Button_Parent.GetComponent<RectTransform> ().anchoredPosition.x,Button_Parent.GetComponent<RectTransform> ().anchoredPosition.y + 30 * Time.deltaTime * 60,0);
				scrollrange =Button_Parent.GetComponent<RectTransform> ().anchoredPosition.y;
				yield return null;
			}
			else{
				scrollrange = ScrollBarRange;
			}
		}
	}

	public void ClearScreen()
	{
		// Hides the 3D menu models together with this panel.
		Menu.MenuSceneCamera.SetActive(false);
		// Loads still running belong to this visit; the next one loads its engines again.
		MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
		for (int i = 0; i < engines.Length; i++) {
			Destroy (engines [i]);
		}
		for (int i = 0; i < btns.Length; i++) {
			if (btns [i] != null) {
				Destroy (btns [i].gameObject);

			}
		}

		// The bars are null-checked because ClearScreen runs at the start of DrawScreen, before
		// TopBarItems and BottomBarItems have assigned them on a first visit.
		if (topBar) {
			topBar.gameObject.SetActive (false);

		}
		if (bottomBar) {
			bottomBar.gameObject.SetActive(false);

		}
		gameObject.SetActive(false);
	}

	public void BackButton() {
		// Does nothing while the select button is hidden, which holds until the engine models have
		// finished loading.
		if (bottomBar.select.activeInHierarchy) {
			topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
			bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
			previewButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
			ClearScreen ();
			MenuITS.uiManager.DrawMenu (MenuType.mainMenu);
		}
	}

	public void SelectBtn() {

		topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
		bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
		previewButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
		// Stores the highlighted engine's bundle id and maximum speed for the game; the shared
		// bars' listeners were removed first so they keep no handlers from this screen.
		Game.gameData.engine_id = engineinfo.engineClass [currentBtn].GetComponent<AssetBundleClass> ().id;
		PlayerTrainManager.maxspeed = engineinfo.engineClass [currentBtn].maxspeed;
		ClearScreen ();
		MenuITS.uiManager.DrawMenu(MenuType.CompartmentSelectionMenu);
	}


	public void ButtonClicked(int index) {
		// Saved even when unchanged so the next visit highlights it again; ButtonManagement reruns
		// only when the index changes.
		PlayerPrefs.SetInt ("gamedata_engine", index);
		if (currentBtn != index) {
			currentBtn = index;
			ButtonManagement ();
		}
		for(int i=0;i<btns.Length;i++){
			//Editing the "Image" of the Buttons as per the Selection
			if (i != currentBtn) {
				btns[i].GetComponent<Image> ().color = MenuITS.uiManager.unselectionColor;
			} else {
				btns[i].GetComponent<Image> ().color = MenuITS.uiManager.selectionColor;
			}
		}
		//Changing the Informations value Text as per the Selection
		speedValue.text = engineinfo.engineClass [currentBtn].speedValue;
		powerValue.text = engineinfo.engineClass [currentBtn].powerValue;
		serviceValue.text = engineinfo.engineClass [currentBtn].serviceValue;
		operatorValue.text = engineinfo.engineClass [currentBtn].operatorValue;
		nameValue.text = engineinfo.engineClass [currentBtn].nameValue;
		jobValue.text = engineinfo.engineClass [currentBtn].jobValue;
	}

}
