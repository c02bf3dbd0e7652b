using UnityEngine;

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

	public void Init() {
	}

	public void DrawMenu(MenuType menu) {
	}
}
