/*
 * Builds the level list for the current career chapter and shows the chosen level's details.
 * DrawScreen reads the level GameData children of Chapter, creates one button per level from
 * sampleButton, then reselects the level stored under "gamedata_Career_Levels"+index. Selecting an
 * unlocked level writes the static Game fields (level index, gameData with its start and end
 * stations, and the AI station list). It also sets the bottom bar to Select, LOCKED or Download
 * from the unlock flag and whether the level's engine and coach are stored locally. Begin,
 * DownloadAssets and BackButton each clear the screen before opening the next menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CareerLevelSelections : MonoBehaviour {
    public TopBar topBar;
    public BottomBar bottomBar;
    public Button sampleButton;
    public Button[] btns;
    public GameObject buttons_Parent, carrerLevelDetailsParent;
    public RectTransform squares;
    public RectTransform bottom;
    public int numofSublevels;
    /// <summary>
    /// Index of the selected level, persisted per chapter under
    /// "gamedata_Career_Levels"+current_index.
    /// </summary>
    public int currentBtn;
    public int totalbuttons;
    /// <summary>
    /// Chapter index used in preference keys and the chapterClass lookup; DrawScreen copies
    /// CurrentChapter into it.
    /// </summary>
    public int current_index = 0;
    public int totalButton_Height;
    public Text fromValues, toValues, timeValues, numofCars;
    public Image engineImage, coacheImages, weatherImages;
    public GameData[] levels;
    /// <summary>
    /// Indexed by GameData.weather, so five entries cover values 0 to 4.
    /// </summary>
    public Sprite[] weather = new Sprite[5];
    public List<GameObject> fromRoutes = new List<GameObject>();
    public List<GameObject> toRoutes = new List<GameObject>();
    public int totalRoutes;
    public Routeinfo routeinfo;
    public GameObject fromObject, toObject, Chapter;
    public List<AssetBundleClass> assetbundle_Engine_Coach = new List<AssetBundleClass>();
    /// <summary>
    /// Static and cleared in place by LevelDetails; DownloadAssets hands this same list object to
    /// the download list, so a later LevelDetails also changes what that screen holds.
    /// </summary>
    public static List<AssetBundleClass> assetbundle_Engine_Coach_NotDownload = new List<AssetBundleClass>();
    public int CurrentChapter;
    /// <summary>
    /// Indexed by GameData.time; each entry is also the key passed to
    /// SelectLanguage.messageTranslate.
    /// </summary>
    public string[] time = new string[] { "MORNING", "NOON", "AFTERNOON", "EVENING", "NIGHT" };
    public Scrollbar Scrollbar;
    /// <summary>
    /// Distance the intro scroll moves the list: one button height plus 5, times the stored level
    /// index. Example: buttons 60 high and stored level 3 give (60 + 5) * 3 = 195.
    /// </summary>
    public float ScrollBarRange;
    public GameObject Careerobject;

    private void Start() {

    }

    /// <summary>
    /// Must run after LevelsScreen has set totalbuttons, because btns is sized from it and
    /// ButtonArrangement fills every slot.
    /// </summary>
    public void Init() {
        btns = new Button[totalbuttons];
        routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();
        ScrollBarRange = (sampleButton.GetComponent<RectTransform>().rect.height + 5) * PlayerPrefs.GetInt("gamedata_Career_Levels" + current_index);
        TopBarItems();
        // ShowScreen sets the bar again once it selects a level; -1 shows Select or LOCKED for
        // whatever Game.chapter_Level holds at this point.
        BottomBarItems(-1);
        ButtonArrangement();
    }

    /// <summary>
    /// Clones sampleButton once per level under buttons_Parent; the scale is reset to 1 after
    /// reparenting because setting transform.parent keeps the world scale.
    /// </summary>
    public void ButtonArrangement() {
        for (int i = 0; i < totalbuttons; i++) {
            btns[i] = Instantiate(MenuITS.uiManager.CareerLevelSelections.sampleButton);
            btns[i].transform.FindChild("Text").GetComponent<Text>().text = SelectLanguage.messageTranslate("LEVELS") + "-" + (i + 1);
            btns[i].transform.FindChild("Toggle").gameObject.SetActive(true);
            btns[i].name = "LEVELS" + (i + 1);
            totalButton_Height += (int)btns[i].GetComponent<LayoutElement>().preferredHeight;
            btns[i].transform.parent = buttons_Parent.transform;
            btns[i].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }


        for (int i = 0; i < totalbuttons; i++) {
            // Copied per iteration so each delegate captures its own index; capturing i would give
            // every button the value i has after the loop.
            int j = i;

            btns[j].onClick.AddListener(delegate {
                ButtonClicked(j);
            });
        }
    }

    private void Update() {
        // Escape returns to the career selection menu, like the top bar's back button.
        if (Input.GetKeyUp(KeyCode.Escape))
            BackButton();
    }

    /// <summary>
    /// Resets the list to the top, waits half a second, then moves it up 30 units per frame at 60
    /// fps (1800 per second) until it has travelled ScrollBarRange, bringing the stored level into
    /// view. A Scrollbar value of 0 ends the scroll early.
    /// </summary>
    private IEnumerator scrollBarRoutine() {
        buttons_Parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttons_Parent.GetComponent<RectTransform>().anchoredPosition.x, 0);
        float scrollrange = buttons_Parent.GetComponent<RectTransform>().anchoredPosition.y;
        Scrollbar.value = 1;
        yield return new WaitForSeconds(0.5f);
        while (scrollrange < ScrollBarRange) {

            if (Scrollbar.value != 0) {
                buttons_Parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttons_Parent.GetComponent<RectTransform>().anchoredPosition.x, buttons_Parent.GetComponent<RectTransform>().anchoredPosition.y + 30 * Time.deltaTime * 60);
                scrollrange = buttons_Parent.GetComponent<RectTransform>().anchoredPosition.y;
                yield return null;
            } else {
                // Setting scrollrange to the target ends the loop at once, without yielding
                // another frame.
                scrollrange = ScrollBarRange;
            }
        }
    }

    /// <summary>
    /// Order matters: LevelsScreen sets totalbuttons and levels, Init builds the buttons from them,
    /// and ShowScreen then selects a level, which needs both.
    /// </summary>
    public void DrawScreen() {
        MenuITS.uiManager.CareerLevelSelections.enabled = true;
        MenuITS.uiManager.CareerSelectionMenu.enabled = false;
        Careerobject.SetActive(false);
        carrerLevelDetailsParent.SetActive(true);
        gameObject.SetActive(true);
        MenuITS.uiManager.previousMenu = MenuITS.uiManager.currentMenu;

        MenuITS.uiManager.currentMenu = MenuType.carrierlevelselection;
        LevelsScreen();
        current_index = CurrentChapter;
        Init();
        ShowScreen();
        gameObject.SetActive(true);
        // With "gamedata_coach" at 0 the list is placed at the top with no animated scroll.
        if (PlayerPrefs.GetInt("gamedata_coach") != 0)
            StartCoroutine(scrollBarRoutine());
        else
            buttons_Parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttons_Parent.GetComponent<RectTransform>().anchoredPosition.x, 0);
    }

    /// <summary>
    /// Expects Chapter's children to be named level1 through levelN, one per child, since
    /// totalbuttons is the child count.
    /// </summary>
    public void LevelsScreen() {
        totalbuttons = Chapter.transform.childCount;
        levels = new GameData[totalbuttons];
        for (int i = 0; i < totalbuttons; i++) {
            levels[i] = Chapter.transform.FindChild("level" + (i + 1)).GetComponent<GameData>();
        }
    }

    public void ShowScreen() {
        currentBtn = PlayerPrefs.GetInt("gamedata_Career_Levels" + current_index);
        ButtonClicked(currentBtn);
    }

    /// <summary>
    /// Currentmenu true also destroys the chapter objects and resets CurrentChapter; false keeps
    /// them.
    /// </summary>
    public void ClearScreen(bool Currentmenu) {
        if (Currentmenu) {
            for (int i = 0; i < MenuITS.uiManager.CareerSelectionMenu.chapter.Length; i++) {
                Destroy(Chapter);
                Destroy(MenuITS.uiManager.CareerSelectionMenu.chapter[i]);
            }
            CurrentChapter = 0;
        }
        routeinfo = null;
        // btns must already be filled by Init, since every slot is dereferenced.
        for (int i = 0; i < btns.Length; i++) {
            Destroy(btns[i].gameObject);
        }

        carrerLevelDetailsParent.SetActive(false);
        topBar.gameObject.SetActive(false);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void ButtonClicked(int index) {
        // Locked levels are ignored; selection, colours and details change only when
        // "ChapterLevelUnlock"+chapter+index is 1. Key parts are joined as text, so chapter 2 and
        // level 11 give "ChapterLevelUnlock211".
        if (PlayerPrefs.GetInt("ChapterLevelUnlock" + Game.chapter + index) == 1) {
            if (currentBtn != index) {
                // Persists the selection so ShowScreen reopens this level next time.
                PlayerPrefs.SetInt("gamedata_Career_Levels" + current_index, index);
                currentBtn = index;
            }

            for (int i = 0; i < btns.Length; i++) {
                // The toggle shows whether the level has been completed, from
                // "ChapterLevelSucess"+chapter+level.
                if (PlayerPrefs.GetInt("ChapterLevelSucess" + Game.chapter + i) == 0)
                    btns[i].transform.FindChild("Toggle").GetComponent<Toggle>().isOn = false;
                else
                    btns[i].transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;

                // Selected level gets selectionColor; others get unselectionColor if unlocked,
                // else lockedselectionColor.
                if (i != currentBtn) {
                    if (PlayerPrefs.GetInt("ChapterLevelUnlock" + Game.chapter + i) == 1)
                        btns[i].GetComponent<Image>().color = MenuITS.uiManager.unselectionColor;
                    else
                        btns[i].GetComponent<Image>().color = MenuITS.uiManager.lockedselectionColor;
                } else
                    btns[i].GetComponent<Image>().color = MenuITS.uiManager.selectionColor;
                Debug.Log("INSIDE3\t\t\t" + i);
            }
            LevelDetails(index);
        }
    }

    /// <summary>
    /// Publishes the chosen level to the static Game state and fills the detail panel. Entry 0 of
    /// assetbundle_Engine_Coach is the engine and entry 1 the coach, which the thumbnail lines rely
    /// on.
    /// </summary>
    public void LevelDetails(int index) {
        Game.chapter_Level = index;
        Game.chapteravailable = true;
        carrerLevelDetailsParent.SetActive(true);
        ChapterClass chapter = MenuITS.allAssetManager.Infos[(int)AssetBundleType.chapter].GetComponent<CareerInfo>().chapterClass[current_index];
        assetbundle_Engine_Coach.Clear();
        assetbundle_Engine_Coach_NotDownload.Clear();
        assetbundle_Engine_Coach.Add(MenuITS.allAssetManager.GetAssetFromID(levels[index].engine_id));
        engineImage.sprite = assetbundle_Engine_Coach[0].ThumbnailImage;
        assetbundle_Engine_Coach.Add(MenuITS.allAssetManager.GetAssetFromID(levels[index].coach_id));
        coacheImages.sprite = assetbundle_Engine_Coach[1].ThumbnailImage;

        for (int j = 0; j < assetbundle_Engine_Coach.Count; j++) {
            // Only unlocked assets missing locally need a download; locked ones are left out.
            if (assetbundle_Engine_Coach[j].downloadState != DownloadState.locked && !MenuITS.assetBundleDownload.checkIfLocal(assetbundle_Engine_Coach[j])) {
                assetbundle_Engine_Coach_NotDownload.Add(assetbundle_Engine_Coach[j]);
            }
        }

        // Any missing asset switches the bottom button to Download instead of Select.
        if (assetbundle_Engine_Coach_NotDownload.Count > 0)
            BottomBarItems(1);
        else
            BottomBarItems(-1);

        timeValues.text = string.Empty + time[levels[index].time];
        timeValues.text = SelectLanguage.messageTranslate(timeValues.text);
        weatherImages.sprite = weather[levels[index].weather];
        numofCars.text = string.Empty + levels[index].number_of_cars;
        Game.gameData = levels[index];
        fromRoutes.Clear();

        GameObject Cities = routeinfo.transform.FindChild("Cities").gameObject;
        int cityChildCount = Cities.transform.childCount;

        for (int j = 0; j < cityChildCount; j++) {
            GameObject city = Cities.transform.GetChild(j).gameObject;

            // Cities with stationid -1 are not stations and are skipped.
            if (city.GetComponent<CityClass>().stationid != -1) {
                fromRoutes.Add(city);
            }

            // fromRoutes' last entry is the city just checked only when that city's stationid
            // isn't -1; the level's first and last stationid pick the start and end stations.
            if (levels[index].stationid[0] == city.GetComponent<CityClass>().stationid)
                Game.gameData.StartingStation = fromRoutes[fromRoutes.Count - 1];
            if (levels[index].stationid[levels[index].stationid.Count - 1] == city.GetComponent<CityClass>().stationid)
                Game.gameData.EndingStation = fromRoutes[fromRoutes.Count - 1];
        }

        fromValues.text = string.Empty + Game.gameData.StartingStation.name;
        toValues.text = string.Empty + Game.gameData.EndingStation.name;

        // Rebuilt with every station on the starting station's route.
        Game.AI_Stations.Clear();

        for (int i = 0; i < fromRoutes.Count; i++) {
            if ((Game.gameData.StartingStation.GetComponent<CityClass>().routeid == fromRoutes[i].GetComponent<CityClass>().routeid) && fromRoutes[i].GetComponent<CityClass>().stationid != -1) {
                Game.AI_Stations.Add(fromRoutes[i].GetComponent<CityClass>());
            }
        }
    }

    public void TopBarItems() {
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);
        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(delegate {
            BackButton();
        });
    }

    /// <summary>
    /// Islocal 1 means at least one asset needs downloading and wires the button to DownloadAssets.
    /// Any other value shows Select wired to Begin, or LOCKED with no listener, from the unlock
    /// flag of Game.chapter_Level.
    /// </summary>
    public void BottomBarItems(int Islocal) {
        bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
        bottomBar.gameObject.SetActive(true);
        bottomBar.select.SetActive(true);
        bottomBar.bottomBarText.gameObject.SetActive(true);
        bottomBar.bottomBarText.text = "LEVEL SELECTION";
        bottomBar.bottomBarText.text = SelectLanguage.messageTranslate(bottomBar.bottomBarText.text);

        if (Islocal != 1) {

            Debug.Log(string.Empty + PlayerPrefs.GetInt("ChapterLevelUnlock" + Game.chapter + Game.chapter_Level) + Game.chapter + Game.chapter_Level);

            if (PlayerPrefs.GetInt("ChapterLevelUnlock" + Game.chapter + Game.chapter_Level) == 1) {
                bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Select";
                bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
                bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
                bottomBar.select.GetComponent<Button>().onClick.AddListener(delegate {
                    Begin();
                });
            } else {
                bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "LOCKED";
                bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
                bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
            }
        } else {
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Download";
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
            bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
            // Always 0 here, since only Islocal 1 reaches this branch; it indexes the first
            // missing asset.
            int j = Islocal - 1;

            bottomBar.select.GetComponent<Button>().onClick.AddListener(delegate {
                DownloadAssets(j);
            });
        }
    }

    /// <summary>
    /// One missing asset opens its install screen directly, with k indexing the missing list;
    /// several open the download list with the shared static list.
    /// </summary>
    public void DownloadAssets(int k) {
        ClearScreen(false);

        if (assetbundle_Engine_Coach_NotDownload.Count == 1) {
            MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
            MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen(k, MenuITS.assetBundleDownload.checkIfLocal(assetbundle_Engine_Coach_NotDownload[k]), assetbundle_Engine_Coach_NotDownload[k]);

        } else {
            ClearScreen(false);
            MenuITS.uiManager.downloadlist.assetsList = assetbundle_Engine_Coach_NotDownload;
            MenuITS.uiManager.DrawMenu(MenuType.downloadList);
        }
    }

    /// <summary>
    /// number_of_stations is one less than the station ids, so a level with 4 station ids has 3.
    /// </summary>
    public void Begin() {
        ClearScreen(true);
        Game.gamemode = GameMode.career_mode;
        Game.gameData.number_of_stations = Game.gameData.stationid.Count - 1;
        MenuITS.uiManager.DrawMenu(MenuType.LoadingScreen);
    }

    /// <summary>
    /// Removes both bar listeners before clearing, then returns to the career selection menu.
    /// </summary>
    public void BackButton() {
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        ClearScreen(true);
        MenuITS.uiManager.DrawMenu(MenuType.CarrierSelectionMenu);
    }
}
