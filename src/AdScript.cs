/*
 * Sets up one banner ad and one interstitial ad through the AndroidAdMobController singleton,
 * taking both ad unit IDs from adUnitIDCollection at the row given by the static game index. Start
 * requests the banner before the interstitial and only then subscribes to the banner's load
 * events, because the static banner field is assigned inside RequestBanner. Init adds a keyword,
 * loads an interstitial, shows the banner and sets bannerRefresh, which keeps BannerPop's loop
 * running when that coroutine is started. The show, hide, refresh and interstitial calls pass any
 * exception's stack trace to FeatureManager.handleException rather than letting it propagate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AdScript : MonoBehaviour {
	public bool bannerRefresh;
	public static string version = "1.0.1";
	public static bool adscriptInit = true;
	public static int platform = 1;  //0-blackberry, 1-android, 2-ios, 3-pc, 4-mac, [0-to add at last]
	/// <summary>
	/// Row index into adUnitIDCollection, so it must stay between 0 and 17 or the lookups throw
	/// IndexOutOfRangeException. With 16, the lookups read the pair ending in _15, because rows 0
	/// and 13 are empty placeholders that shift the numbering.
	/// </summary>
	public static int game = 16;

	/// <summary>
	/// Column 0 of each row is the banner unit ID and column 1 is the interstitial unit ID, as
	/// RequestBanner and RequestInterstitial read them.
	/// </summary>
	public static string[,] adUnitIDCollection = new string[,] {
		{ string.Empty, string.Empty },		//empty
		// android 
		{ "BANNER_AD_UNIT_ID_01", "INTERSTITIAL_AD_UNIT_ID_01" }, // toy car challenge
		{ "BANNER_AD_UNIT_ID_02" ,"INTERSTITIAL_AD_UNIT_ID_02" }, // bus driver (version 4 google)
		{ "BANNER_AD_UNIT_ID_03", "INTERSTITIAL_AD_UNIT_ID_03" }, // nand
		{ "BANNER_AD_UNIT_ID_04", "INTERSTITIAL_AD_UNIT_ID_04" }, // cargo convoy
		{ "BANNER_AD_UNIT_ID_05", "INTERSTITIAL_AD_UNIT_ID_05" }, // endless train signalling
		{ "BANNER_AD_UNIT_ID_06", "INTERSTITIAL_AD_UNIT_ID_06" }, // hk hauler
		{ "BANNER_AD_UNIT_ID_07", "INTERSTITIAL_AD_UNIT_ID_07" }, // train sim
		{ "BANNER_AD_UNIT_ID_08", "INTERSTITIAL_AD_UNIT_ID_08" }, // toy car challenge 2
		{ "BANNER_AD_UNIT_ID_09", "INTERSTITIAL_AD_UNIT_ID_09" }, // road nation 187
		{ "BANNER_AD_UNIT_ID_10" ,"INTERSTITIAL_AD_UNIT_ID_10" },
		{ "BANNER_AD_UNIT_ID_11", "INTERSTITIAL_AD_UNIT_ID_11" }, // london new ad id (train sim lite)
		{ "BANNER_AD_UNIT_ID_12", "INTERSTITIAL_AD_UNIT_ID_12" }, // train sim lite
		{ string.Empty, string.Empty },		//empty
		{ "BANNER_AD_UNIT_ID_13", "INTERSTITIAL_AD_UNIT_ID_13" }, // etsb
		{ "BANNER_AD_UNIT_ID_14", "INTERSTITIAL_AD_UNIT_ID_14" },	// itsim
		{ "BANNER_AD_UNIT_ID_15", "INTERSTITIAL_AD_UNIT_ID_15" },	// rte
		{ string.Empty, string.Empty }		//empty
	};

	/// <summary>
	/// Indexed by the number in each trailing comment; indexes 0, 13 and 17 hold empty strings.
	/// </summary>
	public static string[] rateIt = new string[]{ 
		string.Empty, // 0 TC
		"http://play.google.com/store/apps/details?id=com.examplestudio.ToyCarChallenge", // 1 BK
		"itms-apps://itunes.apple.com/app/id100000001", // 2 TC

		"http://play.google.com/store/apps/details?id=com.examplestudio.BusDriverHK", // 3 BD
		"itms-apps://itunes.apple.com/app/id100000002", // 4 BD

		"itms-apps://itunes.apple.com/app/id100000003", // 5 NAND 
		"itms-apps://itunes.apple.com/app/id100000004", // 6 CB
		"itms-apps://itunes.apple.com/app/id100000005", // 7 TS
		"itms-apps://itunes.apple.com/app/id100000006", // 8 H3
		"itms-apps://itunes.apple.com/app/id100000007", // 9 TS2

		"http://play.google.com/store/apps/details?id=com.examplestudio.TrainSimLite", // 10 TSL
		"itms-apps://itunes.apple.com/app/id100000008", // 11 TSL

		"http://play.google.com/store/apps/details?id=com.examplestudio.EuroTrainSim", // 12 ETSB
		string.Empty, // 13 ITSIM
		"http://play.google.com/store/apps/details?id=com.examplestudio.IndianTrainSim", // 14 RTE
		"itms-apps://itunes.apple.com/app/id100000009",  // 15 RTE

		"http://play.google.com/store/apps/details?id=com.examplestudio.IndonesianTrainSim", // 16 	
		string.Empty // 17 EMPTY
	};

	public static string[] moreGames = new string[]{ 
		"itms-apps://itunes.apple.com/artist/id100000000", // 0 iOS	
		"http://play.google.com/store/apps/developer?id=Example%20Studio", // 1 android	
		string.Empty // 2 EMPTY
	};

	/// <summary>
	/// Shared by every AdScript instance and null until RequestBanner runs, so an earlier show,
	/// hide or refresh throws, and that exception lands in the catch blocks.
	/// </summary>
	public static GoogleMobileAdBanner banner;

	void Start(){

		RequestBanner();
		RequestInterstitial();

		// Must come after RequestBanner, since subscribing on a null banner would throw outside
		// any try block.
		banner.OnFailedLoadingAction += OnFailedLoadingAction;
		banner.OnLoadedAction += OnLoadedAction;
	}

	public IEnumerator Init() {		
		createAdRequestAndroid();
		SA.Pattern.Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd ();
		bannerShow();
		bannerRefresh = true;
		yield return null;
	}

	public void RequestBanner() {
		// The controller is initialised with the banner ID before the banner is created from it,
		// so this order must be kept.
		SA.Pattern.Singleton<AndroidAdMobController>.Instance.Init(adUnitIDCollection [AdScript.game, 0]);
		banner = SA.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);	
	}

	public void RequestInterstitial() {
		SA.Pattern.Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID (adUnitIDCollection [AdScript.game, 1]);
	}

	public void createAdRequestAndroid() {
		SA.Pattern.Singleton<AndroidAdMobController>.Instance.AddKeyword ("game");
	}

	public void bannerHide() {
		try {
			banner.Hide ();
		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace);
		}
	}

	public void bannerShow() {
		try {
			banner.Show ();
		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace);
		}
	}

	/// <summary>
	/// The handler unsubscribes itself, so only the first successful load can hide the banner, and
	/// it does so only when scene index 0 is loaded.
	/// </summary>
	void OnLoadedAction(GoogleMobileAdBanner banner) {
		banner.OnLoadedAction -= OnLoadedAction;
		if (Application.loadedLevel == 0) {
			bannerHide ();
		}
	}

	/// <summary>
	/// Unsubscribes on the first failure, and nothing here retries the load.
	/// </summary>
	void OnFailedLoadingAction(GoogleMobileAdBanner banner) {
		banner.OnFailedLoadingAction -= OnFailedLoadingAction;
	}

	public void refreshBanner() {
		try {
			banner.Refresh ();

		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace);
		}
	}

	/// <summary>
	/// The flag is checked only after each 15-second wait, so clearing it stops the loop after up
	/// to one more wait without another refresh.
	/// </summary>
	public IEnumerator BannerPop() {		
		while (bannerRefresh) {
			refreshBanner();						
			yield return new WaitForSeconds(15);	
		}
		yield return null;
		yield return null;
	}

	public void ShowInterstitial(){
		try {
			SA.Pattern.Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace);
		}
	}
}
