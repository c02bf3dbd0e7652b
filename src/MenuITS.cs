/*
 * Holds static references to the scene's UI manager, tier data, base data and other shared
 * managers, so other classes reach them through MenuITS.
 */
using UnityEngine;

public class MenuITS : MonoBehaviour {

    public static UIManager uiManager = null;

    public static TierData tierData;
    public static BaseData baseData;
    public static AssetBundleDownload assetBundleDownload;
    public static AllAssetManager allAssetManager;
    public static DownloadManager DownloadManager;
    public static AssetBundleClass GameInfoAssetBundle;
    public static ComingSoonData csd_global;
    /// <summary>
    /// Finds the UIManager, TierData and BaseData objects by name and calls Init on the first two;
    /// the other statics are not assigned here.
    /// </summary>
    void Start()
    {
        Debug.Log("START");
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        uiManager.Init();
        tierData = GameObject.Find("TierData").GetComponent<TierData>();
        tierData.Init();
        baseData = GameObject.Find("BaseData").GetComponent<BaseData>();
    }
}
