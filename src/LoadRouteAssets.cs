/*
 * Builds the route scenery for Game.gameData.tier from its asset bundle. Start moves the loading
 * screen under "Canvas", takes Routeinfo from the route entry of MenuITS.allAssetManager.Infos and
 * calls InstantiateAbsentRoute. That method asks for a local load only for an uploaded bundle that
 * is on disk; otherwise it drops its event handlers at once. The matching result starts
 * InstantiateObject.
 */
using UnityEngine;
using System.Collections;
 
public class LoadRouteAssets : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives this component; Start clears it, so a route from an earlier scene is
    /// not reused.
    /// </summary>
    public static GameObject routeAssets;
    public Routeinfo routeinfo;

    // Use this for initialization
    void Start()
    {
        if (Game.loadingScreenMenu != null)
        {
            Game.loadingScreenMenu.transform.parent = GameObject.Find("Canvas").transform;
            Game.loadingScreenMenu.transform.localScale = new Vector3(1f, 1f, 1f);
            Game.loadingScreenMenu.transform.localPosition = new Vector3(5f, 0f, 0f);
        }

        routeAssets = null;
        routeinfo = null;
        routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();

        InstantiateAbsentRoute();
    }

    public void LoadedFromLocal(DownloadResultDataNew _drdn)
    {

        // The download events are shared, so results for other bundles are ignored by id.
        if (routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>().id == _drdn.id)
        {
            routeAssets = _drdn.asset;
            StartCoroutine(InstantiateObject(routeAssets));
        }

    }

    public void AllCompleted()
    {
        MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
        MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
    }

    public void InstantiateAbsentRoute()
    {
        // Stays true unless a local load is started; the handlers then stay attached until
        // AllCompleted removes them.
        bool otherwiseExit = true;
        // Attached before loadFromLocal, so a result raised during that call still reaches
        // LoadedFromLocal.
        MenuITS.assetBundleDownload.downloadResultEvent += LoadedFromLocal;
        MenuITS.assetBundleDownload.DownloadResultCompletedEvent += AllCompleted;
        if (routeAssets == null)
        {
            // A bundle that is Not_uploaded is skipped, and no route is built here.
            if (routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>().downloadState == AssetBundleDownloadState.Not_uploaded) { }
            else if (MenuITS.assetBundleDownload.checkIfLocal(routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>()))
            {
                otherwiseExit = false;
                MenuITS.assetBundleDownload.loadFromLocal(routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>());
            }
            else
            {
                Debug.Log("not in local");
            }
        }
        if (otherwiseExit)
        {
            MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
            MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
        }
    }

	/// <summary>
	/// Instantiates the bundle's parts one per frame, with Gamecontrol_ins from Resources after
	/// TrackSet0, and stores the WeatherInitialiser component in Game.weatherInitialiser last.
	/// </summary>
	private IEnumerator InstantiateObject(GameObject assets){

		GameObject temp = new GameObject ();

        Instantiate(assets.transform.FindChild("TrackSet0").gameObject);
        yield return null;

		Instantiate((GameObject)Resources.Load("Gamecontrol_ins"));
		yield return null;

		Instantiate(assets.transform.FindChild("TrackMesh").gameObject);
		yield return null;

		Instantiate(assets.transform.FindChild("LowDetails").gameObject);
		yield return null;

		// A graphics setting of 0, or no key, since GetInt then returns 0, gives low detail only;
		// 1 adds medium; 2 adds medium and high.
		if (PlayerPrefs.GetInt ("graphics") == 1 || PlayerPrefs.GetInt ("graphics") == 2) {
			Instantiate(assets.transform.FindChild("MediumDetails").gameObject);
			yield return null;
		}
		if (PlayerPrefs.GetInt ("graphics") == 2) {
			Instantiate(assets.transform.FindChild("HighDetails").gameObject);
			yield return null;
		}

		yield return null;


		Game.weatherInitialiser = Instantiate(assets.transform.FindChild("WeatherInitialiser").gameObject).GetComponent<WeatherInitialiser>();
		yield return null;
	}


}
