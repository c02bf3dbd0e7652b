// Stand-in for the Unity engine (not the real engine): the player that runs frames and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	// Commands, one a line: click PATH | set PATH VALUE | key NAME | touch X Y | drag X1 Y1 X2 Y2 | wait SECONDS | show [PATH] | quit.
	// PATH: '/'-separated names of active objects from a root, or a unique name or unique end of such a path.
	public static class StandInPlayer
	{
		static bool ranFrames;

		public static bool IsQuit { get { return Engine.quit; } }

		// Where the running command's output goes (the console outside a command).
		public static TextWriter Out { get { return Engine.Out; } }

		// Scene index = registration order; buildRoots creates the scene's root objects.
		public static void RegisterScene(string name, Action buildRoots)
		{
			int i = Engine.scenes.FindIndex(s => s.Key == name);
			var entry = new KeyValuePair<string, Action>(name, buildRoots);
			if (i >= 0) Engine.scenes[i] = entry;
			else Engine.scenes.Add(entry);
		}

		// An assembly whose component types prefab files name (loaded assemblies are searched anyway).
		public static void RegisterAssembly(Assembly assembly) { Engine.RegisterAssembly(assembly); }

		// Now: destroys the scene roots not kept by DontDestroyOnLoad and builds the scene (Awake runs, no frame yet).
		public static void LoadScene(string name) { Engine.LoadSceneNow(name); }

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !Engine.quit; i++)
			{
				ranFrames = true;
				Engine.Frame();
			}
		}

		// Destroys every scene object (kept ones too) at once and clears time, input, loaded scene, Resources cache;
		// PlayerPrefs are read again. Registered scenes and assemblies stay.
		public static void Reset() { Engine.Reset(); }

		// Runs one frame (so the loaded scene has started), then the commands until quit, end of input or Application.Quit.
		public static void Run(TextReader input, TextWriter output)
		{
			TextWriter previous = Engine.output;
			Engine.output = output;
			try
			{
				RunFrames(1);
				string line;
				while (!Engine.quit && (line = input.ReadLine()) != null)
				{
					output.Write(Execute(line));
					output.Flush();
				}
			}
			finally { Engine.output = previous; }
		}

		// Runs one command and returns what it printed. Every command but show and quit runs at least one frame.
		public static string Execute(string commandLine)
		{
			var w = new StringWriter();
			TextWriter previous = Engine.output;
			Engine.output = w;
			ranFrames = false;
			string line = commandLine.Trim();
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			try
			{
				if (line.Length == 0 || line.StartsWith("#")) return "";
				switch (cmd)
				{
					case "quit": Engine.quit = true; break;
					case "show": Show(arg, w); break;
					case "click": Click(arg, w); break;
					case "set": Set(arg, w); break;
					case "key": Key(arg, w); break;
					case "touch": Touch(Numbers(arg, 2), w); break;
					case "drag": Drag(Numbers(arg, 4)); break;
					case "wait": RunFrames(Math.Max(1, (int)Math.Round(Number(arg) * Engine.FramesPerSecond))); break;
					default: w.WriteLine("error: unknown command '" + cmd + "' (click, set, key, touch, drag, wait, show, quit)"); break;
				}
			}
			catch (Exception e) { w.WriteLine("error: " + e.Message); }
			finally
			{
				if (!ranFrames && cmd != "show" && cmd != "quit" && line.Length > 0 && !line.StartsWith("#")) RunFrames(1);
				Engine.output = previous;
			}
			return w.ToString();
		}

		static float Number(string s)
		{
			float v;
			if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) throw new Exception("'" + s + "' is not a number");
			return v;
		}

		static float[] Numbers(string arg, int count)
		{
			string[] parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != count) throw new Exception("expected " + count + " numbers");
			return Array.ConvertAll(parts, Number);
		}

		// ---- paths ----

		static string FullPath(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.m_Parent; t != null; t = t.m_Parent) path = t.name + "/" + path;
			return path;
		}

		// The active scene object at PATH; with a filter (what the command needs) the candidates are narrowed by it.
		static GameObject Resolve(string path, Func<GameObject, bool> filter, string needs, TextWriter w)
		{
			path = path.Trim().Trim('/');
			if (path.Length == 0) { w.WriteLine("error: missing PATH"); return null; }
			var matches = new List<GameObject>();
			foreach (GameObject go in Engine.ActiveSceneObjects())
			{
				string full = FullPath(go);
				if (full == path || full.EndsWith("/" + path)) matches.Add(go);
			}
			if (matches.Count == 0) { w.WriteLine("error: no active object '" + path + "'"); return null; }
			if (filter != null)
			{
				List<GameObject> kept = matches.FindAll(g => filter(g));
				if (kept.Count == 0)
				{
					w.WriteLine("error: '" + path + "' has no " + needs + ": " + string.Join(", ", matches.ConvertAll(FullPath)));
					return null;
				}
				matches = kept;
			}
			if (matches.Count == 1) return matches[0];
			List<GameObject> exact = matches.FindAll(g => FullPath(g) == path);
			if (exact.Count == 1) return exact[0];
			w.WriteLine("error: '" + path + "' is ambiguous: " + string.Join(", ", matches.ConvertAll(FullPath)));
			return null;
		}

		// ---- commands ----

		static void Guard(Action a, string where)
		{
			try { a(); }
			catch (Exception e) { Engine.PrintException(e, where); }
		}

		// Handlers on enabled components of the object.
		static List<T> Handlers<T>(GameObject go)
		{
			var list = new List<T>();
			foreach (T h in go.GetComponents<T>())
				if (!(h is Behaviour b) || b.isActiveAndEnabled) list.Add(h);
			return list;
		}

		// Pointer down, one frame, pointer up, then click (a Button's onClick, a Toggle flips), one frame.
		static void Click(string path, TextWriter w)
		{
			GameObject go = Resolve(path, g => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null, "Button or Toggle", w);
			if (go == null) return;
			var data = new PointerEventData();
			foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go)) Guard(() => h.OnPointerDown(data), "OnPointerDown");
			RunFrames(1);
			if (go == null || !go.activeInHierarchy) return;
			foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) Guard(() => h.OnPointerUp(data), "OnPointerUp");
			foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(go)) Guard(() => h.OnPointerClick(data), "OnPointerClick");
			RunFrames(1);
		}

		static void Set(string arg, TextWriter w)
		{
			int sp = arg.LastIndexOf(' ');
			if (sp < 0) { w.WriteLine("error: expected set PATH VALUE"); return; }
			string value = arg.Substring(sp + 1).Trim();
			GameObject go = Resolve(arg.Substring(0, sp), g => g.GetComponent<Slider>() != null || g.GetComponent<Toggle>() != null, "Slider or Toggle", w);
			if (go == null) return;
			Slider slider = go.GetComponent<Slider>();
			if (slider != null) { float v = Number(value); Guard(() => slider.value = v, "Slider.onValueChanged"); return; }
			bool on;
			switch (value.ToLowerInvariant())
			{
				case "true": case "on": case "1": on = true; break;
				case "false": case "off": case "0": on = false; break;
				default: w.WriteLine("error: a Toggle takes true/false, on/off or 1/0, not '" + value + "'"); return;
			}
			Toggle toggle = go.GetComponent<Toggle>();
			Guard(() => toggle.isOn = on, "Toggle.onValueChanged");
		}

		// Down for one frame, up the next.
		static void Key(string name, TextWriter w)
		{
			KeyCode key;
			if (name.Length == 0 || char.IsDigit(name[0]) || !Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
			{
				w.WriteLine("error: unknown key '" + name + "' (a KeyCode name: Escape, Space, Return, A, Alpha1, UpArrow, ...)");
				return;
			}
			Input.PressKey(key);
			RunFrames(1);
			Input.ReleaseKey(key);
			RunFrames(1);
		}

		// One finger: Began one frame, Ended the next (also mouse button 0).
		static void Touch(float[] n, TextWriter w)
		{
			var p = new Vector2(n[0], n[1]);
			Input.SetTouch(p, Vector2.zero, TouchPhase.Began);
			RunFrames(1);
			Input.SetTouch(p, Vector2.zero, TouchPhase.Ended);
			RunFrames(1);
			Input.ClearTouches();
		}

		// Began at the first point, Moved over 10 frames to the second, Ended.
		static void Drag(float[] n)
		{
			Vector2 from = new Vector2(n[0], n[1]), to = new Vector2(n[2], n[3]), last = from;
			Input.SetTouch(from, Vector2.zero, TouchPhase.Began);
			RunFrames(1);
			for (int i = 1; i <= 10; i++)
			{
				Vector2 p = from + (to - from) * (i / 10f);
				Input.SetTouch(p, p - last, TouchPhase.Moved);
				last = p;
				RunFrames(1);
			}
			Input.SetTouch(to, Vector2.zero, TouchPhase.Ended);
			RunFrames(1);
			Input.ClearTouches();
		}

		// ---- show ----

		static void Show(string path, TextWriter w)
		{
			if (path.Length > 0)
			{
				GameObject go = Resolve(path, null, null, w);
				if (go != null) Print(go, 0, w);
				return;
			}
			foreach (GameObject root in Engine.roots.ToArray()) Print(root, 0, w);
		}

		static void Print(GameObject go, int depth, TextWriter w)
		{
			if (!go.m_Active) return;
			w.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
			foreach (Transform child in go.transform.children.ToArray()) Print(child.gameObject, depth + 1, w);
		}

		static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

		static string Describe(GameObject go)
		{
			string s = "";
			foreach (Component c in go.components)
			{
				if (c is Behaviour b && !b.enabled) continue;
				if (c is Text text) s += " \"" + (text.text ?? "").Replace("\n", "\\n") + "\"";
				else if (c is Image image)
				{
					s += " [image";
					if (image.sprite != null) s += " sprite=" + image.sprite.name;
					Color k = image.color;
					if (k != Color.white) s += " color=(" + F(k.r) + "," + F(k.g) + "," + F(k.b) + "," + F(k.a) + ")";
					if (image.fillAmount != 1f) s += " fill=" + F(image.fillAmount);
					s += "]";
				}
				else if (c is Button) s += " [button]";
				else if (c is Toggle toggle) s += " [toggle " + (toggle.isOn ? "on" : "off") + "]";
				else if (c is Slider slider) s += " [slider " + F(slider.value) + "]";
			}
			return s;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// As Application.LoadLevel: at the end of the current frame.
		public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
	}
}
