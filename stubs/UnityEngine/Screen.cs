// Stand-in for the Unity engine (not the real engine): Screen size from the SCREEN_WIDTH / SCREEN_HEIGHT settings.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return Setting("SCREEN_WIDTH", 1920); } }
		public static int height { get { return Setting("SCREEN_HEIGHT", 1080); } }

		static int Setting(string name, int fallback)
		{
			int v;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out v) && v > 0 ? v : fallback;
		}
	}
}
