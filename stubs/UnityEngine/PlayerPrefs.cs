// Stand-in for the Unity engine (not the real engine): PlayerPrefs kept in a text file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// File format, one key a line: type letter (i, f, s), tab, key, tab, value; \\, \t and \n escaped.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, KeyValuePair<char, string>> values = new Dictionary<string, KeyValuePair<char, string>>();
		internal static string loadedFrom; // the file read last; a different persistentDataPath means reading again

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static void Ensure()
		{
			string file = FilePath;
			if (file == loadedFrom) return;
			loadedFrom = file;
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3 || p[0].Length != 1) continue;
				values[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
			}
		}

		public static void Save()
		{
			Ensure();
			var sb = new StringBuilder();
			foreach (var kv in values) sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, char type, string value)
		{
			Ensure();
			values[key] = new KeyValuePair<char, string>(type, value);
			// Every write reaches the file at once, unlike Unity, which keeps changes in memory
			// until Save or quit.
			Save();
		}

		// A key stored with another type gives the default, as in Unity.
		static string Get(string key, char type)
		{
			Ensure();
			KeyValuePair<char, string> v;
			return values.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static bool HasKey(string key) { Ensure(); return values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Ensure();
			if (values.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Ensure();
			values.Clear();
			Save();
		}
	}
}
