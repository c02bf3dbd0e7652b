// The example's start: registers the scenes, loads the menu and runs the stand-in player on the
// commands typed on standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		StandInPlayer.LoadScene("Menu");
		// No player touches the screen before the app's first second has run.
		StandInPlayer.RunFrames(30);
		StandInPlayer.Run(Console.In, Console.Out);
	}
}
