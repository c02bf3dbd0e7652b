/*
 * Sets up the menu scene, and on the first entry builds persistent objects: GameData, the bundle
 * downloader, the game info, AllAssetManager with its six info objects, and TrainManager. Each
 * info comes from local bundle storage, the server or Resources, and Start waits for it by polling
 * tempInfo, which OnDownloadComplete fills from the shared download event, so loads run strictly
 * one at a time. For a remote-backed game info, DrawScreenRoutine then fetches the server copy,
 * uses CheckVersionGameInfo to find changed infos, downloads those, and stores how many items have
 * newer versions in "updateCount" for the store badge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SA.Analytics.Google;


public class MenuInstantiator : MonoBehaviour
{
    /// <summary>
    /// Seeded from "updateCount" in DrawScreenRoutine, raised per newer item and written back.
    /// </summary>
    public static int UpdateCount;
    /// <summary>
    /// Kept so that OnDownloadComplete can stop DrawScreenRoutine when a download fails.
    /// </summary>
    public Coroutine downloadAssets;
    /// <summary>
    /// True while DrawScreenRoutine runs; OnDownloadComplete uses it to choose between stopping
    /// that routine and falling back to Resources.
    /// </summary>
    public bool coroutine_run;

    /// <summary>
    /// One flag per info child, filled by CheckVersionGameInfo and read in DrawScreenRoutine.
    /// </summary>
    bool[] downloadInfoCheck = new bool[6];

    /// <summary>
    /// Single handoff slot: set to null before each request and filled either by OnDownloadComplete
    /// or directly by a Resources load.
    /// </summary>
    public GameObject tempInfo;

    public static bool download_at_first_entry = true;
    IEnumerator Start()
    {
        coroutine_run = false;
        UpdateCount = 0;
        Application.targetFrameRate = 30;

        // This holds the prefab until LoadMenu replaces it with the instance, so it is reloaded on
        // every Start.
        Menu.MenuScene = (GameObject)Resources.Load("MenuScene");
        Menu.MenuSceneCamera = (GameObject)Instantiate(Resources.Load("QRCamera"));
        Game.mainCanvas = GameObject.Find("mainCanvas");
        Menu.MenuSceneCamera.SetActive(false);

        // A surviving GameData object means the persistent objects already exist, so only the menu
        // is rebuilt.
        if(GameObject.Find("GameData"))
        {
            LoadMenu();
        }
        else
        {
            AndroidGoogleAnalytics.Instance.StartTracking();
            AndroidGoogleAnalytics.Instance.SendView("Menu Screen");
            LoadMenu();

            GameObject tempGameData = new GameObject("GameData");
            Game.gameData = tempGameData.AddComponent<GameData>();
            DontDestroyOnLoad(tempGameData);

            GameObject tempAsset = new GameObject("assetBundleDownload");
            MenuITS.assetBundleDownload = tempAsset.AddComponent<AssetBundleDownload>();
            DontDestroyOnLoad(tempAsset);

            MenuITS.GameInfoAssetBundle = ((GameObject)Instantiate(Resources.Load("GameInfoAssetBundle"))).GetComponent<AssetBundleClass>();
            DontDestroyOnLoad(MenuITS.GameInfoAssetBundle.gameObject);

            GameObject temp_allAssetManager = new GameObject("AllAssetManager");
            temp_allAssetManager.AddComponent<AllAssetManager>();
            temp_allAssetManager.GetComponent<AllAssetManager>().Infos = new GameObject[6];

            // 게임 기본 데이터가 바껴 필수적으로 다운로드 해야하는 상황을 케어한다.
            // 업데이트 정보를 받는 map을 레모트가 전달한 임의적인 패키지의 버전으로 시작한다(First run 시).
            // gameInfooAssetBundle의 버전이 이 맵과 다르면, 즉 업데이트된 상황이면,
            // 이전 버전의 데이터는 지워준다(로컬에 존재하는 것들만 지우지만, 원래부터 없는 경우 리모트에 업데이트가 있다면
            // 어차피 지워야하는 데이따이므로 의도상 X, 자원의 낭비가 약간 생김).
            // 후에, Gameinfo라는 게임 오브젝트가 화면에 그려진 것을 카메라가 보면서 
            // 다시 이 값중 바뀌 것을 확인하고 추려서 다운로드를 진행하면서
            // 데이터를 갱신한다. 그리고 관련된 값들을 세팅한다.
            bool isVersionChanged = false;

            // 리모트와의 통신이 있는, downloadState가 Not_uploaded가 아닌 경우만 업데이트를 체크한다.
            if(MenuITS.GameInfoAssetBundle.downloadState != AssetBundleDownloadState.Not_uploaded)
            {
                // If the stored value differs, the local game info is deleted, the change is
                // flagged and the value is rewritten, so this runs once per change.
                if(PlayerPrefs.HasKey("gameversion"))
                {
                    if(PlayerPrefs.GetInt("gameversion")!= 19)
                    {
                        if(MenuITS.assetBundleDownload.checkIfLocal(MenuITS.GameInfoAssetBundle)) 
                        {
                            MenuITS.assetBundleDownload.deleteLocalData(MenuITS.GameInfoAssetBundle);
                        }
                        isVersionChanged = true;
                        PlayerPrefs.SetInt("gameversion", 19);
                    }
                }
                else
                {
                    // With no stored value, a game info already on disk counts as changed and is
                    // deleted; if none is on disk the flag stays false.
                    if(MenuITS.assetBundleDownload.checkIfLocal(MenuITS.GameInfoAssetBundle)) 
                    {
                        MenuITS.assetBundleDownload.deleteLocalData(MenuITS.GameInfoAssetBundle);
                        isVersionChanged = true;
                    }

                    PlayerPrefs.SetInt("gameversion", 19);
                }
            }

            Debug.Log("Gameinfo loadin");
            tempInfo = null;

            // The Resources path sets tempInfo at once, so the wait below only spins for the local
            // load.
            if (MenuITS.assetBundleDownload.checkIfLocal(MenuITS.GameInfoAssetBundle) && MenuITS.GameInfoAssetBundle.downloadState != AssetBundleDownloadState.Not_uploaded)
            {
                MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
                MenuITS.assetBundleDownload.loadFromLocal(MenuITS.GameInfoAssetBundle);
            }
            else 
            {
                tempInfo = (GameObject)Instantiate(Resources.Load("GameInfo"));
            }

            // Waits until OnDownloadComplete or the Resources load sets tempInfo; a failed load gives
            // the copy that ships in Resources.
            while (tempInfo == null)
            {
                yield return null;
            }

            Debug.Log("Gameinfo loaded" + isVersionChanged);
            temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo = tempInfo;

            GameObject gameInfo = temp_allAssetManager.GetComponent<AllAssetManager>().gameInfo;

            Debug.Log("gameInfo.name\t" + gameInfo.name);

            // 만약 버전 업데이트로 패키지가 다 바뀌어 다운로드 받아야하는 상황이라면 이전 것을 
            // 지운다. 리모트에서 다운로드 여부는 먼저 받은 정보를 통해 게임이 체크한다.
            if (isVersionChanged && MenuITS.GameInfoAssetBundle.downloadState != AssetBundleDownloadState.Not_uploaded)
            {
                // After a change, every local info bundle is deleted, so the loop below downloads
                // all six from the server.
                for(int i=0; i< 6; i++)
                {
                    Debug.Log("i\t" + i + "tname:\t" + gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>().name);
                    if (MenuITS.assetBundleDownload.checkIfLocal(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>()))
                    {
                        Debug.Log("entered ddddddddd");
                        MenuITS.assetBundleDownload.deleteLocalData(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>());

                    }
                }
            }

            for (int i=0; i< 6; i++)
            {
                tempInfo = null;
                // For remote-backed bundles an info that is not local (an earlier start left before
                // it came) is fetched, so the wait below needs the server then.
                if (MenuITS.GameInfoAssetBundle.downloadState != AssetBundleDownloadState.Not_uploaded)
                {
                    if (MenuITS.assetBundleDownload.checkIfLocal(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>()))
                    {
                        // Each request attaches the handler again because OnDownloadComplete
                        // detaches itself after one accepted result.
                        MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
                        MenuITS.assetBundleDownload.loadFromLocal(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>());
                    }
                    else
                    {
                        MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
                        MenuITS.assetBundleDownload.downloadAsset(gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>());
                    }
                }
                else 
                {
                    if (i == 0) // Engine
                        tempInfo = (GameObject)Instantiate(Resources.Load("EngineInfo"));
                    else if (i == 1) // Coach
                        tempInfo = (GameObject)Instantiate(Resources.Load("CoachInfo"));
                    else if (i == 2) // Career
                        tempInfo = (GameObject)Instantiate(Resources.Load("CareerInfo"));
                    else if (i == 3) // Sound
                        tempInfo = (GameObject)Instantiate(Resources.Load("SoundInfo"));
                    else if (i == 4) // Route
                        tempInfo = (GameObject)Instantiate(Resources.Load("RouteInfo"));
                    else if (i == 5) // Express
                        tempInfo = (GameObject)Instantiate(Resources.Load("ExpressInfo"));
                }
                
                while (tempInfo == null)
                {
                    yield return null;
                }
                Debug.Log("tempinfo.name\t" + tempInfo.name);
                // Parenting under AllAssetManager, which is kept across scene loads, keeps each
                // info with it.
                tempInfo.transform.parent = temp_allAssetManager.transform;
                temp_allAssetManager.GetComponent<AllAssetManager>().Infos[i] = tempInfo;
            }
            // Published only after all six Infos are filled.
            MenuITS.allAssetManager = temp_allAssetManager.GetComponent<AllAssetManager>();
            DontDestroyOnLoad(MenuITS.allAssetManager);

            // 열차를 담당하는 게임오브젝트 초기화 및 인스턴스화.
            GameObject tempTrainManager = (GameObject)Instantiate(Resources.Load("TrainManager"));
            tempTrainManager.name = "TrainManager";
            DontDestroyOnLoad(tempTrainManager);
            Game.trainManager = tempTrainManager.GetComponent<TrainManager>();
            


            yield return null;

            // The update check runs only for a remote-backed game info.
            if (MenuITS.GameInfoAssetBundle.downloadState != AssetBundleDownloadState.Not_uploaded) 
            {
                downloadAssets = StartCoroutine(DrawScreenRoutine());
            }
        }

        yield return null;

    }
	
    /// <summary>
    /// On success, a clone of the asset becomes tempInfo, with its name suffixed. On failure during
    /// DrawScreenRoutine, the routine is stopped and the badge and loading bar are reset; during
    /// Start, the Resources prefab is used instead.
    /// </summary>
    public void OnDownloadComplete(DownloadResultDataNew _drdn)
    {
        // Only the game info (500) and the infos (501..506) are loaded here; other results on the
        // shared event are not this one's.
        if (_drdn.id < MenuITS.GameInfoAssetBundle.id) return;
        // Detached before handling, so one request yields one result.
        MenuITS.assetBundleDownload.downloadResultEvent -= OnDownloadComplete;
        if (_drdn.success)
        {
            MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;

            tempInfo = Instantiate(_drdn.asset);
            tempInfo.name+="server_version";
        }
        else
        {

            // Stopping the routine ends its wait on tempInfo, and the Infos loaded earlier stay in
            // use.
            if (coroutine_run)
            {
                StopCoroutine(downloadAssets);
                MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;

                if (PlayerPrefs.GetInt("updateCount") > 0)
                {
                    MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(true);
                    MenuITS.uiManager.mainmenu.storecount.text = string.Empty + PlayerPrefs.GetInt("updateCount");
                }
                else
                {
                    MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(false);
                }

                MenuITS.uiManager.loadingBarDisplay = false;
                MenuITS.uiManager.LoadingBar.SetActive(false);
            }
            else
            {
                // During Start the copy that ships in Resources stands in (the shipped game info
                // names each info's prefab), so the start ends offline or with a damaged bundle.
                string link = "GameInfo";
                // For example, a failed result whose id matches an entry loads that entry's
                // local_link prefab; with no match the "GameInfo" prefab is loaded.
                foreach (AssetBundleClass info in ((GameObject)Resources.Load("GameInfo")).GetComponentsInChildren<AssetBundleClass>())
                    if (info.id == _drdn.id) link = info.local_link;
                tempInfo = (GameObject)Instantiate(Resources.Load(link));
            }
            MenuITS.uiManager.downloadState = AssetDownloadState.Not_downloading;
        }

    }

    /// <summary>
    /// Needs Game.mainCanvas and the MenuScene prefab, which Start sets first; it puts MenuObjects
    /// under the new MenuScene instance and forces a canvas update so the layout is computed at
    /// once.
    /// </summary>
    public static void LoadMenu()
    {
        Menu.MenuScene = Instantiate(Menu.MenuScene);
        Menu.MenuScene.transform.parent = Game.mainCanvas.transform;
        Menu.MenuScene.transform.localPosition = Vector3.zero;
        Menu.MenuScene.transform.localScale = new Vector3(1, 1, 1);

        Menu.MenuObjects = (GameObject)Instantiate(Resources.Load("MenuObjects"));
        Menu.MenuObjects.transform.parent = Menu.MenuScene.transform;
        Menu.MenuObjects.transform.localPosition = Vector3.zero;
        Menu.MenuObjects.transform.localScale = new Vector3(1, 1, 1);

        Canvas.ForceUpdateCanvases();
    }

    public IEnumerator DrawScreenRoutine()
    {

        // Set just before the test, so the block below runs on each call.
        download_at_first_entry = true;
        coroutine_run = true;

        if (download_at_first_entry)
        {
            UpdateCount = PlayerPrefs.GetInt("updateCount");

            download_at_first_entry = false;

            tempInfo = null;
            MenuITS.uiManager.downloadState = AssetDownloadState.Downloading;
            MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
            // The scene copy of the game info is renamed and later destroyed once the server copy
            // arrives.
            MenuITS.assetBundleDownload.downloadAsset(MenuITS.GameInfoAssetBundle);
            MenuITS.allAssetManager.gameInfo.name += "scene version";
            while(tempInfo == null)
            {
                yield return null;
            }

            // Flags must be computed before the old game info is destroyed.
            CheckVersionGameInfo(MenuITS.allAssetManager.gameInfo, tempInfo);
            Destroy(MenuITS.allAssetManager.gameInfo);

            MenuITS.allAssetManager.gameInfo = tempInfo;

            for (int i = 0; i < 6; i++)
            {

                // Only infos whose version changed are downloaded again.
                if (downloadInfoCheck[i] == true )
                {
                    tempInfo = null;

                    MenuITS.uiManager.downloadState = AssetDownloadState.Downloading;
                    MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
                    MenuITS.assetBundleDownload.downloadAsset(MenuITS.allAssetManager.gameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>());

                    while (tempInfo == null)
                    {
                        yield return null;
                    }
                    int count = tempInfo.transform.childCount;

                    for (int k = 0; k < count; k++)
                    {
                        if (tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>() != null)
                        {
                            if (tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().downloadState != AssetBundleDownloadState.Not_uploaded)
                            {
                                if (MenuITS.assetBundleDownload.checkIfLocal(tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>()))
                                {
                                    // The old item is found at the same child index k, so child
                                    // order must match in both infos. With a local version of 3
                                    // and a new version of 5, a supported_bundle_version of 4
                                    // deletes the local bundle, while 2 only sets "AssetState"
                                    // plus the id to 1.
                                    if (tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().version > MenuITS.allAssetManager.Infos[i].transform.GetChild(k).GetComponent<AssetBundleClass>().version)
                                    {
                                        UpdateCount++;

                                        if (tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().supported_bundle_version > MenuITS.allAssetManager.Infos[i].transform.GetChild(k).GetComponent<AssetBundleClass>().version)
                                        {
                                            MenuITS.assetBundleDownload.deleteLocalData(MenuITS.allAssetManager.Infos[i].transform.GetChild(k).GetComponent<AssetBundleClass>());
                                        }
                                        else
                                        {
                                            PlayerPrefs.SetInt("AssetState" + tempInfo.transform.GetChild(k).GetComponent<AssetBundleClass>().id, 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


            }
            // Saved, then read back to drive the store badge.
            PlayerPrefs.SetInt("updateCount", UpdateCount);
            if (PlayerPrefs.GetInt("updateCount") > 0)
            {
                MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(true);
                MenuITS.uiManager.mainmenu.storecount.text = string.Empty + PlayerPrefs.GetInt("updateCount");
            }
            else
            {
                MenuITS.uiManager.mainmenu.StoreCountImage.gameObject.SetActive(false);
            }
        }

        yield return null;
        coroutine_run = false;
    }

    /// <summary>
    /// Compares children 0 to 5 by version; any difference, up or down, flags that index. Both
    /// objects need six children that have AssetBundleClass.
    /// </summary>
    public void CheckVersionGameInfo(GameObject oldGameInfo, GameObject newGameInfo)
    {
        for (int i = 0; i < 6; i++)
        {
            downloadInfoCheck[i] = false;

            if (oldGameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>().version != newGameInfo.transform.GetChild(i).GetComponent<AssetBundleClass>().version)
            {
                Debug.Log(string.Empty + i);
                downloadInfoCheck[i] = true;
            }

        }
    }

}
