// Stand-in for the Unity engine (not the real engine): Application (folders, scene loading, quit, URLs) and SystemInfo.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;

		// GAME_ROOT, else the first folder holding a Resources folder, up from the current folder, then from the program's folder.
		internal static string rootPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_ROOT");
				if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return d.FullName;
				return Directory.GetCurrentDirectory();
			}
		}

		// GAME_DATA, else <project root>/.userdata; created when asked for.
		public static string persistentDataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_DATA");
				string path = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env) : Path.Combine(rootPath, ".userdata");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		// At the end of the current frame.
		public static void LoadLevel(string name) { Engine.pendingScene = name; }

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded: no such scene."); return; }
			Engine.pendingScene = Engine.scenes[index].Key;
		}

		public static void Quit() { Engine.quit = true; }

		public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL: " + url); }
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get
			{
				string model = ReadLine("/sys/class/dmi/id/product_name", null);
				return string.IsNullOrEmpty(model) ? Environment.MachineName : model;
			}
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		// No graphics here: what Unity reports when it runs without a graphics device.
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static int graphicsMemorySize { get { return 0; } }

		// In megabytes, from /proc/meminfo.
		public static int systemMemorySize
		{
			get
			{
				string line = ReadLine("/proc/meminfo", "MemTotal:");
				if (line == null) return 0;
				string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				long kb;
				return parts.Length > 1 && long.TryParse(parts[1], out kb) ? (int)(kb / 1024) : 0;
			}
		}

		public static string processorType
		{
			get
			{
				string line = ReadLine("/proc/cpuinfo", "model name");
				return line != null && line.Contains(":") ? line.Substring(line.IndexOf(':') + 1).Trim() : RuntimeInformation.ProcessArchitecture.ToString();
			}
		}

		// The first line starting with prefix (or the first line when prefix is null); null when unreadable.
		static string ReadLine(string file, string prefix)
		{
			try
			{
				foreach (string line in File.ReadLines(file))
					if (prefix == null || line.StartsWith(prefix)) return line.Trim();
			}
			catch (Exception) { }
			return null;
		}
	}
}
