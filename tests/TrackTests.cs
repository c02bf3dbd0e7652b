using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The track scene on route 401 (stations 1 and 2), which comes with the game.
public class TrackTests
{
	static string Root
	{
		get
		{
			var d = new DirectoryInfo(AppContext.BaseDirectory);
			while (!Directory.Exists(Path.Combine(d.FullName, "Bundles"))) d = d.Parent;
			return d.FullName;
		}
	}

	// A bundle from the server stored on this device.
	static void Store(int id)
	{
		string dir = Path.Combine(Play.DataPath, "bundles");
		Directory.CreateDirectory(dir);
		File.Copy(Path.Combine(Root, "Bundles", id + ".prefab"), Path.Combine(dir, id + ".prefab"), true);
	}

	// A new device, with the menu started and its language chosen.
	static void Menu(params (string key, int value)[] prefs)
	{
		Play.NewDevice();
		StandInPlayer.Reset();
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		Play.Start();
		Play.Do("wait 1");
		Play.Do("click Select");
	}

	// A journey from station 1 to 2, as the loading screen leaves it, driven from its first second.
	static void Journey(int time = 1, int weather = 0, int cars = 10, int engine = 1, int coach = 101)
	{
		GameData d = Game.gameData;
		d.tier = 0; d.engine_id = engine; d.coach_id = coach; d.number_of_cars = cars; d.time = time; d.weather = weather;
		d.stationid = new List<int> { 1, 2 };
		Application.LoadLevel("TrackSet0");
		Play.Do("wait 1");
	}

	static void Drive(int time = 1, int weather = 0, int cars = 10, params (string key, int value)[] prefs)
	{
		Menu(prefs);
		Journey(time, weather, cars);
	}

	static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

	// The train's points from the engine's to the last coach's.
	static List<TrackItem> Points()
	{
		var list = new List<TrackItem>();
		for (TrackItem t = Game.playerTrainManager.trainController; t != null;
			t = t is TrainController e ? e.connected_items[1] : ((CompartmentController)t).connected_items[1])
			list.Add(t);
		return list;
	}

	static float[] Distances() { return Points().Select(t => t.GetComponent<SplineWalkerDistance>().Distance).ToArray(); }

	static string[] Models()
	{
		return GameObject.Find("Train").GetComponentsInChildren<PhysicalPosition>().Select(p => p.name).ToArray();
	}

	static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

	// Play now on the shipped route loads its parts by the graphics level and
	// its weather last; the loading screen's copy is on the scene's Canvas until then.
	[Fact]
	public void PlayNowLoadsTheRoute()
	{
		Menu(("graphics", 1));
		Play.Do("click PlayNow");
		bool onCanvas = false;
		for (int i = 0; i < 60 && Game.weatherInitialiser == null; i++)
		{
			Play.Do("wait 0.01");
			onCanvas |= Game.loadingScreenMenu != null && Game.loadingScreenMenu.transform.parent?.name == "Canvas";
		}
		Assert.True(onCanvas);
		Play.Do("wait 0.1");
		Assert.True(Game.loadingScreenMenu == null);
		string scene = Play.Show();
		foreach (string part in new[] { "TrackSet0", "Gamecontrol_ins", "TrackMesh", "LowDetails", "MediumDetails", "WeatherInitialiser" })
			Assert.Contains("\n" + part + "(Clone)", scene);
		Assert.DoesNotContain("HighDetails", scene);
		Assert.DoesNotContain("LoadingScreenGame", scene);
	}

