using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game's server stand-in runs in this process for every test (started before any test code
// runs, so the game's requests, which honour http_proxy, all reach it). Bundles are sent at once
// unless a test slows them.
static class ServerStandIn
{
	public static Server Server;
	public static int Port;
	public static string Counts;

	[ModuleInitializer]
	internal static void Start()
	{
		Counts = Path.Combine(Path.GetTempPath(), "trainsim-tests", "Downloads-" + Guid.NewGuid().ToString("N") + ".txt");
		Server = new Server(Server.FindRoot(), Counts, 0);
		Server.Start(0);
		Port = Server.Port;
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
		// The game's requests finish on pool threads while the test's thread runs the frames.
		System.Threading.ThreadPool.SetMinThreads(16, 16);
	}
}

// The store and downloads: store list, install, update, delete, download list, items
// loaded from this device, the start-up update check, coming soon and credits.
public class StoreTests
{
	static Server Server { get { return ServerStandIn.Server; } }
	static void Has(string text, params string[] parts) { foreach (string p in parts) Assert.Contains(p, text); }
	static void HasNot(string text, params string[] parts) { foreach (string p in parts) Assert.DoesNotContain(p, text); }
	static string Stored(int id) { return Path.Combine(Play.DataPath, "bundles", id + ".prefab"); }
	static long Count(int id) { return Server.ReadCounts()[id.ToString()]; }
	static AssetBundleClass Item(int id) { return MenuITS.allAssetManager.GetAssetFromID(id); }

	// A device with its language chosen and these bundles of an earlier release stored; the menu
	// started and the start-up check done.
	static void Start(params int[] stored)
	{
		Play.NewDevice();
		Directory.CreateDirectory(Path.Combine(Play.DataPath, "bundles"));
		foreach (int id in stored)
			File.Copy(Path.Combine(Server.FindRoot(), "Bundles", id + ".prefab"), Stored(id));
		StandInPlayer.Reset();
		PlayerPrefs.SetInt("Languages", 1);
		Server.Seconds = 0;
		AssetInstaller.downloadstate = AssetDownloadState.Not_downloading;
		Play.Start();
		Play.Do("wait 2");
	}

	// The commands with the server stopped, and the requests they started given time to fail.
	static void Offline(params string[] commands)
	{
		Server.Stop();
		try
		{
			Do(commands);
			Play.Do("wait 0.3");
		}
		finally { Server.Start(ServerStandIn.Port); }
	}

	// A new device with its language chosen, started with each bundle sent over a second.
	static void FirstStartWithSlowBundles()
	{
		Play.NewDevice();
		StandInPlayer.Reset();
		PlayerPrefs.SetInt("Languages", 1);
		Server.Seconds = 1;
		Play.Start(frames: 1);
	}

	// The commands, then the frame that ends their Destroy calls; the output of the last.
	static string Do(params string[] commands)
	{
		string output = "";
		foreach (string c in commands) output = Play.Do(c);
		Play.Do("wait 0.1");
		return output;
	}

	[Fact]
	public void StoreListsEachTypesItemsWithStatusAndOpensAnItem()
	{
		Start();
		Do("click Menu/Store");
		Has(Play.Show("Items/CC 201"), "Model_Name \"CC 201\"", "Model_Category \"ENGINE\"", "Status \"INSTALLED\"", "sprite=engine1");
		Has(Play.Show("Items/CC 204"), "Status \"FREE\"");
		Do("click Sounds");
		string sounds = Play.Show("Items");
		Has(sounds, "Model_Name \"Horn Pack\"", "Model_Category \"SOUND\"", "Status \"LOCKED\"", "Station Announcements");
		HasNot(sounds, "CC 201");
		Do("click Horn Pack");
		Has(Play.Show("AssetDetails"), "Downloads \"--\"", "Installed");
		HasNot(Play.Show("AssetDetails"), "Install [button]");
		Do("click TopBar/Back", "click Engines", "click CC 204");
		Play.Do("wait 0.3");
		Has(Play.Show("AssetDetails"), "Name \"CC 204\"", "Picture [image sprite=engine4]", "Size \"5.6 MB\"",
			"Description \"A heavy hauler for the freight trains.\"", "Downloads \"1K\"", "Install [button]");
		Do("click TopBar/Back", "click TopBar/Back");
		Assert.Equal(MenuType.mainMenu, MenuITS.uiManager.currentMenu);
	}

