/*
 * Shows a summary of the chosen run and then loads the track scene. DrawScreen fetches the route
 * info and fills the texts and thumbnails from Game.gameData. It then clones itself into a
 * persistent object, stored in Game.loadingScreenMenu, so the summary stays up while the scene
 * named "TrackSet" plus the tier loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{

    public Text fromStation;
    public Text toStation;
    public Image EngineImage, CoachImage;
    public Text numberofStops;
    public Image weatherImage;
    public Text time;
    public Text message;
    public GameObject loadingText;
    public Routeinfo routeinfo;
    public void Init()
    {
        routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();

    }
    #region "main functions"
    public void DrawScreen()
    {
        ClearScreen();
        Init();
		this.gameObject.SetActive (true);
        SetValues();
        GameObject copy = Instantiate(this.gameObject);
        // The clone is made a root object so DontDestroyOnLoad applies to it and it survives the
        // scene change; the asset manager and its gameInfo are kept alive as well.
        copy.transform.parent = null;
        Game.loadingScreenMenu = copy;
        
        DontDestroyOnLoad(copy);
        DontDestroyOnLoad(MenuITS.allAssetManager);
        DontDestroyOnLoad(MenuITS.allAssetManager.gameInfo);
        // Audio is muted while the scene loads.
        AudioListener.volume = 0;
		Application.LoadLevel ("TrackSet"+Game.gameData.tier);
	}

    public void SetValues()
    {
        fromStation.text = string.Empty + Game.gameData.StartingStation.name;
        toStation.text = string.Empty + Game.gameData.EndingStation.name;
        AssetBundleClass temp_engine = MenuITS.allAssetManager.GetAssetFromID(Game.gameData.engine_id);
        AssetBundleClass temp_coach = MenuITS.allAssetManager.GetAssetFromID(Game.gameData.coach_id);
        EngineImage.sprite = temp_engine.ThumbnailImage;
        CoachImage.sprite = temp_coach.ThumbnailImage;
        numberofStops.text = string.Empty + Game.gameData.number_of_stations;

        // The weather icon is taken from the time-selection menu's weather button at the chosen
        // weather index.
        weatherImage.sprite = MenuITS.uiManager.MenuList[(int)MenuType.timeSelectionMenu].GetComponent<QuickModeMenu>().weather_btns[Game.gameData.weather].GetComponent<Image>().sprite;
        // Time indices 0 to 4 map to 09:00 through 21:00 in three-hour steps; any other value
        // leaves the text unchanged.
        switch (Game.gameData.time)
        {
            case 0:
                time.text = "09:00";
                break;
            case 1:
                time.text = "12:00";
                break;
            case 2:
                time.text = "15:00";
                break;
            case 3:
                time.text = "18:00";
                break;
            case 4:
                time.text = "21:00";
                break;
            default:
                break;
        }

    }
    public void ClearScreen()
    {

    }
    #endregion
}
