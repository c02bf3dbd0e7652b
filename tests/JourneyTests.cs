/*
 * Drives the journey menus through Play's text commands, then checks the screen dumps from
 * Play.Show and the shared journey state in Game.gameData and PlayerPrefs. Each test begins with
 * Start, which calls Play.NewDevice and StandInPlayer.Reset, writes prefs and starts the game;
 * Has, HasNot and Menu only read. Do waits a tenth of a second after its commands so a screen
 * change has settled before the next check. The route-walk tests build their own CityClass graphs
 * and run MainMenu.RandomCitySelection on them through Walk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The journey menus on a new device, with the route that comes with the game (401, the
// North Line, stations 1 to 4 through the Cikampek junction); its language is chosen.
public class JourneyTests
{
	/// <summary>
	/// Each part must occur somewhere in the text, in any order; HasNot below requires that none
	/// does.
	/// </summary>
	static void Has(string text, params string[] parts) { foreach (string p in parts) Assert.Contains(p, text); }
	static void HasNot(string text, params string[] parts) { foreach (string p in parts) Assert.DoesNotContain(p, text); }
	/// <summary>
	/// Reads the screen the UI manager has open now, so a check after a click sees where the click
	/// led.
	/// </summary>
	static MenuType Menu() { return MenuITS.uiManager.currentMenu; }
	static GameData Data { get { return Game.gameData; } }
	/// <summary>
	/// Colour text that the dumps print in a chosen entry's image; "[image " + Chosen therefore
	/// matches only a highlighted entry.
	/// </summary>
	const string Chosen = "color=(1,0.84,0.35,1)";

	/// <summary>
	/// Prefs are written after the reset and before Play.Start, so the menu reads them during
	/// start-up; Languages set to 1 keeps away the first-run language menu that MenuTests sees
	/// without it.
	/// </summary>
	static void Start(params (string key, int value)[] prefs)
	{
		Play.NewDevice();
		StandInPlayer.Reset();
		PlayerPrefs.SetInt("Languages", 1);
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		Play.Start();
		// The infos load one a frame or more.
		Play.Do("wait 1");
	}

	// Types the commands; a screen's Destroy calls end with the frame after them.
	static void Do(params string[] commands)
	{
		// The one wait follows the last command; the commands before it in a call run back to
		// back.
		foreach (string c in commands) Play.Do(c);
		Play.Do("wait 0.1");
	}

	// Express preset 0 (engine 1, coach 103), then the stations, to the time and weather screen.
	static void ToTime(string from, string to)
	{
		// Each Do waits after its clicks, so the route screen has settled before From and To are
		// clicked.
		Do("click Drive", "click Express", "click BottomBar/Select");
		Do("click From/" + from, "click To/" + to);
	}

	[Fact]
	public void CareerChaptersShowTheirDetailsAndProgressThenSelectOrDownload()
	{
		// One passed level out of chapter 1's four gives the progress 1/4 and a fill of 1 / 4 =
		// 0.25.
		Start(("ChapterLevelSucess00", 1));
		Do("click Career");
		Has(Play.Show("CareerSelectionMenu"), "Chapter 1 [image " + Chosen, "\"KEEPING TIME\"", "\"MOUNTAIN LINE\"",
			"Title \"FIRST JOURNEYS\"", "\"Learn to drive on the north line.\"", "sprite=chapter1", "\"1/4\"", "fill=0.25");
		Has(Play.Show("BottomBar"), "\"CHAPTER SELECTION\"", "label \"Select\"");
		// Chapter 203 is on the server only.
		Do("click Chapter 3");
		Has(Play.Show("CareerSelectionMenu"), "Title \"MOUNTAIN LINE\"", "sprite=chapter3");
		// A chapter that is not on the device shows no progress block, and its bottom button turns
		// to Download.
		HasNot(Play.Show("CareerSelectionMenu"), "Progress");
		Has(Play.Show("BottomBar"), "label \"Download\"");
		Do("click BottomBar/Select");
		// Select on that chapter opens the download details, holding the chapter's asset id.
		Assert.Equal(MenuType.downloadmanagerdetails, Menu());
		Assert.Equal(203, MenuITS.uiManager.AssetInstaller.assets.id);

		// A second Start gives a fresh device, so none of the prefs from the first half remain.
		Start();
		Do("click Career", "click Chapter 2", "click TopBar/Back");
		Assert.Equal(MenuType.mainMenu, Menu());
		Do("click Career");
		// The chapter clicked before Back is still highlighted on return; with no passed level it
		// reads 0/2.
		Has(Play.Show("CareerSelectionMenu"), "Chapter 2 [image " + Chosen, "\"0/2\"");
		Do("click BottomBar/Select");
		Assert.Equal(MenuType.carrierlevelselection, Menu());
		// Select then opens the level list, which holds chapter 2's two levels.
		Assert.Equal(2, MenuITS.uiManager.CareerLevelSelections.levels.Length);
	}

	[Fact]
	public void CareerLevelsIgnoreLockedOnesTickPassedOnesAndBeginTheChosenOne()
	{
		// Unlocks the second level of chapter 1 and marks the first as passed, so levels 3 and 4
		// stay locked.
		Start(("ChapterLevelUnlock01", 1), ("ChapterLevelSucess00", 1));
		Do("click Career", "click BottomBar/Select");
		string levels = Play.Show("CareerLevelSelections/List");
		// The unlocked but unplayed level is a plain button, and a locked one is drawn grey.
		Has(levels, "LEVELS1 [image " + Chosen, "LEVELS2 [image] [button]", "LEVELS4 [image color=(0.5,0.5,0.5,1)]");
		// Cuts the dump at each "[toggle " and keeps the word before the next ']': only the passed
		// first level has its tick on.
		Assert.Equal(new[] { "on", "off", "off", "off" }, levels.Split("[toggle ").Skip(1).Select(s => s.Substring(0, s.IndexOf(']'))));
		// A click on a locked level changes nothing, so the details keep showing the journey from
		// before.
		Do("click LEVELS4");
		Has(Play.Show("Details"), "From \"Jakarta\"", "To \"Bekasi\"");
		Do("click LEVELS2");
		Has(Play.Show("Details"), "From \"Bekasi\"", "To \"Semarang\"", "Time \"NIGHT\"", "Cars \"5\"",
			"sprite=engine2", "sprite=coach3", "sprite=Rain");
		// Choosing LEVELS2 stores its zero-based index, 1, in the prefs.
		Assert.Equal(1, PlayerPrefs.GetInt("gamedata_Career_Levels0"));
		Do("click TopBar/Back");
		Assert.Equal(MenuType.CarrierSelectionMenu, Menu());
		// The first Select opens the level list again and the second begins the chosen level; its
		// three stations make two legs, hence number_of_stations 2.
		Do("click BottomBar/Select", "click BottomBar/Select");
		Assert.Equal(GameMode.career_mode, Game.gamemode);
		Assert.Equal(new List<int> { 2, 3, 4 }, Data.stationid);
		Assert.Equal(2, Data.number_of_stations);
		Assert.Equal("TrackSet0", Application.loadedLevelName);
	}

	// Level 3 lacks engine 4, level 4 also coach 104.
	[Theory]
	[InlineData("LEVELS3", MenuType.downloadmanagerdetails)]
	[InlineData("LEVELS4", MenuType.downloadList)]
	public void ACareerLevelWithMissingItemsOffersTheirDownload(string level, MenuType screen)
	{
		// Unlock flags for the third and fourth levels, so both can be chosen.
		Start(("ChapterLevelUnlock02", 1), ("ChapterLevelUnlock03", 1));
		Do("click Career", "click BottomBar/Select", "click " + level);
		Has(Play.Show("BottomBar"), "label \"Download\"");
		Do("click BottomBar/Select");
		Assert.Equal(screen, Menu());
		// Two missing items lead to a list of both downloads, while a single missing item leads
		// straight to its details, here engine 4.
		if (screen == MenuType.downloadList)
			Assert.Equal(2, MenuITS.uiManager.downloadlist.assetsList.Count);
		else
			Assert.Equal(4, MenuITS.uiManager.AssetInstaller.assets.id);
	}

	[Fact]
	public void DriveChoiceOpensExpressOrTheOwnTrain()
	{
		Start();
		Do("click Drive");
		Has(Play.Show("DriveSelection"), "\"EXPRESS\"", "\"OWN TRAIN\"");
		Do("click Express");
		Assert.Equal(MenuType.express, Menu());
		Do("click TopBar/Back", "click OwnTrain");
		Assert.Equal(MenuType.EngineSelectionMenu, Menu());
		Do("click TopBar/Back", "click Drive", "click TopBar/Back");
		Assert.Equal(MenuType.mainMenu, Menu());
	}

	[Fact]
	public void ExpressPresetsKeepTheirTrainAndACarCountWithinTheTier()
	{
		Start();
		Do("click Drive", "click Express");
		string express = Play.Show("ExpressModeMenu");
		// The first ordinary preset is highlighted, and its engine, coach and car count fill the
		// details.
		Has(express, "Ordinary1 [image " + Chosen, "\"Progo\"", "\"Kutojaya\"", "SubMenu2", "\"Argo Bromo\"", "\"Sembrani\"",
			"SubMenu3", "\"Freight Express\"", "Engine [image sprite=engine1]", "Coach [image sprite=coach3]", "Count \"5\"");
		// The dump must hold no first row and no blank label.
		HasNot(express, "SubMenu1", "Text \"\"");
		// Argo Bromo asks for 8 cars: graphics 0 allows 5, and the count stays within 4 to 5.
		Do("click SubMenu2/SampleButtonsCategories0", "click Cars/Up");
		// Up stops at the limit of 5 and is dimmed to alpha 0.39; two Downs from 5 reach the lower
		// bound 4, where Down dims instead.
		Has(Play.Show("ExpressModeMenu/Cars"), "Count \"5\"", "Up [image color=(1,1,1,0.39)]");
		Do("click Cars/Down", "click Cars/Down");
		Has(Play.Show("ExpressModeMenu/Cars"), "Count \"4\"", "Down [image color=(1,1,1,0.39)]");
		Do("click BottomBar/Select");
		Assert.Equal(MenuType.RouteSelectionMenu, Menu());
		// Select keeps the preset's engine and coach together with the count the player left, 4.
		Assert.Equal((3, 101, 4), (Data.engine_id, Data.coach_id, Data.number_of_cars));
		// Freight Express: engine 4 and coach 104 are on the server only.
		Do("click TopBar/Back", "click SubMenu3/SampleButtonsCategories0");
		Has(Play.Show("BottomBar"), "label \"Download\"");
		Do("click BottomBar/Select");
		Assert.Equal(MenuType.downloadList, Menu());
		// Both server-only items are listed, engine first.
		Assert.Equal(new[] { 4, 104 }, MenuITS.uiManager.downloadlist.assetsList.Select(a => a.id));
	}

	// A row holds the generated buttons of its own presets only.
	[Fact]
	public void ExpressRowsHoldOnlyTheirGeneratedPresets()
	{
		Start();
		// Infos[5] carries the express presets; they are replaced before the menu opens, so the
		// rows are built from the new list.
		ExpressInfo info = MenuITS.allAssetManager.Infos[5].GetComponent<ExpressInfo>();
		ExpressClass[] presets = info.expressClass;
		// Progo (ordinary), then Argo Bromo and Sembrani: Progo's slot in the first row stays empty.
		info.expressClass = new[] { presets[0], presets[2], presets[3] };
		Do("click Drive", "click Express");
		string row = Play.Show("ExpressModeMenu/List/SubMenu1");
		// Argo Bromo's button is named after its place in the new list, 1, and no button 0 is made
		// in this row.
		Has(row, "SampleButtonsCategories1", "\"Argo Bromo\"");
		HasNot(row, "SampleButtonsCategories0");
	}

	[Fact]
	public void EngineChoiceShowsStatsAndPreviewAndKeepsTheEngine()
	{
		Start();
		Do("click Drive", "click OwnTrain");
		Has(Play.Show("EngineSelectionMenu"), "engineButton1 [image " + Chosen, "image [image sprite=engine4]", "Name \"CC 201\"", "Power \"1950 hp\"");
		// A model of the chosen engine sits under the camera's trainPosition.
		Has(Play.Show("QRCamera(Clone)/trainPosition"), "MenuEngine(Clone)");
		Do("click engineButton4");
		Has(Play.Show("EngineSelectionMenu"), "Name \"CC 204\"", "Speed \"100 km/h\"", "Preview");
		// An engine not on the device gets a Preview instead of a model, and the bottom bar offers
		// Download.
		HasNot(Play.Show("QRCamera(Clone)"), "MenuEngine");
		Has(Play.Show("BottomBar"), "label \"Download\"");
		Do("click engineButton2", "click BottomBar/Select");
		Assert.Equal(MenuType.CompartmentSelectionMenu, Menu());
		Assert.Equal(2, Data.engine_id);
		// Choosing engine 2 also sets the player train's top speed, 120.
		Assert.Equal(120, PlayerTrainManager.maxspeed);
		Do("click TopBar/Back");
		Assert.Equal(MenuType.EngineSelectionMenu, Menu());
		// Back returns to the engine screen with engine 2 still highlighted.
		Has(Play.Show("EngineSelectionMenu"), "engineButton2 [image " + Chosen);
	}

	[Fact]
	public void CoachChoiceKeepsTheCoachAndACarCountWithinTheGraphicsLimit()
	{
		// graphics 1 raises the car limit to 6; the count starts at the minimum of 3, with Down
		// dimmed.
		Start(("graphics", 1));
		Do("click Drive", "click OwnTrain", "click BottomBar/Select");
		Has(Play.Show("CoachSelectionMenu"), "coachButton1 [image " + Chosen, "Name \"EXECUTIVE CLASS\"", "Count \"3\"", "Down [image color=(1,1,1,0.39)]");
		Has(Play.Show("QRCamera(Clone)/trainPosition"), "MenuCoach(Clone)");
		// Four Ups from 3 would give 7; the count stops at 6 and Up dims.
		Do("click Cars/Up", "click Cars/Up", "click Cars/Up", "click Cars/Up");
		Has(Play.Show("CoachSelectionMenu/Cars"), "Count \"6\"", "Up [image color=(1,1,1,0.39)]");
		Do("click coachButton4");
		Has(Play.Show("BottomBar"), "label \"Download\"");
		Do("click coachButton2", "click BottomBar/Select");
		Assert.Equal(MenuType.RouteSelectionMenu, Menu());
		// The coach, the car count and the gamedata_noc pref all hold the last choices.
		Assert.Equal((102, 6, 6), (Data.coach_id, Data.number_of_cars, PlayerPrefs.GetInt("gamedata_noc")));
		Do("click TopBar/Back");
		Assert.Equal(MenuType.CompartmentSelectionMenu, Menu());
	}

	[Fact]
	public void RouteChoiceOffersTheStoredRoutesStationsAndSetsTheJourney()
	{
		Start();
		Do("click Drive", "click Express", "click BottomBar/Select");
		// From lists the stored route's four stations, and To stays empty until an origin is
		// chosen.
		Assert.Equal(new[] { "Jakarta", "Bekasi", "Cirebon", "Semarang" }, Buttons("From"));
		Assert.Empty(Buttons("To"));
		Do("click From/Bekasi");
		// The chosen origin is left out of the destinations.
		Assert.Equal(new[] { "Jakarta", "Cirebon", "Semarang" }, Buttons("To"));
		Do("click To/Cirebon");
		Assert.Equal(MenuType.timeSelectionMenu, Menu());
		// Bekasi and Cirebon are stations 2 and 3; with no stop between them there is one leg.
		Assert.Equal(("Bekasi", "Cirebon", 2, 3, 0), (Data.StartingStation.name, Data.EndingStation.name, Data.starting_station, Data.ending_station, Data.tier));
		Assert.Equal(new List<int> { 2, 3 }, Data.stationid);
		Assert.Equal(1, Data.number_of_stations);
		// Back from the time screen and again goes to the screen before the route choice.
		Do("click TopBar/Back", "click TopBar/Back");
		Assert.Equal(MenuType.express, Menu());
	}

	/// <summary>
	/// Names of the buttons under the given child of the route screen, in child order; the screen
	/// is found by its MenuType index in MenuList.
	/// </summary>
	static string[] Buttons(string list)
	{
		Transform t = MenuITS.uiManager.MenuList[(int)MenuType.RouteSelectionMenu].transform.FindChild(list);
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
	}

	[Fact]
	public void TimeAndWeatherAreKeptAndBeginOpensTheLoadingScreen()
	{
		Start();
		ToTime("Jakarta", "Bekasi");
		Do("click Night", "click Rain");
		// Both picks are stored in the prefs at once, before Begin is pressed.
		Assert.Equal((4, 3), (PlayerPrefs.GetInt("gamedata_time"), PlayerPrefs.GetInt("gamedata_weather")));
		Do("click TopBar/Back");
		Assert.Equal(MenuType.RouteSelectionMenu, Menu());
		Do("click From/Jakarta", "click To/Bekasi");
		// On returning to the time screen, the stored weather and time are still shown as chosen:
		// the Rain image and the text of time button 4 take the selection colour.
		Has(Play.Show("QuickModeMenu/Weather"), "Rain [image sprite=Rain " + Chosen);
		Assert.Equal(MenuITS.uiManager.selectionColor, MenuITS.uiManager.MenuList[3].GetComponent<QuickModeMenu>().time_btns[4].transform.FindChild("text").GetComponent<Text>().color);
		Has(Play.Show("BottomBar"), "label \"Begin\"");
		Do("click BottomBar/Select");
		// Begin copies the stored picks into the journey data and loads the track scene.
		Assert.Equal((4, 3), (Data.time, Data.weather));
		Assert.Equal("TrackSet0", Application.loadedLevelName);
	}

	[Fact]
	public void PlayNowDrawsAJourneyWithoutSunsetFogOrSnow()
	{
		Start();
		// Play now draws at random, so 40 draws test the bounds each time: the first three engines
		// and coaches, 3 or 4 cars, distinct ends, one leg fewer than stations, and four AI
		// stations.
		for (int i = 0; i < 40; i++)
		{
			MenuITS.uiManager.mainmenu.InstantMode();
			Assert.InRange(Data.engine_id, 1, 3);
			Assert.InRange(Data.coach_id, 101, 103);
			Assert.InRange(Data.number_of_cars, 3, 4);
			Assert.NotEqual((int)QuickModeMenu.TimeSelection.Sunset, Data.time);
			Assert.DoesNotContain(Data.weather, new[] { (int)QuickModeMenu.WeatherSelection.Fog, (int)QuickModeMenu.WeatherSelection.Snow });
			Assert.NotEqual(Data.starting_station, Data.ending_station);
			Assert.Equal(Data.stationid.Count - 1, Data.number_of_stations);
			Assert.Equal(4, Game.AI_Stations.Count);
		}
		// The PlayNow button itself sets the mode and loads the track scene.
		Do("click PlayNow");
		Assert.Equal(GameMode.playnow, Game.gamemode);
		Assert.Equal("TrackSet0", Application.loadedLevelName);
	}

	[Fact]
	public void TheLoadingScreenShowsTheJourneyThenTheTrackSceneLoads()
	{
		// Time and weather come from stored prefs here, with no clicks on the time screen.
		Start(("gamedata_time", 4), ("gamedata_weather", 3));
		ToTime("Jakarta", "Bekasi");
		// Play.Do skips Do's wait, so the loading screen is still up when it is read.
		Play.Do("click BottomBar/Select");
		Has(Play.Show("LoadingScreen(Clone)"), "From \"Jakarta\"", "To \"Bekasi\"", "Engine [image sprite=engine1]",
			"Coach [image sprite=coach3]", "Stops \"1\"", "Weather [image sprite=Rain]", "Time \"21:00\"");
		// A tenth of a second later the loading screen has given way to TrackSet0, with its Canvas
		// and LoadRouteAssets objects.
		Play.Do("wait 0.1");
		Assert.Equal("TrackSet0", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Canvas"));
		Assert.NotNull(GameObject.Find("LoadRouteAssets"));
	}

	// Cikampek is a junction on the way: it never becomes a stop, in either direction.
	[Theory]
	[InlineData("Jakarta", "Semarang", new[] { 1, 2, 3, 4 })]
	[InlineData("Semarang", "Jakarta", new[] { 4, 3, 2, 1 })]
	public void TheRouteWalkPassesTheJunction(string from, string to, int[] stations)
	{
		Start();
		ToTime(from, to);
		// One middle stop may be skipped at random.
		Assert.Equal(stations.Where(Data.stationid.Contains), Data.stationid);
		// The ends are fixed and at most one middle stop is dropped, hence 3 or 4 entries.
		Assert.Equal((stations[0], stations[3]), (Data.stationid[0], Data.stationid.Last()));
		Assert.InRange(Data.stationid.Count, 3, 4);
	}

	// Cities of a graph the walk is tried on; Link makes b the next of a.
	static CityClass City(int station, params int[] routes)
	{
		// Each city is a fresh GameObject; route_id gets one entry per given route.
		CityClass city = new GameObject("City" + station).AddComponent<CityClass>();
		city.stationid = station;
		city.route_id = routes.ToList();
		return city;
	}

	/// <summary>
	/// Links are kept in both directions, so the walk can go forward or back.
	/// </summary>
	static void Link(CityClass a, CityClass b) { a.next_cities.Add(b); b.previous_cities.Add(a); }

	// A junction lists every neighbour in next (route_id follows it) and in previous.
	static CityClass Junction(CityClass[] next, int[] routes, CityClass[] previous)
	{
		// Junctions carry station -1; Walk asserts that this id never reaches the journey's
		// stations.
		CityClass junction = City(-1, routes);
		junction.next_cities = next.ToList();
		junction.previous_cities = previous.ToList();
		return junction;
	}

	// The stations of the journey that the walk draws from one city to another.
	static int[] Walk(CityClass from, CityClass to)
	{
		// Points the menu at the route info and makes the start city the only origin, so index 0
		// selects it.
		MainMenu menu = MenuITS.uiManager.mainmenu;
		menu.routeinfo = MenuITS.allAssetManager.Infos[4].GetComponent<Routeinfo>();
		menu.fromRoutes = new List<GameObject> { from.gameObject };
		// The second argument is 1 for the origin and 0 for the destination, whose index is looked
		// up in the toRoutes list that the first call fills.
		menu.RandomCitySelection(0, 1);
		menu.RandomCitySelection(menu.toRoutes.IndexOf(to.gameObject), 0);
		Assert.DoesNotContain(-1, Data.stationid);
		// Only the ends are returned, since the stops between them may vary.
		return new[] { Data.stationid[0], Data.stationid.Last() };
	}

	// Graphs the shipped route does not have: the walk ends on loops and follows every link.
	[Fact]
	public void TheRouteWalkEndsOnLoopsAndFollowsEveryLink()
	{
		Start();
		// A circular line 1, 2, 3, and station 4 before 1 as its second previous link.
		CityClass one = City(1, 0), two = City(2, 0), three = City(3, 0), four = City(4, 0);
		Link(one, two); Link(two, three); Link(three, one); Link(four, one);
		// From 1 the walk must reach 4, which is linked only as a previous city of 1, without
		// circling the loop forever.
		Assert.Equal(new[] { 1, 4 }, Walk(one, four));
		// Two junctions side by side between stations 5 and 6.
		CityClass five = City(5, 0), six = City(6, 0);
		CityClass first = Junction(new[] { five }, new[] { 0, 0 }, new[] { five });
		CityClass second = Junction(new[] { first, six }, new[] { 0, 0 }, new[] { first, six });
		// The two junctions list each other in both lists, and the stations list them as previous
		// cities, which closes the graph.
		first.next_cities.Add(second); first.previous_cities.Add(second);
		five.previous_cities.Add(first); six.previous_cities.Add(second);
		Assert.Equal(new[] { 5, 6 }, Walk(five, six));
		// A junction of three routes whose previous list runs in another order: from 7 (route 2)
		// back into it, route 1 runs on forward to 10.
		CityClass seven = City(7, 2), eight = City(8, 0), nine = City(9, 1), ten = City(10, 1);
		CityClass junction = Junction(new[] { seven, eight, nine }, new[] { 2, 0, 1 }, new[] { eight, nine, seven });
		seven.previous_cities.Add(junction); eight.previous_cities.Add(junction); nine.previous_cities.Add(junction);
		Link(nine, ten);
		Assert.Equal(new[] { 7, 10 }, Walk(seven, ten));
	}

	// A route no longer on the device (a server route deleted in the store) is no longer offered.
	[Fact]
	public void ADeletedRoutesStationsAreNoLongerOffered()
	{
		Start();
		Do("click Drive", "click Express", "click BottomBar/Select");
		Assert.Equal(4, Buttons("From").Length);
		Do("click TopBar/Back");
		// With route 401 set to local, the route screen offers no origin when it is opened again.
		MenuITS.allAssetManager.GetAssetFromID(401).downloadState = DownloadState.local;
		Do("click BottomBar/Select");
		Assert.Empty(Buttons("From"));
	}
}
