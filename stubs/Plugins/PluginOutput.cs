// Stand-in helper for the third-party plug-in stand-ins (not part of any real plug-in): where their lines are printed.
using System;
using System.IO;
using System.Reflection;

// The stand-in player's output (what its commands print, as Application.OpenURL does); the console without a player.
static class PluginOutput
{
	static readonly PropertyInfo engineOut =
		typeof(UnityEngine.Object).Assembly.GetType("UnityEngine.Engine")?.GetProperty("Out", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);

	public static void WriteLine(string line)
	{
		TextWriter w = engineOut?.GetValue(null) as TextWriter ?? Console.Out;
		w.WriteLine(line);
	}
}
