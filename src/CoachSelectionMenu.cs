/*
 * Builds and runs the coach-choice screen. DrawScreen calls Init, which reads the coach list from
 * the asset manager, makes one button per coach, sets the car limit from the saved graphics level
 * and restores the saved car count; ShowScreen then rebuilds the 3D coach models and reselects the
 * saved coach. Models come from Resources for coaches marked not_downloaded, or from an
 * asynchronous local load whose results arrive through LoadedFromLocal, with AllCompleted ending
 * the wait. ButtonManagement decides whether the bottom button selects the current coach or opens
 * the download screen. The chosen index and car count persist in PlayerPrefs under gamedata_coach
 * and gamedata_noc, and SelectBtn, BackButton and DownloadPreviewBtn leave through ClearScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoachSelectionMenu : MonoBehaviour {
	[HideInInspector]
	public GameObject
		a;
	[HideInInspector]
	public int
		totalButtons;
	[HideInInspector]
	public Button
		Sample_Button;
	[HideInInspector]
	public Button[]
		btns;
	public TopBar
		topBar;
	public BottomBar
		bottomBar;
	[HideInInspector]
	public int
		currentBtn;
	[HideInInspector]
	public Transform
		compartmentPosition;
	/// <summary>
	/// One menu model per coach, indexed like CoachInfo.coachClass and btns; a null slot has no
	/// model built yet, or its local load has not reported back.
	/// </summary>
	public GameObject[]
		compartments;
	public GameObject
		preview;
	public GameObject
		previewButton;
	public GameObject
		Button_Parent;
	public Text
		no_of_cars;
	public GameObject
		cars_up;
	public GameObject
		cars_down;
	/// <summary>
	/// Car count shown and saved; CarsUpDown keeps it between tierData.min_cars and
	/// tierData.max_cars.
	/// </summary>
	public int
		no_of_carsValue;
	public Transform
		coachButtonParent;
	public RectTransform
		coachButtonScroll;
	public RectTransform
		carSelection;
	public	Text
		nameValue;
	public	Scrollbar
		scrollbar;
	/// <summary>
	/// Sum of the buttons' preferred heights, compared with 750 in ButtonArrangement to decide
	/// whether the scrollbar is shown.
	/// </summary>
	[HideInInspector]
	public	int
		totalButton_Height;

	public CoachInfo
		CoachInfo;

	/// <summary>
	/// Distance the list is scrolled on opening so the saved coach comes into view; set in Init,
	/// consumed by scrollBarRoutine.
	/// </summary>
	public float
		ScrollBarRange;

	/// <summary>
	/// Must run before ShowScreen: it sizes compartments and btns from the coach count, and sets
	/// max_cars before the car count is clamped.
	/// </summary>
	public void Init () {
		CoachInfo = null;
		CoachInfo = MenuITS.allAssetManager.Infos [(int)AssetBundleType.coach].GetComponent<CoachInfo> ();
		totalButtons = CoachInfo.coachClass.Length;
		compartments = new GameObject[totalButtons];
		btns = new Button[totalButtons];
		// Each button is taken as its height plus 30 units of spacing, so with a height of 100 and
		// saved coach index 4 the range is 130 * 4 = 520.
		ScrollBarRange = ((Sample_Button.GetComponent<RectTransform>().rect.height + 30) * PlayerPrefs.GetInt ("gamedata_coach"));
		TopBarItems ();
		BottomBarItems ();
		// Graphics level 0 allows five cars and levels 1 and 2 allow six; any other value leaves
		// max_cars as it was.
		if (PlayerPrefs.GetInt ("graphics") == 0) {
			MenuITS.tierData.max_cars = 5;
		} else if (PlayerPrefs.GetInt ("graphics") == 1) {
			MenuITS.tierData.max_cars = 6;
		} else if (PlayerPrefs.GetInt ("graphics") == 2) {
			MenuITS.tierData.max_cars = 6;
		}
		ButtonArrangement ();
		preview.SetActive (false);
		No_of_Cars_Init ();
		// A step of zero only clamps the saved count to the tier limits and refreshes the label,
		// the arrow colours and the stored values.
		CarsUpDown (0);
	}
	public void ButtonArrangement ()
	{
		for (int i = 0; i < totalButtons; i++) {
			btns [i] = Instantiate (Sample_Button);
			btns [i].name = "coachButton" + (i + 1);
			// Adds each button's preferredHeight. With a height of 100 and 5 buttons the total is
			// 500, which is at most 750, so the scrollbar is hidden.
			totalButton_Height += ((int)btns[i].GetComponent<LayoutElement> ().preferredHeight); 
			btns [i].transform.parent = Button_Parent.transform;
			// Setting transform.parent keeps the world transform, so the local scale is reset to 1
			// to fit the new parent.
			btns [i].GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		}

		for (int a = 0; a < btns.Length; a++) { 
			// Each listener captures its own copy of the index; capturing the for-loop variable
			// directly would give every button the final value of a.
			int aux = a;
			btns [a].onClick.AddListener (() => ButtonClicked (aux));
		}
		if (totalButton_Height <= 750)
		{
			scrollbar.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Escape acts like the back button, which does nothing while Select is hidden.
	/// </summary>
	public void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			BackButton ();
		}
	}

	/// <summary>
	/// Removing listeners before adding keeps repeated visits from stacking handlers that would
	/// step the count more than once per click.
	/// </summary>
	public void No_of_Cars_Init () {
		no_of_carsValue = PlayerPrefs.GetInt ("gamedata_noc");
		no_of_cars.text = "" + no_of_carsValue;
		cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
		cars_up.GetComponent<Button> ().onClick.RemoveAllListeners ();
		cars_up.GetComponent<Button> ().onClick.AddListener (delegate() {
			CarsUpDown (1);
		});
		cars_down.GetComponent<Button> ().onClick.RemoveAllListeners ();
		cars_down.GetComponent<Button> ().onClick.AddListener (delegate() {
			CarsUpDown (-1);
		});
	}

	/// <summary>
	/// Steps the count by sign, clamps it to min_cars and max_cars, dims the arrow whose limit is
	/// reached (alpha 100 instead of 255), and stores the result in Game.gameData and PlayerPrefs.
	/// </summary>
	public void CarsUpDown (int sign)
	{
		// At 3 a decrease returns before anything is changed or saved, leaving only the down arrow
		// dimmed.
		if (no_of_carsValue == 3 && sign == -1) {
			cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
			return;
		}
		no_of_carsValue += sign;
		// Example with max_cars 6: from 6 a +1 gives 7, which is not below 6, so it is set back to
		// 6 and the up arrow is dimmed.
		if (no_of_carsValue < MenuITS.tierData.max_cars) {
			cars_up.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
		} else {
			no_of_carsValue = MenuITS.tierData.max_cars;
			cars_up.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
		}

		if (no_of_carsValue > MenuITS.tierData.min_cars) {
			cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
		} else {
			no_of_carsValue = MenuITS.tierData.min_cars;
			cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
		}
		// A count of 3 dims the down arrow even when min_cars is lower, matching the early return
		// above.
		if ( no_of_carsValue == 3)
		{
			cars_down.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
		}
		no_of_cars.text = "" + no_of_carsValue;
		
		Game.gameData.number_of_cars = no_of_carsValue;
		PlayerPrefs.SetInt ("gamedata_noc", no_of_carsValue);
	}
	
	/// <summary>
	/// Destroys models from an earlier visit so InstantiateAbsentCoaches finds every slot empty and
	/// rebuilds it.
	/// </summary>
	public void ShowScreen () {
		for (int i = 0; i < compartments.Length; i++) {

			Destroy (compartments [i]);		
		}
		InstantiateAbsentCoaches ();
		// currentBtn already equals the saved index, so ButtonClicked sees no change and skips
		// ButtonManagement; the explicit call after it fills that gap.
		currentBtn = PlayerPrefs.GetInt ("gamedata_coach");
		ButtonClicked (currentBtn);
		ButtonManagement ();
	}

	/// <summary>
	/// Handler for downloadResultEvent: puts the bundle's MenuCoach child into each slot whose id
	/// matches the result, then refreshes the bottom button in case the current coach was the one
	/// loaded.
	/// </summary>
	public void LoadedFromLocal (DownloadResultDataNew _drdn)
	{
		Debug.Log ("drdn id:" + _drdn.id);
		Debug.Log ("_drdn.asset.gameObject\t" + _drdn.asset.name);

		if (_drdn.success == true) {
			for (int i = 0; i < CoachInfo.coachClass.Length; i++) {
				if (CoachInfo.coachClass [i].GetComponent<AssetBundleClass> ().id == _drdn.id) {
					compartments [i] = Instantiate (_drdn.asset.transform.FindChild ("MenuCoach").gameObject);
					compartments [i].transform.parent = Menu.MenuSceneCamera.transform.FindChild ("trainPosition");
					compartments [i].transform.localPosition = Vector3.zero;
					compartments [i].transform.localScale = new Vector3 (15, 15, 15);
					Debug.Log ("here too");
				}
			}
		}
		ButtonManagement ();
	}

	/// <summary>
	/// Raised when the requested loads are done: detaches both handlers and reveals Select, which
	/// also re-enables BackButton.
	/// </summary>
	public void AllCompleted ()
	{
		MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
		bottomBar.select.SetActive (true);
	}

	/// <summary>
	/// For each empty slot, a coach marked not_downloaded is built at once from Resources via
	/// local_link, one found in local storage is loaded asynchronously, and any other gets no
	/// model; each empty slot's button gets its thumbnail.
	/// </summary>
	public void InstantiateAbsentCoaches ()
	{
		// The scene camera holds trainPosition, under which each model is placed at the origin
		// with scale 15.
		Menu.MenuSceneCamera.SetActive (true);
		bool allInLocal = true;

		// Handlers are attached before any load starts so no result is missed. If nothing loads
		// from local storage, the allInLocal check below detaches them again.
		MenuITS.assetBundleDownload.downloadResultEvent += LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent += AllCompleted;

		for (int a = 0; a < compartments.Length; a++) {

			if (compartments [a] == null) {


				if (CoachInfo.coachClass [a].GetComponent<AssetBundleClass> ().downloadState == DownloadState.not_downloaded) {
					Debug.Log ("" + a);
					
					compartments [a] = Instantiate ((Resources.Load (CoachInfo.coachClass [a].GetComponent<AssetBundleClass> ().local_link) as GameObject).transform.FindChild ("MenuCoach").gameObject);
					compartments [a].transform.parent = Menu.MenuSceneCamera.transform.FindChild ("trainPosition");
					compartments [a].transform.localScale = new Vector3 (15, 15, 15);
					compartments [a].transform.localPosition = Vector3.zero;
					Debug.Log ("here");
				} else if (MenuITS.assetBundleDownload.checkIfLocal (CoachInfo.coachClass [a].GetComponent<AssetBundleClass> ()) == true) {
					Debug.Log ("calling id\t" + a);
					Debug.Log ("load from local called");
					allInLocal = false;
					MenuITS.assetBundleDownload.loadFromLocal (CoachInfo.coachClass [a].GetComponent<AssetBundleClass> ());
				}else {
					Debug.Log ("not in local");
				}
				btns [a].transform.FindChild ("image").GetComponent<Image> ().sprite = CoachInfo.coachClass [a].GetComponent<AssetBundleClass> ().ThumbnailImage;
			}
		}
		
		// allInLocal is still true when no asynchronous load was started. Select is enabled now,
		// because AllCompleted will not be raised for this screen.
		if (allInLocal == true) {
			MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
			MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
			bottomBar.select.SetActive (true);
		}
	}

	public void turnOffCompartments ()
	{
		for (int i = 0; i < compartments.Length; i++) {
			if (compartments [i])
				compartments [i].SetActive (false);
		}
	}

	/// <summary>
	/// Chooses the bottom button for currentBtn: coaches marked not_downloaded or found locally get
	/// Select and show their model, others get Download and show the preview panel. Each label is
	/// set in English, then passed through messageTranslate.
	/// </summary>
	void ButtonManagement ()
	{
		if (CoachInfo.coachClass [currentBtn].GetComponent<AssetBundleClass> ().downloadState == DownloadState.not_downloaded) {
			bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Select";
			bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
			bottomBar.select.GetComponent<Button> ().onClick.AddListener (() => SelectBtn ());
			bottomBar.select.transform.FindChild ("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
			turnOffCompartments ();
			// The model can still be null while its local load runs; LoadedFromLocal calls this
			// method again when it arrives.
			if (compartments [currentBtn]) {
				compartments [currentBtn].SetActive (true);
			}
			preview.SetActive (false);
		} else {
			if (MenuITS.assetBundleDownload.checkIfLocal (CoachInfo.coachClass [currentBtn].GetComponent<AssetBundleClass> ()) == true) {
				bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Select";
				bottomBar.select.transform.FindChild ("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.AddListener (() => SelectBtn ());
				turnOffCompartments ();
				if (compartments [currentBtn]) {
					compartments [currentBtn].SetActive (true);
				}
				preview.SetActive (false);
			} else {
				bottomBar.select.transform.FindChild ("label").GetComponent<Text> ().text = "Download";
				bottomBar.select.transform.FindChild ("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
				bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
				bottomBar.select.GetComponent<Button> ().onClick.AddListener (() => DownloadPreviewBtn ());
				turnOffCompartments ();
				preview.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Leaves this screen and opens the download manager with the current coach's index, its local
	/// flag and its AssetBundleClass.
	/// </summary>
	public void DownloadPreviewBtn ()
	{
		ClearScreen ();
		MenuITS.uiManager.DrawMenu (MenuType.downloadManager);
		AssetBundleClass asset = CoachInfo.coachClass [currentBtn].GetComponent<AssetBundleClass> ();
		MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen (currentBtn, MenuITS.assetBundleDownload.checkIfLocal (asset), asset);
	}

	public void PurchaseBtn ()
	{
	}

	/// <summary>
	/// Takes the shared top bar and points its back button here, dropping listeners another menu
	/// left on it.
	/// </summary>
	public void TopBarItems ()
	{
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(() => BackButton());
	}

	/// <summary>
	/// Select stays hidden until the models are ready; InstantiateAbsentCoaches or AllCompleted
	/// shows it.
	/// </summary>
	public void BottomBarItems ()
	{
		bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
		bottomBar.gameObject.SetActive(true);
		bottomBar.select.SetActive(false);
		bottomBar.bottomBarText.gameObject.SetActive(true);
		bottomBar.bottomBarText.text = "COACH SELECTION";
		bottomBar.bottomBarText.text = SelectLanguage.messageTranslate(bottomBar.bottomBarText.text);

		previewButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
		previewButton.GetComponent<Button> ().onClick.AddListener (() => DownloadPreviewBtn ());
	}

	/// <summary>
	/// Auto-scrolls only when the scrollbar is shown and a coach other than the first was saved;
	/// otherwise the list is put back at the top.
	/// </summary>
	public void DrawScreen () {
		Init ();
		bottomBar.select.SetActive (false);
		ShowScreen ();
		gameObject.SetActive (true);
		if (scrollbar.gameObject.activeInHierarchy && PlayerPrefs.GetInt ("gamedata_coach") != 0)
		{
			StartCoroutine(scrollBarRoutine());
		}
		else
		{
			Button_Parent.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (Button_Parent.GetComponent<RectTransform> ().anchoredPosition.x, 0, 0);
		}

	}

	/// <summary>
	/// Resets the list to the top, waits half a second, then moves it up 30 * deltaTime * 60 units
	/// per frame (about 30 at 60 fps) until y reaches ScrollBarRange; a range of 520 takes about 18
	/// frames. A scrollbar value of 0 ends the loop.
	/// </summary>
	IEnumerator scrollBarRoutine ()
	{
		Button_Parent.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (Button_Parent.GetComponent<RectTransform> ().anchoredPosition.x, 0, 0);
		float scrollrange = Button_Parent.GetComponent<RectTransform> ().anchoredPosition.y;
		scrollbar.value = 1;
		yield return new WaitForSeconds(0.5f);
		while (scrollrange	< ScrollBarRange)
		{
			if (scrollbar.value!= 0)
			{
				Button_Parent.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (Button_Parent.GetComponent<RectTransform> ().anchoredPosition.x, Button_Parent.GetComponent<RectTransform> ().anchoredPosition.y + 30 * Time.deltaTime * 60, 0);
				scrollrange = Button_Parent.GetComponent<RectTransform> ().anchoredPosition.y;
				yield return null;
			}
			else
			{
				scrollrange = ScrollBarRange;
			}
		}
	}
	/// <summary>
	/// Hides the 3D view, detaches the handlers, destroys all models and buttons and hides both
	/// bars and this menu.
	/// </summary>
	public void ClearScreen ()
	{
		Menu.MenuSceneCamera.SetActive (false);
		// Loads still running belong to this visit; the next one loads its coaches again.
		MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
		MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
		for (int i = 0; i < compartments.Length; i++) {
			Destroy (compartments [i]);		
		}
		for (int i = 0; i < btns.Length; i++) {
			Destroy (btns [i].gameObject);		
		}
		topBar.gameObject.SetActive(false);
		bottomBar.gameObject.SetActive(false);
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Works only once Select is visible, so the screen cannot be left while coach models are
	/// loading; shared button listeners are cleared before returning to engine selection.
	/// </summary>
	public void BackButton ()
	{
		if (bottomBar.select.activeInHierarchy == true) {
			topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
			bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
			previewButton.GetComponent<Button>().onClick.RemoveAllListeners();

			ClearScreen();
			MenuITS.uiManager.DrawMenu(MenuType.EngineSelectionMenu);
		}
	}

	/// <summary>
	/// Records the coach id and car count, then moves on to route selection.
	/// </summary>
	public void SelectBtn ()
	{
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
		previewButton.GetComponent<Button>().onClick.RemoveAllListeners();

		// GAME Data here
		Game.gameData.coach_id = (CoachInfo.coachClass [currentBtn]).GetComponent<AssetBundleClass> ().id;
		Game.gameData.number_of_cars = no_of_carsValue;
		ClearScreen ();
		MenuITS.uiManager.DrawMenu (MenuType.RouteSelectionMenu);
	}

	/// <summary>
	/// Saves the index at once, refreshes the bottom button only when the choice changed, then
	/// colours the chosen button and shows the coach's name.
	/// </summary>
	public void ButtonClicked (int index)
	{
		PlayerPrefs.SetInt ("gamedata_coach", index);

		if (currentBtn != index) {
			currentBtn = index;
			ButtonManagement ();
		}

		for (int i = 0; i < btns.Length; i++) {
			if (i != currentBtn) {
				btns [i].GetComponent<Image>().color = MenuITS.uiManager.unselectionColor;
			}
			else
			{
				btns [i].GetComponent<Image>().color = MenuITS.uiManager.selectionColor;
			}
		}
		nameValue.text = CoachInfo.coachClass [currentBtn].nameValue;
	}
}
