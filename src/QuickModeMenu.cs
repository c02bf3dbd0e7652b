/*
 * Lets the player pick a time of day and weather before a quick run. The choices are saved to
 * PlayerPrefs under "gamedata_time" and "gamedata_weather" and restored on each DrawScreen. Init
 * wires the shared top bar's back button and the bottom bar's Begin button, then binds the time
 * and weather buttons, whose handlers store the value, tint the chosen button and save. BeginBtn
 * copies both values into Game.gameData, drops the listeners and draws the loading screen, while
 * back returns to the previous menu. Pressing A jumps to the download manager for route index 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickModeMenu : MonoBehaviour {

    // In the order of time_btns; LoadingScreen shows 09:00 to 21:00.
    public enum TimeSelection { Morning, Noon, Afternoon, Sunset, Night }

    // In the order of weather_btns, as WeatherInitialiser reads the index; no button has Snow.
    public enum WeatherSelection { Sunny, Cloudy, Fog, Rain, Storm, Snow }

    public TopBar topBar;
    public BottomBar bottomBar;

    public int currentTier = 0;
    public GameObject[] time_btns;
    public GameObject[] weather_btns;
    public int timeValue;
    public int weatherValue;

    /// <summary>
    /// Route index used by RouteDownload; here only the A key sets it.
    /// </summary>
    public int currentBtn;

    public void Init()
    {
        TopBarItems();
        BottomBarItems();
        currentTier = 0;
        TimeWeatherInit();
    }

    public void Update()
    {
        // So the user can take advantage of the phone back button
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Call Back Button
            BackButton();
        }

        // Sets route index 1 before opening the download screen.
        if(Input.GetKeyDown(KeyCode.A))
        {
            currentBtn = 1;
            RouteDownload();
        }
    }

    public void TopBarItems()
    {
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);

        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(() =>
        {
            BackButton();
        });
    }

    public void BottomBarItems()
    {
        bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
        bottomBar.gameObject.SetActive(true);
        bottomBar.select.SetActive(true);
        bottomBar.bottomBarText.gameObject.SetActive(false);
        bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Begin";
        // The label is first set to the English word, then replaced by its translation from
        // SelectLanguage.messageTranslate.
        bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);

        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.AddListener(() =>
        {
            BeginBtn();
        });
    }

    public void BackButton()
    {
        // Both bars are shared, so their listeners are removed before leaving and later screens
        // don't inherit these handlers.
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        ClearScreen();
        MenuITS.uiManager.DrawMenu(MenuITS.uiManager.previousMenu);
    }

    public void BeginBtn()
    {
        // Hands the chosen indices to the game data read after the loading screen.
        Game.gameData.time = timeValue;
        Game.gameData.weather = weatherValue;

        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();

		// The time and weather listeners are dropped as well; TimeWeatherInit rebinds them on the
		// next visit.
		for (int j = 0; j < time_btns.Length;j++) {
			time_btns[j].GetComponent<Button> ().onClick.RemoveAllListeners ();
		}

		for (int j = 0; j < weather_btns.Length;j++) {
			weather_btns [j].GetComponent<Button> ().onClick.RemoveAllListeners ();
		}

        ClearScreen();
        MenuITS.uiManager.DrawMenu(MenuType.LoadingScreen);
    }

    public void DrawScreen()
    {
        Init();
        gameObject.SetActive(true);
    }

    public void ClearScreen()
    {
        topBar.gameObject.SetActive(false);
        bottomBar.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void TimeWeatherInit()
    {
        // Unset keys read 0, so a first visit selects the first time and weather buttons.
        timeValue = PlayerPrefs.GetInt("gamedata_time");
        weatherValue = PlayerPrefs.GetInt("gamedata_weather");

        for (int j = 0; j < time_btns.Length; j++)
        {
            time_btns[j].GetComponent<Button>().onClick.RemoveAllListeners();

            int index = j;
            time_btns[j].GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectTime(index);
            });
        }

        for (int j = 0; j < weather_btns.Length; j++)
        {
            weather_btns[j].GetComponent<Button>().onClick.RemoveAllListeners();

            int index = j;
            weather_btns[j].GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectWeather(index);
            });
        }

        // Running the saved values through the select methods tints the matching buttons and
        // re-saves them.
        SelectTime(timeValue);
        SelectWeather(weatherValue);
    }

    public void SelectTime(int time)
    {
        timeValue = time;

        // Example: SelectTime(2) colours the third button's text with selectionColor and the rest
        // white; a value outside the range leaves all of them white but is still saved.
        for (int j = 0; j < time_btns.Length; j++)
        {
            if (j != time)
            {
                time_btns[j].transform.FindChild("text").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
            }
            else
            {
                time_btns[j].transform.FindChild("text").GetComponent<Text>().color = MenuITS.uiManager.selectionColor;
            }
        }

        PlayerPrefs.SetInt("gamedata_time", timeValue);
    }

    public void SelectWeather(int weather)
    {
        weatherValue = weather;

        // Weather tints each button's Image, while time tints a "text" child.
        for (int j = 0; j < weather_btns.Length; j++)
        {
            if (j != weather)
            {
                weather_btns[j].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
            else
            {
                weather_btns[j].GetComponent<Image>().color = MenuITS.uiManager.selectionColor;
            }
        }

        PlayerPrefs.SetInt("gamedata_weather", weatherValue);
    }

    public void RouteDownload()
    {
        // The screens are swapped before the installer is called; currentBtn must be a valid index
        // into routeClass.
        ClearScreen();
        MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
        // The route info's route at index currentBtn. The installer is told whether that bundle is
        // already local.
        AssetBundleClass assetBundle = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>().routeClass[currentBtn].GetComponent<AssetBundleClass>();

        MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen(currentBtn, MenuITS.assetBundleDownload.checkIfLocal(assetBundle), assetBundle);
    }
}
