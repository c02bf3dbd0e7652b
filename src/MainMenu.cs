/*
 * Runs the main menu: it wires the five mode buttons, an exit dialog, a first-run language picker
 * and the rate and feedback popups, and opens other menus through MenuITS.uiManager. The play-now
 * path picks a random engine, coach set, start city, end city, car count, time and weather, writes
 * them into Game.gameData, and then the loading screen is drawn. Picking the start city rebuilds
 * toRoutes from every city linked to it. Picking the end city runs a path search, and the first
 * path found supplies the station list and number_of_stations. Init must run before the buttons
 * respond, and DrawScreen calls it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

	/// <summary>
	/// ButtonClicked casts a button's index in btns to this enum, so the order of btns decides
	/// which mode each button opens: element 3 opens settings and element 4 opens the store.
	/// </summary>
	public enum ButtonType {
		careermode = 0,
		playnowmode,
		drivemode,
		settingmode,
		storemode,
	};

	public RectTransform ms0bg;

    /// <summary>
    /// fromRoutes holds station cities on at least one downloaded route, filled by FromToRoutes;
    /// toRoutes holds the station cities reachable from the chosen start, filled by Traverse and
    /// then filtered.
    /// </summary>
    public List<GameObject> fromRoutes = new List<GameObject>();
    public List<GameObject> toRoutes = new List<GameObject>();
    public List<GameObject> CityList = new List<GameObject>();
    public bool direction_forward = true;
    /// <summary>
    /// Every path TraverseTravelCity finds from start to end; CityListObject reads only the first
    /// entry.
    /// </summary>
    public List<RouteInfoMainMenu> CityList_Route = new List<RouteInfoMainMenu>();
	public TopBar topBar;
	public GameObject exitMenu;
	public Button exit_yes, exit_no;
	/// <summary>
	/// True while the exit dialog is showing; it blocks the mode buttons and makes the next Escape
	/// quit.
	/// </summary>
	private bool is_exitMenu = false;

	public Button[] btns = new Button[5];
    public GameObject rateMenu;
    public GameObject enjoyMenu;
    public GameObject suggestionMenu;
    public int routedownloadid = 0;
    public Button rate_yes, rate_no, enjoy_yes, enjoy_no, sugg_yes, sugg_no;
    public int totalRoutes;
    public Routeinfo routeinfo;

    public GameObject fromObject, toObject;
    public int ListRange;
	public Text storecount;

	public Image StoreCountImage;

    public GameObject languageMenu;
    public Button[] languageButton;
    public Button select;
    /// <summary>
    /// Index into languageButton of the highlighted choice; Changecolor sets it and
    /// LanguageFunction reads it.
    /// </summary>
    public int SelectionLanguage;

    public void Init () {
		is_exitMenu = false;
		exitMenu.SetActive (false);

        TopBarItems();

		// Listeners are removed before they are added, so calling Init on each DrawScreen leaves
		// one handler per mode button.
		for (int i = 0; i < btns.Length; i++) {
			// A fresh copy per pass is captured, because all lambdas would share the loop variable
			// i and see 5 when clicked.
			int _id = i;
			btns [i].onClick.RemoveAllListeners ();
			btns [i].onClick.AddListener(() => ButtonClicked(_id));
		}
		exit_yes.onClick.AddListener(() => ExitYes ());
		exit_no.onClick.AddListener(() => ExitNo ());
        // GetInt gives 0 when the key was never set, so on first run the background is hidden and
        // the picker opens with the first language highlighted.
        if (PlayerPrefs.GetInt("Languages") == 0)
        {
            ms0bg.gameObject.SetActive(false);
            languageMenu.SetActive(true);
            for (int i = 0; i < languageButton.Length; i++)
            {
                int _id = i;
                languageButton[i].onClick.AddListener(() => Changecolor(_id));
            }
            Changecolor(0);
            select.onClick.AddListener(() => LanguageFunction());
        }
        else
        {
            ms0bg.gameObject.SetActive(true);
            languageMenu.SetActive(false);
        }
    }

    void Update()
    {
        // The first Escape opens the exit dialog, and a second Escape while it is open quits.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Exitmenu();
        }
    }

    /// <summary>
    /// All buttons are reset to white, then only the chosen one is tinted yellow, so exactly one
    /// looks selected.
    /// </summary>
    public void Changecolor(int i)
    {
        for (int j = 0; j < languageButton.Length; j++)
        {
            languageButton[j].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        languageButton[i].GetComponent<Image>().color = new Color32(255, 214, 90, 255);
        SelectionLanguage = i;
    }


    public void LanguageFunction()
    {
        // The flag is stored as 1 so later Init calls skip the picker, along with the chosen index
        // and the button object's name as the language key.
        UIManager.selectLanguage.chooseLanguage(languageButton[SelectionLanguage].gameObject);
        PlayerPrefs.SetInt("Languages", 1);
        PlayerPrefs.SetInt("LANGUAGESELECTIONINSIDE",SelectionLanguage);
        PlayerPrefs.SetString("Language", languageButton[SelectionLanguage].name);
        languageMenu.SetActive(false);
        ms0bg.gameObject.SetActive(true);
    }


    /// <summary>
    /// The first call opens the dialog and, when the "showAd" preference is 1, shows an
    /// interstitial; a call while the dialog is open quits.
    /// </summary>
    public void Exitmenu()
    {
        if (is_exitMenu == false)
        {
            is_exitMenu = true;
            exitMenu.SetActive(true);
            if (PlayerPrefs.GetInt("showAd") == 1)
            {
                UIManager.adObject.ShowInterstitial();
            }
        }
        else
        {
            Application.Quit();
        }
    }

	public void ExitYes()
	{
		Application.Quit();
	}

	public void ExitNo()
	{
		is_exitMenu = false;
		exitMenu.SetActive (false);
	}

	public void TopBarItems()
	{
		// Hides the shared top bar and its back button while the main menu is on screen.
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(false);
		topBar.back.SetActive (false);
	}


	public void DrawScreen()
	{
		Init();
		this.gameObject.SetActive (true);
	}

	/// <summary>
	/// Drops the previous selection, so a later play-now run starts from empty route lists and no
	/// chosen cities.
	/// </summary>
	public void ClearScreen()
	{
        routeinfo = null;
        toObject = null;
        fromObject = null;
        fromRoutes.Clear();
        toRoutes.Clear();
        topBar.gameObject.SetActive(false);
		this.gameObject.SetActive (false);
	}

    public void InstantMode()
    {
        // ClearScreen nulled routeinfo, so it is fetched again before FromToRoutes reads it.
        routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();
        AssetBundleClass loco_class = null, carriage_class = null;
        // Load Random Engines
        Game.gameData.engine_id = Random.Range(1, MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].transform.childCount);
        loco_class = MenuITS.allAssetManager.GetAssetFromID(Game.gameData.engine_id);

        // Load Random Coaches
        Game.gameData.coach_id = Random.Range(101, 100 + MenuITS.allAssetManager.Infos[(int)AssetBundleType.coach].transform.childCount);
        carriage_class = MenuITS.allAssetManager.GetAssetFromID(Game.gameData.coach_id);
        //taking random routes
        FromToRoutes();
        //Generate Random From route
        int rand_index = Random.Range(0, fromRoutes.Count);
        while (fromRoutes[rand_index].GetComponent<CityClass>().isAvailable == false)
        {
            rand_index = Random.Range(0, fromRoutes.Count);
        }
        RandomCitySelection(rand_index, 1);
        // The end city is drawn from toRoutes, which the first RandomCitySelection call filled
        // with stations reachable from the start.
        rand_index = Random.Range(0, toRoutes.Count);
        //Generate Random To route
        while (toRoutes[rand_index].GetComponent<CityClass>().isAvailable == false)
        {
            rand_index = Random.Range(0, toRoutes.Count);
        }
        RandomCitySelection(rand_index, 0);

        // gameData.tier was set by CityListObject inside the second RandomCitySelection call, so
        // AI stations are the fromRoutes cities on that same route.
        Game.AI_Stations.Clear();
        for (int c = 0; c < fromRoutes.Count; c++)
        {
            for (int r = 0; r < fromRoutes[c].GetComponent<CityClass>().route_id.Count; r++)
            {
                if (Game.gameData.tier == fromRoutes[c].GetComponent<CityClass>().route_id[r] && fromRoutes[c].GetComponent<CityClass>().stationid != -1)
                {
                    Game.AI_Stations.Add(fromRoutes[c].GetComponent<CityClass>());
                }

            }
        }

        // Load Random number of coaches
        if (PlayerPrefs.GetInt("graphics") == 0)
        {
            MenuITS.tierData.max_cars = 5;
        }
        else if (PlayerPrefs.GetInt("graphics") == 1)
        {
            MenuITS.tierData.max_cars = 6;
        }
        else if (PlayerPrefs.GetInt("graphics") == 2)
        {
            MenuITS.tierData.max_cars = 6;
        }
        // The upper bound is excluded, so a cap of 6 gives 3 to 5 cars.
        Game.gameData.number_of_cars = Random.Range(3, MenuITS.tierData.max_cars);

        // Load random time
        Game.gameData.time = Random.Range(0, MenuITS.uiManager.MenuList[(int)MenuType.timeSelectionMenu].GetComponent<QuickModeMenu>().time_btns.Length);
        while (Game.gameData.time == (int)QuickModeMenu.TimeSelection.Sunset) { Game.gameData.time = Random.Range(0, MenuITS.uiManager.MenuList[(int)MenuType.timeSelectionMenu].GetComponent<QuickModeMenu>().time_btns.Length); }
        // Load random weather
        Game.gameData.weather = Random.Range(0, MenuITS.uiManager.MenuList[(int)MenuType.timeSelectionMenu].GetComponent<QuickModeMenu>().weather_btns.Length);
        while (Game.gameData.weather == (int)QuickModeMenu.WeatherSelection.Fog || Game.gameData.weather == (int)QuickModeMenu.WeatherSelection.Snow) { Game.gameData.weather = Random.Range(0, MenuITS.uiManager.MenuList[(int)MenuType.timeSelectionMenu].GetComponent<QuickModeMenu>().weather_btns.Length); }

        Game.gamemode = GameMode.playnow;
    }

    public void ButtonClicked(int index)
    {
        // Clicks are ignored while the exit dialog is open.
        if (is_exitMenu == false)
        {
            switch ((ButtonType)index)
            {
                case ButtonType.careermode:
                    ClearScreen();
                    MenuITS.uiManager.DrawMenu(MenuType.CarrierSelectionMenu);
                    break;
                case ButtonType.playnowmode:
                    // ClearScreen must come before InstantMode, because it empties the route lists
                    // and city fields that InstantMode fills.
                    ClearScreen();
                    InstantMode();
                    MenuITS.uiManager.DrawMenu(MenuType.LoadingScreen);
                    break;
                case ButtonType.drivemode:
                    ClearScreen();
                    MenuITS.uiManager.DrawMenu(MenuType.driveSelection);
                    break;
                case ButtonType.storemode:
                    ClearScreen();
                    MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
                    break;
                case ButtonType.settingmode:
                    ClearScreen();
                    MenuITS.uiManager.DrawMenu(MenuType.optionsMenu);
                    break;
            }
        }
    }

    /// <summary>
    /// The popups chain: a yes to the enjoy popup leads to the rate popup, and a no leads to the
    /// suggestion popup.
    /// </summary>
    public void enjoyPopYes()
    {
        enjoyMenu.SetActive(false);
        rateMenu.SetActive(true);
    }

    public void enjoyPopNo()
    {
        enjoyMenu.SetActive(false);
        suggestionMenu.SetActive(true);
    }

    public void suggestPopYes()
    {
        suggestionMenu.SetActive(false);
        FeatureManager.SendEmail(1);
    }

    public void suggestPopNo()
    {
        suggestionMenu.SetActive(false);
    }

    public void ratePopYes()
    {
        rateMenu.SetActive(false);
        // The store link is picked from AdScript.rateIt by the index in AdScript.game.
        Application.OpenURL(AdScript.rateIt[AdScript.game]);
    }

    public void ratePopNo()
    {
        rateMenu.SetActive(false);
    }

    /// <summary>
    /// Each child of "Cities" with a station is marked available when any route id it lists indexes
    /// a downloaded entry in routeClass. Only available cities go into fromRoutes. Junctions, with
    /// stationid -1, are skipped. toRoutes is emptied here so that Traverse can fill it.
    /// </summary>
    public void FromToRoutes()
    {
        fromRoutes.Clear();
        toRoutes.Clear();
        totalRoutes = routeinfo.routeClass.Length;
        GameObject citiesRoot = routeinfo.transform.FindChild("Cities").gameObject;
        int n = citiesRoot.transform.childCount;
        for (int i = 0; i < n; i++)
        {
            GameObject city = citiesRoot.transform.GetChild(i).gameObject;
            CityClass cityData = city.GetComponent<CityClass>();
            if (cityData.stationid != -1)
            {
                // Set afresh on every run, so a route deleted since the last one is left out.
                cityData.isAvailable = false;
                for (int r = 0; r < cityData.route_id.Count; r++)
                {
                    if (routeinfo.routeClass[cityData.route_id[r]].GetComponent<AssetBundleClass>().downloadState == RouteDownload.Downloaded)
                    {
                        city.GetComponent<CityClass>().isAvailable = true;
                    }
                }
                if (city.GetComponent<CityClass>().isAvailable)
                {
                    fromRoutes.Add(city);
                }
            }
        }


    }

    /// <summary>
    /// Must be called with type 1 before any other type, because the end-city branch reads
    /// fromObject and a toRoutes that the start branch built.
    /// </summary>
    public void RandomCitySelection(int index, int type)
    {
        if (type == 1)//select from
        {
            fromObject = fromRoutes[index];
        }
        else
        {
            toObject = toRoutes[index];
        }
        //traverse from fromRoute
        if (type == 1)
        { 
            Traverse(fromRoutes[index]);
            // Traverse can add the start city back through a neighbour's link, so it is removed
            // here to keep the end city distinct; junctions are removed because they have no
            // station.
            toRoutes.Remove(fromRoutes[index]);
            toRoutes.RemoveAll(city => city.GetComponent<CityClass>().stationid == -1);
        }
        if (type != 1)
        {
            CityList.Clear();
            CityList.Add(fromObject);
            direction_forward = true;
            CityList_Route.Clear();
            // The forward search runs first, and the backward search runs only if forward found no
            // path. If neither finds one, CityList_Route stays empty and CityListObject throws
            // when it reads entry 0.
            TraverseTravelCity(fromObject.GetComponent<CityClass>(), toObject.GetComponent<CityClass>(), true, new RouteInfoMainMenu());
            if (CityList_Route.Count == 0)
            {
                TraverseTravelCity(fromObject.GetComponent<CityClass>(), toObject.GetComponent<CityClass>(), false, new RouteInfoMainMenu());
            }

            CityListObject();
        }
    }

    /// <summary>
    /// Depth-first walk over both next and previous links. Nodes already in toRoutes are skipped;
    /// junctions are added too, so each is walked once, and RandomCitySelection takes them out.
    /// </summary>
    public void Traverse(GameObject root)
    {
        for(int i = 0; i < root.GetComponent<CityClass>().next_cities.Count; i++)
        {
            GameObject next = root.GetComponent<CityClass>().next_cities[i].gameObject;
            // This membership check ends the recursion on cycles, since a city is walked only the
            // first time it is added.
            if (toRoutes.Contains(next) == false)
            {
                toRoutes.Add(next);
                Traverse(next);
            }
        }
        for (int i = 0; i < root.GetComponent<CityClass>().previous_cities.Count; i++)
        {
            GameObject next = root.GetComponent<CityClass>().previous_cities[i].gameObject;
            if (toRoutes.Contains(next) == false)
            {
                toRoutes.Add(next);
                Traverse(next);
            }
        }
    }

    /// <summary>
    /// Follows every link in the given direction and records each path that reaches dest; a path
    /// ends there, or at a city it has passed already. Each branch gets its own copy of the path so
    /// sibling branches do not share cities.
    /// </summary>
    public void TraverseTravelCity(CityClass root, CityClass dest, bool direction, RouteInfoMainMenu _Route)
    {
        if (_Route.cities.Contains(root))
            return;
        _Route.cities.Add(root);
        if (root == dest)
        {
            CityList_Route.Add(_Route);
            return;
        }
        if (direction)
        {
            for (int n = 0; n < root.next_cities.Count; n++)
            {
                if (root.next_cities[n].stationid != -1)
                {
                    TraverseTravelCity(root.next_cities[n], dest, direction, new RouteInfoMainMenu(_Route));
                }
                else
                {
                    // A junction's route_id runs parallel to its next_cities: value is the id
                    // paired with the link back to root, and it stays 0 if root is not listed. The
                    // junction itself is never added to the path.
                    int value = 0;
                    for (int i = 0; i < root.next_cities[n].next_cities.Count; i++)
                    {
                        if (root == root.next_cities[n].next_cities[i])
                        {
                            value = root.next_cities[n].route_id[i];
                        }
                    }

                    for (int i = 0; i < root.next_cities[n].next_cities.Count; i++)
                    {
                        // The branch goes forward when its id equals value and value is 0, or
                        // differs and value is not 0: with value 0, branch id 0 gives true and id
                        // 2 gives false; with value 3, id 3 gives false and id 1 gives true.
                        if (root != root.next_cities[n].next_cities[i])
                        {
                            bool dir = false;
                            if (value == root.next_cities[n].route_id[i])
                            {
                                dir = value == 0 ? true : false;
                            }
                            else
                            {
                                dir = value == 0 ? false : true;
                            }
                            Debug.Log("Dorection\t\t:\t" + dir);
                            TraverseTravelCity(root.next_cities[n].next_cities[i], dest, dir, new RouteInfoMainMenu(_Route));
                        }
                    }
                }
            }
        }
        else
        {
            for (int n = 0; n < root.previous_cities.Count; n++)
            {
                if (root.previous_cities[n].stationid != -1)
                {
                    TraverseTravelCity(root.previous_cities[n], dest, direction, new RouteInfoMainMenu(_Route));
                }
                else
                {
                    // This mirrors the forward case: even when the junction is reached backward,
                    // its branches are still read from its next_cities.
                    int value = 0;
                    for (int i = 0; i < root.previous_cities[n].next_cities.Count; i++)
                    {
                        if (root == root.previous_cities[n].next_cities[i])
                        {
                            value = root.previous_cities[n].route_id[i];
                        }
                    }
                    for (int i = 0; i < root.previous_cities[n].next_cities.Count; i++)
                    {
                        if (root != root.previous_cities[n].next_cities[i])
                        {
                            bool dir = false;
                            if (value == root.previous_cities[n].route_id[i])
                            {
                                dir = value == 0 ? true : false;
                            }
                            else
                            {
                                dir = value == 0 ? false : true;
                            }
                            TraverseTravelCity(root.previous_cities[n].next_cities[i], dest, dir, new RouteInfoMainMenu(_Route));
                        }
                    }
                }
            }
        }
    }

    public void CityListObject()
    {
        // tier becomes the first route id that start and end share whose route is downloaded.
        // Start [2,5] and end [5] give 5. If a pair fails to match while i is the last start
        // index, that last id is used: start [2,5] and end [7] give 5.
        Game.gameData.stationid = new List<int>();
        Game.gameData.starting_station = fromObject.GetComponent<CityClass>().stationid;
        Game.gameData.ending_station = toObject.GetComponent<CityClass>().stationid;
        Game.gameData.StartingStation = fromObject;
        Game.gameData.EndingStation = toObject;
        bool breakscript = false;
        for (int i = 0; i < fromObject.GetComponent<CityClass>().route_id.Count; i++)
        {
            for (int j = 0; j < toObject.GetComponent<CityClass>().route_id.Count; j++)
            {
                if (fromObject.GetComponent<CityClass>().route_id[i] == toObject.GetComponent<CityClass>().route_id[j])
                {
                    if (routeinfo.routeClass[fromObject.GetComponent<CityClass>().route_id[i]].GetComponent<AssetBundleClass>().downloadState == RouteDownload.Downloaded)
                    {
                        Game.gameData.tier = fromObject.GetComponent<CityClass>().route_id[i];
                        breakscript = true;
                        break;
                    }
                }
                else
                {
                    if (i == fromObject.GetComponent<CityClass>().route_id.Count - 1)
                    {
                        Game.gameData.tier = fromObject.GetComponent<CityClass>().route_id[i];
                    }
                }
            }
            if (breakscript)
            {
                break;
            }
        }
        // For paths of 3 or more cities, a 1-in-3 roll drops one middle city, at index 1 to
        // Count-2, if it lies on at most one route: a 5-city path picks k from 1 to 3.
        if (CityList_Route[0].cities.Count > 2 && Random.Range(0, 3) == 2)
        {
            int k = Random.Range(1, CityList_Route[0].cities.Count - 1);
            if (CityList_Route[0].cities[k].route_id.Count <= 1)
            {
                CityList_Route[0].cities.RemoveAt(k);
                CityList.TrimExcess();
            }
        }
        // Station ids are copied in path order. number_of_stations counts legs, so 4 stations give
        // 3.
        for (int i = 0; i < CityList_Route[0].cities.Count; i++)
        {
            if (CityList_Route[0].cities[i].GetComponent<CityClass>().stationid != -1)
            {
                Game.gameData.stationid.Add(CityList_Route[0].cities[i].GetComponent<CityClass>().stationid);
            }
        }
        Game.gameData.number_of_stations = Game.gameData.stationid.Count - 1;
    }
}

/// <summary>
/// One candidate path of cities for TraverseTravelCity.
/// </summary>
public class RouteInfoMainMenu
{
    public List<CityClass> cities = new List<CityClass>();

    public RouteInfoMainMenu()
    {
        cities.Clear();
    }

    /// <summary>
    /// The copy has its own list holding the same city references, so adding to one branch's path
    /// leaves its siblings unchanged.
    /// </summary>
    public RouteInfoMainMenu(RouteInfoMainMenu _clone)
    {
        cities = new List<CityClass>();
        for (int i = 0; i < _clone.cities.Count; i++)
            cities.Add(_clone.cities[i]);
    }
}