	// Engine then coaches at 70/20/10 between their points on the platform's
	// spline, ahead of the platform by two units; lights on only at night.
	[Fact]
	public void TrainStandsAtTheStartPlatform()
	{
		Drive(time: 4);
		var names = new List<string> { "Engine(Clone)" };
		names.AddRange(Enumerable.Repeat("ExecutiveCar(Clone)", 7).Concat(Enumerable.Repeat("DiningCar(Clone)", 2)).Append("PowerCar(Clone)"));
		Assert.Equal(names, Models());
		float[] d = Distances();
		Near(42, d[0]);
		Near(40.2f, d[1]);
		for (int i = 2; i < d.Length; i++) Near(d[i - 1] - 2.2f, d[i]);
		foreach (PhysicalPosition p in GameObject.Find("Train").GetComponentsInChildren<PhysicalPosition>())
			Assert.Equal((p.reference[0].transform.position + p.reference[1].transform.position) / 2, p.transform.position);
		Assert.Equal(new Vector3(0, 0, 41.1f), GameObject.Find("Engine(Clone)").transform.position);
		Assert.True(GameObject.Find("Engine(Clone)/headlight") && GameObject.Find("Engine(Clone)/UltralightBeam"));
		Assert.Null(GameObject.Find("Engine(Clone)/cabinlight"));
	}

	// The split's rule: a type whose share rounds to none still gets one coach, the largest share
	// the rest; with 2 cars the largest share's rest is none, and it still gets one.
	[Theory]
	[InlineData(3)]
	[InlineData(2)]
	public void CoachSplitGivesEachTypeOne(int cars)
	{
		Drive(cars: cars);
		Assert.Equal(new[] { "Engine(Clone)", "ExecutiveCar(Clone)", "DiningCar(Clone)", "PowerCar(Clone)" }, Models());
	}

	// An engine and a coach set downloaded to this device make the train as shipped ones do.
	[Fact]
	public void TrainFromItemsStoredOnTheDevice()
	{
		Menu();
		Store(4);
		Store(104);
		Journey(cars: 5, engine: 4, coach: 104);
		Assert.Equal(6, Models().Length);
		Assert.Equal("Engine(Clone)", Models()[0]);
		Assert.Equal(100, PlayerTrainManager.maxspeed);
		Assert.NotNull(Game.playerTrainManager.soundManager.engine);
	}

	// The HUD's layout follows the screen's aspect.
	[Fact]
	public void HudFollowsTheScreenAspect()
	{
		try
		{
			Environment.SetEnvironmentVariable("SCREEN_WIDTH", "1440");
			Drive();
			Assert.Equal(0, InputController.aspectRatio);
			Assert.Equal(4f, Find<Camera>("HUD Camera").orthographicSize);
			Assert.Equal(new Rect(0.25f, 0.31f, 0.5f, 0.45f), Find<Camera>("RenderTrainCamParent/Camera").rect);
			Environment.SetEnvironmentVariable("SCREEN_WIDTH", "1920");
			Drive();
			Assert.Equal(3, InputController.aspectRatio);
			Assert.Equal(3f, Find<Camera>("HUD Camera").orthographicSize);
			Assert.Equal(new Vector3(-876, 461, 34), GameObject.Find("Pause/pause").transform.localPosition);
		}
		finally { Environment.SetEnvironmentVariable("SCREEN_WIDTH", null); }
	}

	// Throttle and brake move and stop the train; the emergency brake acts only
	// above speed 10.
	[Fact]
	public void ThrottleBrakeAndEmergencyBrake()
	{
		Drive();
		Play.Do("set throttle 10");
		Play.Do("wait 2");
		Play.Do("click emergencyBrake");
		Assert.Contains("[slider 10]", Play.Show("throttle"));
		Assert.DoesNotContain("EMERGENCY", Play.Show("Messages"));
		Play.Do("wait 3");
		Assert.InRange(PlayerTrainManager.speed, 10, 20);
		Assert.True(Distances()[0] > 42);
		Play.Do("click emergencyBrake");
		Assert.Contains("[slider 0]", Play.Show("throttle"));
		Assert.Contains("\"EMERGENCY BRAKE\"", Play.Show("Messages"));
		Play.Do("set brake 100");
		Play.Do("wait 3");
		Assert.Contains("\"0 km/h\"", Play.Show("speed"));
		float stopped = Distances()[0];
		Play.Do("wait 1");
		Assert.Equal(stopped, Distances()[0]);
	}