	[Fact]
	public void InstallShowsProgressThenInstalledAndCountsTheDownload()
	{
		Start();
		long before = Count(4);
		Do("click Menu/Store", "click CC 204");
		Server.Seconds = 1;
		Play.Do("click AssetDetails/Install");
		Play.Do("wait 0.4");
		Has(Play.Show("AssetDetails/Progress"), "MB \"", " MB /5.6 MB\"", "%\"");
		float fill = MenuITS.uiManager.AssetInstaller.ProgressBar.fillAmount;
		Assert.InRange(fill, 0.05f, 0.95f);
		Play.Do("wait 1.5");
		string details = Play.Show("AssetDetails");
		Has(details, "Installed \"INSTALLED\"", "Delete [button]");
		HasNot(details, "Install [button]", "Progress");
		Assert.True(File.Exists(Stored(4)));
		Assert.Equal(DownloadState.fully_downloaded, Item(4).downloadState);
		Assert.Equal(before + 1, Count(4));
		Do("click TopBar/Back");
		Has(Play.Show("Items/CC 204"), "Status \"INSTALLED\"");
	}

	[Fact]
	public void AnItemFlaggedForUpdateIsInstalledAnewAndTheFlagCleared()
	{
		Start(4);
		long before = Count(4);
		Do("click Menu/Store");
		Has(Play.Show("Items/CC 204"), "Status \"UPDATE\"");
		Do("click CC 204");
		Has(Play.Show("AssetDetails"), "Update [button]", "Delete [button]");
		Do("click AssetDetails/Update");
		Play.Do("wait 0.5");
		Has(Play.Show("AssetDetails"), "Installed \"INSTALLED\"", "Delete [button]");
		HasNot(Play.Show("AssetDetails"), "Update [button]");
		Assert.Equal(0, PlayerPrefs.GetInt("AssetState4"));
		Assert.True(File.Exists(Stored(4)));
		Assert.Equal(before + 1, Count(4));
	}

	[Fact]
	public void DeleteRemovesTheStoredCopyButAShippedItemStaysInstalled()
	{
		Start(203);
		Do("click Menu/Store", "click Chapters", "click Chapter3", "click AssetDetails/Delete");
		Has(Play.Show("AssetDetails"), "Install [button]");
		HasNot(Play.Show("AssetDetails"), "Installed", "Delete");
		Assert.False(File.Exists(Stored(203)));
		Assert.Equal(DownloadState.local, Item(203).downloadState);
		Do("click TopBar/Back");
		Has(Play.Show("Items/Chapter3"), "Status \"FREE\"");
		// The route that comes with the game.
		Do("click Routes");
		Has(Play.Show("Items/North Line"), "Status \"INSTALLED\"");
		Do("click North Line", "click AssetDetails/Delete");
		Has(Play.Show("AssetDetails"), "Installed", "Delete [button]");
		HasNot(Play.Show("AssetDetails"), "Install [button]");
		Do("click TopBar/Back");
		Has(Play.Show("Items/North Line"), "Status \"INSTALLED\"");
	}

	[Fact]
	public void DownloadListFetchesACareerLevelsItemsInTurnAndHoldsBackMeanwhile()
	{
		Start();
		PlayerPrefs.SetInt("ChapterLevelUnlock03", 1);
		// Left once before downloading, then opened again.
		Do("click Career", "click BottomBar/Select", "click LEVELS4", "click BottomBar/Select", "click TopBar/Back", "click LEVELS4", "click BottomBar/Select");
		long before = Count(4);
		Has(Play.Show("DownloadList"), "DownloadList 1", "\"CC 204\"", "DownloadList 2", "\"FREIGHT WAGONS\"", "Model_Status0 \"FREE\"", "Download [button]");
		Server.Seconds = 0.5;
		Play.Do("click DownloadList/Download");
		Play.Do("wait 0.2");
		Has(Play.Show("DownloadList 1"), "Progress Bar", "ProgressPercentage");
		Do("click TopBar/Back");
		Assert.Equal(MenuType.downloadList, MenuITS.uiManager.currentMenu);
		Play.Do("wait 1.5");
		string list = Play.Show("DownloadList");
		Assert.Equal(3, list.Split("\"INSTALLED\"").Length);
		HasNot(list, "Progress Bar", "Download [button]");
		Assert.True(File.Exists(Stored(4)) && File.Exists(Stored(104)));
		Assert.Equal(before + 1, Count(4));
		Do("click TopBar/Back");
		Assert.Equal(MenuType.carrierlevelselection, MenuITS.uiManager.currentMenu);
	}

