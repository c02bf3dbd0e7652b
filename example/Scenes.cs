// The host's part of the example: what the Unity editor's scenes hold at their root, and nothing else.
using UnityEngine;

public static class Scenes
{
	public const int TrackSets = 2;

	public static void Register()
	{
		StandInPlayer.RegisterAssembly(typeof(MenuITS).Assembly);
		StandInPlayer.RegisterScene("Menu", BuildMenu);
		for (int i = 0; i < TrackSets; i++)
			StandInPlayer.RegisterScene("TrackSet" + i, BuildTrackSet);
	}

	static void BuildMenu()
	{
		GameObject canvas = new GameObject("mainCanvas");
		canvas.AddComponent<Canvas>();
		new GameObject("MenuInstantiator").AddComponent<MenuInstantiator>();
		new GameObject("MenuITS").AddComponent<MenuITS>();
	}

	static void BuildTrackSet()
	{
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		new GameObject("LoadRouteAssets").AddComponent<LoadRouteAssets>();
	}
}