	// The camera button cycles the enabled cameras when more than two are on; the
	// cabin and head lights toggle, their buttons green while on.
	[Fact]
	public void CamerasAndLights()
	{
		Drive(prefs: new[] { ("camera0", 1), ("camera1", 1) });
		Play.Do("click camera");
		Assert.Equal("campos0", Camera.main.transform.parent.name);
		Drive(prefs: new[] { ("camera0", 1), ("camera2", 1), ("camera5", 1) });
		foreach (string campos in new[] { "campos2", "campos5", "campos0" })
		{
			Play.Do("click camera");
			Assert.Equal(campos, Camera.main.transform.parent.name);
		}
		foreach (string light in new[] { "cabinlight", "headlight" })
		{
			Assert.Null(GameObject.Find("Engine(Clone)/" + light));
			Play.Do("click " + light);
			Assert.NotNull(GameObject.Find("Engine(Clone)/" + light));
			Assert.Contains("color=(0.11,0.81,0.23,1)", Play.Show("SideBar/" + light));
			Play.Do("click " + light);
			Assert.Null(GameObject.Find("Engine(Clone)/" + light));
			Assert.DoesNotContain("color", Play.Show("SideBar/" + light));
		}
	}

	// Reverse puts the engine at the far end with the coaches behind it again.
	[Fact]
	public void ReverseTurnsTheTrainRound()
	{
		Drive();
		float[] d = Distances();
		Play.Do("click reverse");
		float[] r = Distances();
		Assert.Equal(Direction.backward, Game.playerTrainManager.trainController.direction);
		Near(d[d.Length - 1], r[0]);
		for (int i = 1; i < d.Length; i++) Near(r[0] + d[0] - d[i], r[i]);
		Assert.Contains("forward", Play.Show("FwdRev"));
		Assert.DoesNotContain("reverse", Play.Show("FwdRev"));
		Play.Do("set throttle 10");
		Play.Do("wait 3");
		Assert.True(Distances()[0] < r[0]);
	}

	// The turn-round twice, after a run, brings the engine back to the front with the same gaps.
	[Fact]
	public void TurningRoundTwiceKeepsTheGaps()
	{
		Drive();
		float[] d = Distances();
		Play.Do("click reverse");
		Play.Do("set throttle 10");
		Play.Do("wait 3");
		Play.Do("set throttle 0");
		Play.Do("set brake 100");
		Play.Do("wait 3");
		float[] r = Distances();
		Play.Do("click forward");
		float[] f = Distances();
		Assert.Equal(Direction.forward, Game.playerTrainManager.trainController.direction);
		Near(r[r.Length - 1], f[0]);
		for (int i = 1; i < d.Length; i++) Near(f[0] - (d[0] - d[i]), f[i]);
	}

	// The horn sounds while its button is held.
	[Fact]
	public void HornSoundsWhilePressed()
	{
		Drive();
		HornButton horn = Find<HornButton>("SideBar/horn");
		AudioSource sound = Game.playerTrainManager.soundManager.hornSound;
		horn.OnPointerDown(null);
		Play.Do("wait 2");
		Assert.True(sound.isPlaying);
		horn.OnPointerUp(null);
		Assert.False(sound.isPlaying);
		Play.Do("click horn");
		Assert.False(sound.isPlaying);
	}

	// Each weather and time sets the sky, fog, ambient light, sun and tree tint.
	[Fact]
	public void WeatherAndTimeSetTheScene()
	{
		var cases = new (int weather, int time, bool sky, bool fog, byte ambient, float sun, float intensity, byte tree)[] {
			(0, 0, false, false, 200, 45, 0.12f, 70), (1, 1, true, false, 205, 90, 0.1f, 255), (2, 2, true, true, 100, 135, 0.21f, 255),
			(3, 3, true, false, 100, 180, 0.07f, 200), (4, 4, false, false, 71, 225, 0.07f, 25) };
		foreach (var c in cases)
		{
			Drive(c.time, c.weather);
			Light sun = Find<Light>("Sun");
			Assert.Equal(c.sky, GameObject.Find("Sky(Clone)") != null);
			Assert.Equal(c.fog, RenderSettings.fog);
			Assert.Equal(new Color32(c.ambient, c.ambient, c.ambient, 255), (Color32)RenderSettings.ambientLight);
			Assert.True(Vector3.Distance(Quaternion.Euler(c.sun, 0, 0) * Vector3.forward, sun.transform.forward) < 0.001f);
			if (c.weather != 4) Near(c.intensity, sun.intensity); // the storm's lightning flashes the sun
			Assert.Equal(new Color32(c.tree, c.tree, c.tree, 255), (Color32)((Material)Resources.Load("Tree-02")).color);
			Assert.Equal(c.weather == 4, sun.GetComponent<Lightning>().enabled);
		}
	}