	[Fact]
	public void StoredEnginesAndChaptersLoadFromThisDeviceInTheirMenus()
	{
		Start(4, 203);
		// Started again; the start-up check is still fetching while the engines load.
		Server.Seconds = 2;
		Play.Start();
		Play.Do("wait 0.7");
		Do("click Drive", "click OwnTrain", "click engineButton4");
		Has(Play.Show("BottomBar"), "label \"Select\"");
		Assert.NotNull(MenuITS.uiManager.MenuList[(int)MenuType.EngineSelectionMenu].GetComponent<EngineSelectionMenu>().engines[3]);
		Play.Do("wait 3");
		Assert.False(GameObject.Find("MenuInstantiator").GetComponent<MenuInstantiator>().coroutine_run);
		Do("click TopBar/Back", "click TopBar/Back", "click Career", "click Chapter 3");
		Has(Play.Show("BottomBar"), "label \"Select\"");
		Do("click BottomBar/Select");
		Assert.Equal(2, MenuITS.uiManager.CareerLevelSelections.levels.Length);
	}

	[Fact]
	public void StartUpCheckCountsNewerStoredItemsAndShowsTheSavedCountOffline()
	{
		Start(4, 104);
		Has(Play.Show("Menu/Store"), "Number \"2\"");
		Assert.Equal(1, PlayerPrefs.GetInt("AssetState4"));
		Assert.True(File.Exists(Stored(4)));
		// Coach 104's stored version is older than the server supports.
		Assert.False(File.Exists(Stored(104)));
		Assert.True(File.Exists(Stored(500)) && File.Exists(Stored(501)) && File.Exists(Stored(502)));
		Server.Stop();
		try
		{
			Play.Start();
			Play.Do("wait 1");
			Has(Play.Show("Menu/Store"), "Number \"2\"");
			Assert.Equal(2, Item(4).version);
		}
		finally { Server.Start(ServerStandIn.Port); }
	}

	// A first start left during its check, after the game info came and before its infos did: the
	// next start fetches the missing infos.
	[Fact]
	public void AStartLeftDuringTheCheckIsFinishedByTheNext()
	{
		FirstStartWithSlowBundles();
		for (int i = 0; i < 100 && !File.Exists(Stored(500)); i++) Play.Do("wait 0.1");
		Assert.True(File.Exists(Stored(500)));
		Assert.False(File.Exists(Stored(501)));
		Server.Seconds = 0;
		Play.Start();
		Play.Do("wait 1");
		Assert.True(MenuITS.allAssetManager != null);
		Assert.Equal(2, Item(4).version);
		Do("click Menu/Store");
		Has(Play.Show("Items/CC 204"), "Status \"FREE\"");
	}

	[Fact]
	public void ComingSoonAndCreditsShowTheServersDetails()
	{
		Start();
		Do("click Settings", "click Tabs/ComingSoon");
		Play.Do("wait 0.3");
		string soon = Play.Show("ComingSoonOptions");
		Has(soon, "Version \"2.1\"", "Release \"March 2027\"", "New route: Cikampek to Bandung");
		HasNot(soon, "Scrollbar");
		Do("click Tabs/Support", "click SupportOptions/Credits");
		Play.Do("wait 0.3");
		Has(Play.Show("CreditsMenu"), "Game design", "Scrollbar");
		Offline("click Tabs/ComingSoon", "click ComingSoonOptions/Refresh");
		HasNot(Play.Show("ComingSoonOptions"), "Container");
		Do("click ComingSoonOptions/Refresh");
		Play.Do("wait 0.3");
		Has(Play.Show("ComingSoonOptions"), "Version \"2.1\"");
	}

