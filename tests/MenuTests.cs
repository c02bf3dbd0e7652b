/*
 * Checks the menu's start-up by running the Menu scene through Play and StandInPlayer, reading
 * results from Play.Show dumps, Play.Do output, MenuITS and PlayerPrefs. Most tests begin with
 * Play.StartMenu and a Languages pref, which skips the first-run language choice. A later
 * Play.Start in the same test restarts the game on the same device, so stored prefs carry over. A
 * few tests call the plugin, sound or language classes directly, or capture Console output to
 * count toasts.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu's start-up: language, main menu, exit dialog, rating prompts, options, ads.
public class MenuTests
{
	/// <summary>
	/// Single-part forms of the substring checks.
	/// </summary>
	static void Has(string text, string part) { Assert.Contains(part, text); }
	static void HasNot(string text, string part) { Assert.DoesNotContain(part, text); }

	/// <summary>
	/// Horizontal anchored position of a sliding option marker, read to see where the marker came
	/// to rest.
	/// </summary>
	static float MarkerX(string path) { return GameObject.Find(path).GetComponent<RectTransform>().anchoredPosition.x; }

	[Fact]
	public void FirstRunAsksForTheLanguageThenTheMainMenuComes()
	{
		// With no prefs set, the language menu covers the main menu and PlayNow is absent.
		Play.StartMenu();
		string menu = Play.Show("MainMenu");
		Has(menu, "LanguageMenu");
		HasNot(menu, "PlayNow");
		Play.Do("click Indonesian");
		Play.Do("click LanguageMenu/Select");
		menu = Play.Show("MainMenu");
		Has(menu, "\"KARIER\"");
		HasNot(menu, "LanguageMenu");
		// After the language choice, the tier allows 3 to 5 cars.
		Assert.Equal(5, MenuITS.tierData.max_cars);
		Assert.Equal(3, MenuITS.tierData.min_cars);

		// A restart on the same device keeps the chosen language, so the Indonesian labels return
		// without the language menu.
		Play.Start();
		menu = Play.Show("MainMenu");
		Has(menu, "\"MAIN SEKARANG\"");
		HasNot(menu, "LanguageMenu");
	}

	// With the game info on the server, a stored version other than 19 clears the stored infos.
	[Fact]
	public void AnOtherGameVersionClearsTheStoredInfoBundles()
	{
		Play.NewDevice();
		StandInPlayer.Reset();
		// A stored version of 18 and three bundle files in the data folder set up the clearing
		// check.
		PlayerPrefs.SetInt("gameversion", 18);
		string bundles = Path.Combine(Play.DataPath, "bundles");
		Directory.CreateDirectory(bundles);
		foreach (string id in new[] { "500", "501", "505" })
			File.WriteAllText(Path.Combine(bundles, id + ".prefab"), "GameInfo\n");
		Scenes.Register();
		StandInPlayer.LoadScene("Menu");
		((GameObject)Resources.Load("GameInfoAssetBundle")).GetComponent<AssetBundleClass>().downloadState = DownloadState.local;
		StandInPlayer.RunFrames(1);
		// One frame later the stored version is 19 and the bundle folder is empty.
		Assert.Equal(19, PlayerPrefs.GetInt("gameversion"));
		Assert.Empty(Directory.GetFiles(bundles));
	}

	[Fact]
	public void OptionsLanguageChangesTheLabelsAndTheScreensWords()
	{
		Play.StartMenu(("Languages", 1));
		Play.Do("click Settings");
		Play.Do("click Tabs/Language");
		Play.Do("click LanguageOptions/Indonesian");
		Has(Play.Show("Tabs/Names"), "\"BAHASA\"");
		Play.Do("click TopBar/Back");
		Has(Play.Show("MainMenu"), "\"PENGATURAN\"");
		Play.Do("click Drive");
		Play.Do("click OwnTrain");
		// The new language also reaches screens opened later, such as the engine screen's bottom
		// bar.
		Has(Play.Show("BottomBar"), "\"PILIH LOKOMOTIF\"");
		Play.Do("key Escape");
		Play.Do("click Settings");
		Play.Do("click Tabs/Language");
		Play.Do("click LanguageOptions/English");
		Has(Play.Show("Tabs/Names"), "\"LANGUAGE\"");
		// The choice is stored as text under Language.
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
	}

	[Theory]
	[InlineData("Career", MenuType.CarrierSelectionMenu)]
	[InlineData("PlayNow", MenuType.LoadingScreen)]
	[InlineData("Drive", MenuType.driveSelection)]
	[InlineData("Settings", MenuType.optionsMenu)]
	[InlineData("Store", MenuType.downloadManager)]
	public void MainMenuButtonsOpenTheirScreens(string button, MenuType screen)
	{
		Play.NewDevice();
		StandInPlayer.Reset();
		PlayerPrefs.SetInt("Languages", 1);
		Play.Start();
		Play.Do("click " + button);
		Play.Do("wait 0.1");
		// Each button opens its screen and records the main menu as the one before; PlayNow loads
		// the track scene instead of showing a screen.
		Assert.Equal(screen, MenuITS.uiManager.currentMenu);
		Assert.Equal(MenuType.mainMenu, MenuITS.uiManager.previousMenu);
		if (screen == MenuType.LoadingScreen)
			Assert.Equal("TrackSet0", Application.loadedLevelName);
		else
			Assert.True(MenuITS.uiManager.MenuList[(int)screen].activeInHierarchy);
	}

	[Fact]
	public void EscapeOpensTheExitDialogNoClosesItYesOrASecondEscapeQuits()
	{
		Play.StartMenu(("Languages", 1), ("showAd", 1));
		// With showAd set, the first Escape also shows an interstitial, whose log line Play.Do
		// returns.
		Has(Play.Do("key Escape"), "Ad: interstitial shown (unit INTERSTITIAL_AD_UNIT_ID_15)");
		Has(Play.Show("ExitMenu"), "\"EXIT GAME?\"");
		// While the dialog is up, the main menu's buttons do not respond.
		Play.Do("click Career");
		Assert.Equal(MenuType.mainMenu, MenuITS.uiManager.currentMenu);
		Play.Do("click ExitMenu/No");
		// After No the dialog is inactive, so Show reports no active object.
		Has(Play.Show("ExitMenu"), "error: no active object");
		Play.Do("key Escape");
		Play.Do("click ExitMenu/Yes");
		Assert.True(StandInPlayer.IsQuit);

		Play.StartMenu(("Languages", 1));
		// Without showAd no ad is logged, and a second Escape with the dialog open quits.
		HasNot(Play.Do("key Escape"), "Ad:");
		Play.Do("key Escape");
		Assert.True(StandInPlayer.IsQuit);
	}

	[Fact]
	public void RatingPromptsOpenTheStoreAddressOrTheSupportMail()
	{
		Play.StartMenu(("Languages", 1));
		// The enjoy prompt shows at start-up.
		Has(Play.Show("EnjoyMenu"), "ENJOYING THE GAME?");
		Play.Do("click EnjoyMenu/Yes");
		HasNot(Play.Show("Menu"), "EnjoyMenu");
		// Yes leads to the rate prompt, whose Yes opens the store page and closes the prompt.
		Has(Play.Do("click RateMenu/Yes"), "OpenURL: http://play.google.com/store/apps/details?id=com.examplestudio.IndonesianTrainSim");
		HasNot(Play.Show("Menu"), "RateMenu");

		Play.Start();
		// After a restart, No leads to the suggestion prompt instead, which opens a support mail.
		Play.Do("click EnjoyMenu/No");
		Has(Play.Do("click SuggestionMenu/Yes"), "OpenURL: mailto:support@peldano.in?subject=Suggestions%20for%20Indonesian%20Train%20Simulator");
	}

	[Fact]
	public void OptionsAreKeptInPlayerPrefsAndShownAgain()
	{
		Play.StartMenu(("Languages", 1));
		Play.Do("click Settings");
		Play.Do("click Row3/On");
		Play.Do("click Tabs/Graphics");
		Play.Do("click GraphicsOptions/High");
		Play.Do("click Tabs/Audio");
		// set moves a slider to the given value.
		Play.Do("set EngineVolume 7");
		Play.Do("set MasterVolume 4");
		Has(Play.Show("EngineVolume"), "Value \"7\"");
		Play.Do("click Tabs/Camera");
		Play.Do("click CameraOptions/Driver");
		Play.Do("click Tabs/Support");
		Has(Play.Do("click SupportOptions/MoreGames"), "OpenURL: http://play.google.com/store/apps/developer?id=Example%20Studio");
		Has(Play.Do("click SupportOptions/ReportIssue"), "OpenURL: mailto:support@peldano.in?subject=Reporting%20Issue");
		Play.Do("click TopBar/Back");
		Assert.Equal(MenuType.mainMenu, MenuITS.uiManager.currentMenu);
		Has(Play.Show("MainMenu"), "PlayNow");
		// A second visit opens a link once, not once a visit.
		Play.Do("click Settings");
		Play.Do("click Tabs/Support");
		// Splitting on OpenURL gives two pieces when exactly one link was opened.
		Assert.Equal(2, Play.Do("click SupportOptions/MoreGames").Split("OpenURL").Length);
		Play.Do("click TopBar/Back");

		Play.Start();
		// The High graphics choice has raised the car limit to 6 after the restart.
		Assert.Equal(6, MenuITS.tierData.max_cars);
		Play.Do("click Settings");
		// The wait lets each marker slide into place before its x is read.
		Play.Do("wait 1");
		// Row3, switched on, rests at 12.4; Row2, never touched, rests at 2.4, the same place Row3
		// takes when off.
		Assert.Equal(12.4f, MarkerX("Row3/Select"));
		Assert.Equal(2.4f, MarkerX("Row2/Select"));
		Play.Do("click Tabs/Graphics");
		Play.Do("wait 1");
		Assert.Equal(17.17f, MarkerX("GraphicsOptions/Select"));
		Play.Do("click Tabs/Audio");
		string audio = Play.Show("AudioOptions");
		Has(audio, "EngineVolume [slider 7]");
		Has(audio, "MasterVolume [slider 4]");
		Play.Do("click Tabs/Camera");
		Has(Play.Show("CameraOptions"), "Driver [toggle on]");
		// sound1 holds 0.4, a tenth of the MasterVolume setting of 4.
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("sound1"));
	}

	// A row switched on and at once off again: the second slide waits for the first, and the
	// marker ends at the last choice.
	[Fact]
	public void AGameplayRowSwitchedBackMidSlideEndsAtTheLastChoice()
	{
		Play.StartMenu(("Languages", 1));
		Play.Do("click Settings");
		Play.Do("wait 1");
		Play.Do("click Row3/On");
		Play.Do("click Row3/Off");
		Play.Do("wait 1");
		// The marker ends at the off position, 2.4, and the pref at 0.
		Assert.Equal(2.4f, MarkerX("Row3/Select"));
		Assert.Equal(0, PlayerPrefs.GetInt("gameplay3"));
	}

	[Fact]
	public void AdsAndExceptionReportsGoThroughThePlugins()
	{
		Play.StartMenu(("Languages", 1));
		var admob = SA.Pattern.Singleton<AndroidAdMobController>.Instance;
		// The ad unit ids the menu configured; the banner exists after start-up.
		Assert.Equal("BANNER_AD_UNIT_ID_15", admob.BannerUnitId);
		Assert.Equal("INTERSTITIAL_AD_UNIT_ID_15", admob.InterstitialUnitId);
		Assert.NotNull(AdScript.banner);

		// An ad error is reported once with a toast.
		var output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured to count toasts, and finally restores it even if a call
		// throws.
		Console.SetOut(output);
		try
		{
			// With exceptionFlag set and the banner removed, the two ad calls run into an error;
			// two pieces from the split mean a single toast across both calls.
			FeatureManager.exceptionFlag = true;
			AdScript.banner = null;
			UIManager.adObject.bannerShow();
			UIManager.adObject.refreshBanner();
		}
		finally { Console.SetOut(console); }
		Assert.Equal(2, output.ToString().Split("Toast: An exception has been encountered").Length);
	}

	// The menu's UI sounds are collected at start; volumeControl sets the engine volume.
	[Fact]
	public void UiSoundsAreCollectedAndTheVolumeFollowsVolumeControl()
	{
		Play.StartMenu(("Languages", 1));
		// Two audio sources are found; volumeControl 0 gives an engine volume of 0.05 and 1 gives
		// 0.3.
		Assert.Equal(2, UISoundManager.AS.Length);
		UISoundManager.volumeControl(0);
		Assert.Equal(0.05f, UISoundManager.engineVol);
		UISoundManager.volumeControl(1);
		Assert.Equal(0.3f, UISoundManager.engineVol);
	}

	[Fact]
	public void LanguageGivesTheKeyWhereItHasNoTranslation()
	{
		// A key with no translation comes back unchanged, and English or an empty language name
		// gives the keys themselves.
		var lang = new Language(string.Empty, "Indonesian", false);
		Assert.Equal("KARIER", lang.getString("CAREER"));
		Assert.Equal("No such text", lang.getString("No such text"));
		lang.setLanguage(string.Empty, "English");
		Assert.Equal("CAREER", lang.getString("CAREER"));
		Assert.Equal("CAREER", new Language(string.Empty, string.Empty, false).getString("CAREER"));
	}

	// Every StaticLabels text of the menu's views has an Indonesian translation.
	[Fact]
	public void EveryStaticLabelIsTranslated()
	{
		Play.StartMenu(("Languages", 1));
		var lang = new Language(string.Empty, "Indonesian", false);
		int labels = 0;
		foreach (Text text in Menu.MenuObjects.GetComponentsInChildren<Text>(true))
		{
			// Only StaticLabels texts count, and GOOGLE PLAY is left as it is.
			if (text.gameObject.tag != "StaticLabels" || text.text == "GOOGLE PLAY") continue;
			labels++;
			// A translation equal to the text itself counts as missing.
			Assert.NotEqual(text.text, lang.getString(text.text));
		}
		// More than ten labels keep the test from passing on an empty set.
		Assert.True(labels > 10);
	}

	// Play now draws engines 1..n-1 and coaches 101..100+n-1: those must ship with the game.
	[Fact]
	public void ItemsAreFoundByIdAndPlayNowDrawsOnlyShippedOnes()
	{
		Play.StartMenu(("Languages", 1));
		AllAssetManager assets = MenuITS.allAssetManager;
		int[] first = { 1, 101, 201, 301, 401 };
		for (int i = 0; i < first.Length; i++)
		{
			Transform info = assets.Infos[i].transform;
			// Ids run from the group's first id by child index until a child lacks
			// AssetBundleClass; child 2 of Infos[1] is id 103.
			for (int k = 0; k < info.childCount && info.GetChild(k).GetComponent<AssetBundleClass>() != null; k++)
				Assert.Same(info.GetChild(k).GetComponent<AssetBundleClass>(), assets.GetAssetFromID(first[i] + k));
		}
		// An id that belongs to no group gives null.
		Assert.Null(assets.GetAssetFromID(99));
		// Ids from 1 up to one below the child count, for example 1 to 3 for four children, and
		// likewise from 101 for coaches, are expected to be not_downloaded.
		for (int id = 1; id < assets.Infos[0].transform.childCount; id++)
			Assert.Equal(DownloadState.not_downloaded, assets.GetAssetFromID(id).downloadState);
		for (int id = 101; id < 100 + assets.Infos[1].transform.childCount; id++)
			Assert.Equal(DownloadState.not_downloaded, assets.GetAssetFromID(id).downloadState);
	}

	// MainMenu's route walk finds a way between any two stations, through the junction.
	[Fact]
	public void EveryStationReachesEveryOtherOnTheCityGraph()
	{
		Play.StartMenu(("Languages", 1));
		MainMenu menu = MenuITS.uiManager.mainmenu;
		menu.routeinfo = MenuITS.allAssetManager.Infos[4].GetComponent<Routeinfo>();
		foreach (RouteClass route in menu.routeinfo.routeClass)
			route.GetComponent<AssetBundleClass>().downloadState = DownloadState.fully_downloaded;
		// With every route marked downloaded above, FromToRoutes offers six origins.
		menu.FromToRoutes();
		Assert.Equal(6, menu.fromRoutes.Count);
		for (int from = 0; from < 6; from++)
		{
			menu.FromToRoutes();
			// For each origin, FromToRoutes resets the lists and the five other cities become
			// destinations; each pair's ends must match the chosen cities, and no junction id may
			// appear.
			menu.RandomCitySelection(from, 1);
			Assert.Equal(5, menu.toRoutes.Count);
			for (int to = 0; to < 5; to++)
			{
				menu.RandomCitySelection(to, 0);
				var stations = Game.gameData.stationid;
				Assert.Equal(menu.fromObject.GetComponent<CityClass>().stationid, stations[0]);
				Assert.Equal(menu.toObject.GetComponent<CityClass>().stationid, stations[stations.Count - 1]);
				Assert.DoesNotContain(-1, stations);
			}
		}
	}
}
