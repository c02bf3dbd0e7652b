using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player pick a from and a to station, then draws the time and weather screen. The
/// stations, route walk and journey values are MainMenu's (FromToRoutes, RandomCitySelection,
/// CityListObject).
/// </summary>
public class RouteSelectionMenu : MonoBehaviour {

	public Button sampleButton;
	public Transform fromParent, toParent;
	MainMenu walk;
	MenuType backMenu;

	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape))
			Leave(backMenu);
	}

	public void DrawScreen() {
		// Coming back from the time screen keeps the menu that opened this one.
		if (MenuITS.uiManager.previousMenu != MenuType.timeSelectionMenu)
			backMenu = MenuITS.uiManager.previousMenu;
		TopBar topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(() => Leave(backMenu));
		walk = MenuITS.uiManager.mainmenu;
		walk.routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();
		walk.FromToRoutes();
		Fill(fromParent, walk.fromRoutes, 1);
		Fill(toParent, walk.toRoutes, 0);
		gameObject.SetActive(true);
	}

	// One button a station the player can drive to; type 1 picks the from station, 0 the to station.
	void Fill(Transform parent, List<GameObject> cities, int type) {
		for (int i = 0; i < parent.childCount; i++)
			Destroy(parent.GetChild(i).gameObject);
		for (int i = 0; i < cities.Count; i++) {
			if (!cities[i].GetComponent<CityClass>().isAvailable)
				continue;
			Button b = Instantiate(sampleButton);
			b.name = cities[i].name;
			b.transform.FindChild("Text").GetComponent<Text>().text = cities[i].name;
			b.transform.parent = parent;
			int index = i;
			b.onClick.AddListener(() => Pick(index, type));
		}
	}

	void Pick(int index, int type) {
		if (type == 1) {
			// RandomCitySelection adds to toRoutes, so the lists start afresh for each from station.
			walk.FromToRoutes();
			walk.RandomCitySelection(index, 1);
			Fill(toParent, walk.toRoutes, 0);
		} else {
			walk.RandomCitySelection(index, 0);
			Leave(MenuType.timeSelectionMenu);
		}
	}

	void Leave(MenuType menu) {
		MenuITS.uiManager.topBar.GetComponent<TopBar>().back.GetComponent<Button>().onClick.RemoveAllListeners();
		MenuITS.uiManager.topBar.SetActive(false);
		gameObject.SetActive(false);
		MenuITS.uiManager.DrawMenu(menu);
	}
}