	// Each item's count is shown in its own unit, whatever the item seen before it had.
	[Fact]
	public void EachDownloadCountShowsInItsOwnUnit()
	{
		Start();
		File.WriteAllText(ServerStandIn.Counts, "4 2500000\n104 3000\n");
		try
		{
			Do("click Menu/Store", "click CC 204");
			Play.Do("wait 0.3");
			Has(Play.Show("AssetDetails"), "Downloads \"2M\"");
			Do("click TopBar/Back", "click Coaches", "click Freight");
			Play.Do("wait 0.3");
			Has(Play.Show("AssetDetails"), "Downloads \"3K\"");
		}
		finally { File.Delete(ServerStandIn.Counts); }
	}

	// A first start left after the game info came, then a start offline: the infos that did not
	// come are the shipped ones, and the menu works.
	[Fact]
	public void AStartLeftDuringTheCheckIsFinishedOfflineWithTheShippedInfos()
	{
		FirstStartWithSlowBundles();
		for (int i = 0; i < 100 && !File.Exists(Stored(500)); i++) Play.Do("wait 0.1");
		Assert.False(File.Exists(Stored(501)));
		Server.Seconds = 0;
		Server.Stop();
		try
		{
			Play.Start();
			Play.Do("wait 1");
			Do("click Menu/Store");
			Has(Play.Show("Items/CC 204"), "Status \"FREE\"");
		}
		finally { Server.Start(ServerStandIn.Port); }
	}

	// Download state rules.

	// Back is refused while an install runs, so its result lands on its own item's screen.
	[Fact]
	public void BackIsRefusedWhileAnInstallRuns()
	{
		Start();
		Server.Seconds = 1;
		Do("click Menu/Store", "click CC 204", "click AssetDetails/Install", "click TopBar/Back");
		Assert.Equal(MenuType.downloadmanagerdetails, MenuITS.uiManager.currentMenu);
		Has(Play.Show("AssetDetails"), "Name \"CC 204\"", "Progress");
		Play.Do("wait 1.5");
		Do("click TopBar/Back", "click Coaches", "click Freight");
		Has(Play.Show("AssetDetails"), "Name \"FREIGHT WAGONS\"", "Install [button]");
		HasNot(Play.Show("AssetDetails"), "Installed");
		Assert.True(File.Exists(Stored(4)));
		Assert.Equal(DownloadState.local, Item(104).downloadState);
	}

	// DOWNLOAD ALL after a failed download starts the remaining downloads again.
	[Fact]
	public void AFailedDownloadListCanBeStartedAgain()
	{
		Start();
		PlayerPrefs.SetInt("ChapterLevelUnlock03", 1);
		Do("click Career", "click BottomBar/Select", "click LEVELS4", "click BottomBar/Select");
		Offline("click DownloadList/Download");
		Has(Play.Show("DownloadList 1"), "Model_Status0 \"FREE\"");
		Do("click DownloadList/Download");
		Play.Do("wait 0.5");
		Assert.Equal(3, Play.Show("DownloadList").Split("\"INSTALLED\"").Length);
	}

	// The start-up check's bar shows the download's progress while it runs, and hides after.
	[Fact]
	public void TheStartUpCheckShowsItsProgress()
	{
		FirstStartWithSlowBundles();
		for (int i = 0; i < 100 && GameObject.Find("Menu/LoadingBar") == null; i++) Play.Do("wait 0.1");
		Play.Do("wait 0.5");
		Assert.InRange(GameObject.Find("Menu/LoadingBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.05f, 0.95f);
		Play.Do("wait 3");
		Assert.Null(GameObject.Find("Menu/LoadingBar"));
	}

	[Fact]
	public void AFailedDownloadPutsInstallBack()
	{
		Start();
		Do("click Menu/Store", "click CC 204");
		Offline("click AssetDetails/Install");
		Has(Play.Show("AssetDetails"), "Install [button]");
		HasNot(Play.Show("AssetDetails"), "Installed", "Progress");
		Assert.False(File.Exists(Stored(4)));
		Assert.Equal(DownloadState.local, Item(4).downloadState);
		Assert.Equal(AssetDownloadState.Not_downloading, AssetInstaller.downloadstate);
		Do("click AssetDetails/Install");
		Play.Do("wait 0.3");
		Has(Play.Show("AssetDetails"), "Installed");
	}
}