	// Rain turns static under a station's roof and dynamic outside it.
	[Fact]
	public void RainIsStaticUnderCover()
	{
		Drive(weather: 3);
		Assert.Null(GameObject.Find("Rain"));
		Assert.NotNull(GameObject.Find("RainOutside"));
		Play.Do("set throttle 10");
		Play.Do("wait 5");
		Assert.NotNull(GameObject.Find("Rain"));
		Assert.Null(GameObject.Find("RainOutside"));
	}

	// In a storm the sun flashes 1 to MaxLightningFlashes times a strike, strikes seconds apart.
	[Fact]
	public void StormStrikesFlashOneToMaxTimes()
	{
		Drive(weather: 4);
		Light sun = Find<Light>("Sun");
		var flashes = new List<float>();
		bool was = true;
		for (int i = 0; i < 90 * 30; i++)
		{
			Play.Do("wait 0.01");
			if (sun.enabled && !was) flashes.Add(Time.time);
			was = sun.enabled;
		}
		var strikes = new List<int> { 1 };
		for (int i = 1; i < flashes.Count; i++)
			if (flashes[i] - flashes[i - 1] < 2) strikes[strikes.Count - 1]++; else strikes.Add(1);
		Assert.InRange(strikes.Count, 2, 19);
		Assert.All(strikes, n => Assert.InRange(n, 1, sun.GetComponent<Lightning>().MaxLightningFlashes));
	}

	// Track loops follow speed, the engine follows the throttle, brake noise only
	// while moving; paused, the listener is silent and the last loop plays.
	[Fact]
	public void TrainSoundsFollowTheDrive()
	{
		Drive();
		TrainSoundManager s = Game.playerTrainManager.soundManager;
		Play.Do("wait 5");
		Assert.All(s.TrackSounds.Take(4), a => Assert.Equal(0, a.volume));
		Near(0.9f, s.engine.pitch);
		Play.Do("set throttle 10");
		Play.Do("set brake 20");
		Play.Do("wait 4");
		Near(1.4f, s.engine.pitch);
		Assert.True(s.TrackSounds[0].volume > 0.5f && s.TrackSounds[0].pitch > 0.38f);
		Near(0.5f, s.brake_sound.volume);
		Play.Do("set throttle 0");
		Play.Do("set brake 100");
		Play.Do("wait 3");
		Assert.Equal(0, s.brake_sound.volume);
		Play.Do("click pause");
		Play.Do("wait 1");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(1, s.TrackSounds[6].volume);
	}

	// 10 or 11 people idle, walk and sit at distinct points; L boards them and
	// hides them after five seconds; a second L does nothing.
	[Fact]
	public void PassengersBoardOnL()
	{
		Drive();
		HumanMovement[] people = GameObject.Find("Jakarta/People").GetComponentsInChildren<HumanMovement>();
		Assert.InRange(people.Length, 10, 11);
		Assert.Equal(3, people.Count(p => p.type == 1));
		Assert.InRange(people.Count(p => p.type == 2), 3, 4);
		var still = people.Where(p => p.type != 1).Select(p => p.point).ToList();
		Assert.Equal(still.Count, still.Distinct().Count());
		Assert.All(people.Where(p => p.type != 1), p => Assert.Equal(p.point.transform.position, p.transform.position));
		Play.Do("key L");
		Play.Do("wait 1.5");
		Assert.All(people.Where(p => p.type != 2), p => Assert.Equal("walk", p.playingAnim));
		Play.Do("wait 4");
		Assert.Null(GameObject.Find("Jakarta/People"));
		Assert.All(people, p => Assert.True(p == null));
		Play.Do("key L");
		Play.Do("wait 6");
		Assert.Null(GameObject.Find("Jakarta/People"));
	}

