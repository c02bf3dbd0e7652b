using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a fresh data folder, and types the player's commands.
public static class Play
{
	static bool registered;

	public static string DataPath { get { return Environment.GetEnvironmentVariable("GAME_DATA"); } }

	// A new device: an empty data folder, nothing stored.
	public static void NewDevice()
	{
		string dir = Path.Combine(Path.GetTempPath(), "trainsim-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA", dir);
	}

	// Loads a scene the example registers (the menu unless named) and runs frames until it has started.
	public static void Start(string scene = "Menu", int frames = 60)
	{
		if (!registered)
		{
			Scenes.Register();
			registered = true;
		}
		StandInPlayer.Reset();
		StandInPlayer.LoadScene(scene);
		StandInPlayer.RunFrames(frames);
	}

	// A fresh device with the given PlayerPrefs set first, then the menu started.
	public static void StartMenu(params (string key, int value)[] prefs)
	{
		NewDevice();
		StandInPlayer.Reset();
		foreach (var p in prefs)
			PlayerPrefs.SetInt(p.key, p.value);
		Start();
	}

	public static string Do(string command)
	{
		return StandInPlayer.Execute(command);
	}

	public static string Show(string path = "")
	{
		return StandInPlayer.Execute(("show " + path).Trim());
	}
}
