// Stand-in for the Unity engine (not the real engine): Resources.Load from <project root>/Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		// By file: the same asset object each time.
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// <path>.prefab (a GameObject asset), <path>.asset (an art placeholder) or <path>.txt (a TextAsset); null when none is there.
		public static Object Load(string path)
		{
			string dir = Path.Combine(Application.rootPath, "Resources");
			string file = FindFile(dir, path + ".prefab") ?? FindFile(dir, path + ".asset") ?? FindFile(dir, path + ".txt");
			if (file == null) return null;
			Object o;
			if (cache.TryGetValue(file, out o) && o != null) return o;
			if (file.EndsWith(".txt")) o = new TextAsset(File.ReadAllText(file)) { m_Name = Path.GetFileNameWithoutExtension(file) };
			else o = file.EndsWith(".prefab") ? PrefabLoader.LoadFile(file) : LoadPlaceholder(file);
			cache[file] = o;
			return o;
		}

		public static T Load<T>(string path) where T : Object { return Adapt(Load(path), typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) { return Adapt(Load(path), systemTypeInstance); }

		// A component type asks for that component on the prefab's root.
		static Object Adapt(Object o, Type type)
		{
			if (o == null || type.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		// Exact name first, then ignoring case (Unity's resource paths are not case sensitive).
		static string FindFile(string dir, string relative)
		{
			string exact = Path.Combine(dir, relative);
			if (File.Exists(exact)) return exact;
			string current = dir;
			string[] parts = relative.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(current)) return null;
				string[] entries = i < parts.Length - 1 ? Directory.GetDirectories(current) : Directory.GetFiles(current);
				string match = null;
				foreach (string e in entries)
					if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { match = e; break; }
				if (match == null) return null;
				current = match;
			}
			return current;
		}

		// One word, the type; an AudioClip may give its length in seconds as a second word.
		static Object LoadPlaceholder(string file)
		{
			string[] words = File.ReadAllText(file).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			string typeName = words.Length > 0 ? words[0] : "";
			Type type = Array.Find(PrefabLoader.artTypes, t => t.Name == typeName);
			if (type == null)
				throw new InvalidDataException(file + ":1: unknown art placeholder type '" + typeName + "' (Texture2D, Material, AudioClip or Sprite)");
			Object o = PrefabLoader.CreateArt(type, Path.GetFileNameWithoutExtension(file));
			if (o is AudioClip clip && words.Length > 1) clip.m_Length = float.Parse(words[1], CultureInfo.InvariantCulture);
			return o;
		}
	}

	// A text file in Resources.
	public class TextAsset : Object
	{
		public readonly string text;

		internal TextAsset(string text) { this.text = text; }
	}
}