	// L boards only the station that the player's train is at.
	[Fact]
	public void LBoardsOnlyTheStationTheTrainIsAt()
	{
		Drive();
		Play.Do("key L");
		Play.Do("wait 6");
		Assert.Null(GameObject.Find("Jakarta/People"));
		foreach (string station in new[] { "Bekasi", "Cirebon", "Semarang" })
			Assert.NotNull(GameObject.Find(station + "/People"));
	}

	// Pause keeps the train's place and speed and the levers do nothing; Resume goes on from
	// there, and Menu leaves with time running.
	[Fact]
	public void PauseStopsTheDrive()
	{
		Drive();
		Play.Do("set throttle 10");
		Play.Do("wait 4");
		Play.Do("click pause");
		float speed = PlayerTrainManager.speed, place = Distances()[0];
		Play.Do("set brake 100");
		Play.Do("wait 5");
		Assert.Equal((speed, place), (PlayerTrainManager.speed, Distances()[0]));
		Play.Do("set brake 0");
		Play.Do("click resume");
		Play.Do("wait 1");
		Assert.True(PlayerTrainManager.speed > speed && Distances()[0] > place);
		Play.Do("click pause");
		Play.Do("click menu");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	// Signals start red and tell their listeners every 1.5 to 3.2 s; a signal that
	// the train crosses, with nothing subscribed, turns red.
	[Fact]
	public void SignalsBroadcastAndTurnRedWhenCrossed()
	{
		Drive();
		SignalController starter = Find<SignalController>("StarterSignal"), home = Find<SignalController>("HomeSignal");
		Assert.Equal(SignalState.Red, starter.state);
		var heard = new List<float>();
		starter.signalStateChangedEvent += s => heard.Add(Time.time);
		starter.changeSignalState(SignalState.Green);
		home.changeSignalState(SignalState.Green);
		Play.Do("wait 20");
		for (int i = 1; i < heard.Count; i++) Assert.InRange(heard[i] - heard[i - 1], 1.5f, 3.25f);
		Assert.InRange(heard.Count, 6, 14);
		Play.Do("set throttle 10");
		Play.Do("wait 9");
		Assert.Equal(SignalState.Green, starter.state);
		Play.Do("wait 2");
		Assert.Equal(SignalState.Red, starter.state);
		Assert.Equal(SignalState.Green, home.state);
	}

	// The side bar hides after 400 frames without a touch at the left edge and
	// comes back on one; the cab camera turns with a drag, within its limits; the station's
	// announcement repeats.
	[Fact]
	public void SideBarCabCameraAndAnnouncements()
	{
		Drive(prefs: new[] { ("gameplay3", 1) });
		Transform bar = GameObject.Find("SideBar").transform;
		Play.Do("wait 14");
		Assert.Equal(-180, bar.localPosition.x);
		Play.Do("touch 100 500");
		Play.Do("wait 0.5");
		Assert.Equal(0, bar.localPosition.x);
		Play.Do("drag 500 500 510 500");
		Near(8, Camera.main.transform.localEulerAngles.y);
		Play.Do("drag 500 500 900 500");
		Near(15, Camera.main.transform.localEulerAngles.y);
		AudioSource call = GameObject.Find("Jakarta/Announcement").GetComponent<AudioSource>();
		int plays = 0;
		bool was = call.isPlaying;
		for (int i = 0; i < 20 * 30; i++)
		{
			Play.Do("wait 0.01");
			if (call.isPlaying && !was) plays++;
			was = call.isPlaying;
		}
		Assert.InRange(plays, 3, 4);
	}

	// The engine preview spins under the menu camera's trainPosition.
	[Fact]
	public void MenuPreviewSpins()
	{
		Menu();
		Play.Do("click Drive");
		Play.Do("click OwnTrain");
		Transform preview = GameObject.Find("trainPosition/MenuEngine(Clone)").transform;
		float y = preview.localEulerAngles.y;
		Play.Do("wait 1");
		Near((y + 40) % 360, preview.localEulerAngles.y);
	}
}
