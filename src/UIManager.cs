using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
	public static SelectLanguage selectLanguage;
	public static AdScript adObject;

	public GameObject[] MenuList;
	public MenuType currentMenu;
	public MenuType previousMenu;
	public GameObject topBar;
	public GameObject bottomBar;
	public MainMenu mainmenu;
	public AssetInstaller AssetInstaller;
	public CareerSelectionMenu CareerSelectionMenu;
	public CareerLevelSelections CareerLevelSelections;
	public DownloadList downloadlist;
	public DownloadManager StoreManager;
	public GameObject LoadingBar;
	public bool loadingBarDisplay;
	public AssetDownloadState downloadState;
	public Color selectionColor, unselectionColor, lockedselectionColor;

	/// <summary>
	/// Takes the StaticLabels texts while every screen and the rating prompts are still shown, so
	/// their labels are translated too; then hides them and the bars and draws the main menu.
	/// </summary>
	public void Init() {
		selectLanguage = Menu.MenuScene.GetComponent<SelectLanguage>();
		selectLanguage.Init();
		mainmenu.rateMenu.SetActive(false);
		mainmenu.suggestionMenu.SetActive(false);
		// Kept across scene loads: the track scene asks it for the banner.
		if (adObject == null) {
			adObject = new GameObject("AdObject").AddComponent<AdScript>();
			DontDestroyOnLoad(adObject.gameObject);
		}
		for (int i = 0; i < MenuList.Length; i++)
			MenuList[i].SetActive(false);
		topBar.SetActive(false);
		bottomBar.SetActive(false);
		DrawMenu(MenuType.mainMenu);
	}

	// The start-up check's bar (MenuInstantiator sets downloadState): shown, with the download's
	// progress, while the check downloads.
	void Update() {
		loadingBarDisplay = downloadState == AssetDownloadState.Downloading;
		LoadingBar.SetActive(loadingBarDisplay);
		LoadingBar.GetComponent<Image>().fillAmount = DownloadInstance.progressvalue;
	}

	/// <summary>
	/// Shows the screen of that type; the screen left is cleared by its own code before it calls
	/// this.
	/// </summary>
	public void DrawMenu(MenuType menu) {
		previousMenu = currentMenu;
		currentMenu = menu;
		GameObject screen = MenuList[(int)menu];
		switch (menu) {
			case MenuType.mainMenu: screen.GetComponent<MainMenu>().DrawScreen(); break;
			case MenuType.CarrierSelectionMenu: screen.GetComponent<CareerSelectionMenu>().DrawScreen(); break;
			case MenuType.carrierlevelselection: screen.GetComponent<CareerLevelSelections>().DrawScreen(); break;
			case MenuType.timeSelectionMenu: screen.GetComponent<QuickModeMenu>().DrawScreen(); break;
			case MenuType.EngineSelectionMenu: screen.GetComponent<EngineSelectionMenu>().DrawScreen(); break;
			case MenuType.CompartmentSelectionMenu: screen.GetComponent<CoachSelectionMenu>().DrawScreen(); break;
			case MenuType.RouteSelectionMenu: screen.GetComponent<RouteSelectionMenu>().DrawScreen(); break;
			case MenuType.LoadingScreen: screen.GetComponent<LoadingScreen>().DrawScreen(); break;
			case MenuType.optionsMenu: screen.GetComponent<OptionsMenu>().DrawScreen(); break;
			case MenuType.downloadManager: screen.GetComponent<DownloadManager>().DrawScreen(); break;
			case MenuType.downloadList: screen.GetComponent<DownloadList>().DrawScreen(); break;
			case MenuType.driveSelection: screen.GetComponent<DriveSelection>().DrawScreen(); break;
			case MenuType.express: screen.GetComponent<ExpressModeMenu>().DrawScreen(); break;
		}
	}
}
