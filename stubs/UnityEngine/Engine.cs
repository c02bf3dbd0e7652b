// Stand-in for the Unity engine (not the real engine): the scene, the frame loop and script callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	internal static class Engine
	{
		internal struct PendingDestroy { public Object obj; public double due; }

		/// <summary>
		/// Game time advances by exactly timeScale/30 per frame and unscaled time by 1/30, whatever
		/// real time passed, whereas Unity measures each frame's real duration.
		/// </summary>
		internal const int FramesPerSecond = 30;
		internal static readonly List<GameObject> roots = new List<GameObject>();          // scene roots, in order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // scene scripts, creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static int frameCount;
		internal static double time;      // game time: each frame adds Time.deltaTime (scaled by Time.timeScale)
		internal static double unscaledTime { get { return frameCount / (double)FramesPerSecond; } }
		internal static string pendingScene;
		internal static int loadedLevel;
		internal static string loadedLevelName = "";
		internal static bool quit;
		internal static TextWriter output; // where the player's commands print (OpenURL too)
		internal static TextWriter Out { get { return output ?? Console.Out; } }

		// ---- hierarchy ----

		// Active scene objects, depth first from the roots.
		internal static List<GameObject> ActiveSceneObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) CollectActive(root.transform, list);
			return list;
		}

		static void CollectActive(Transform t, List<GameObject> list)
		{
			if (!t.gameObject.m_Active) return;
			list.Add(t.gameObject);
			foreach (Transform c in t.children) CollectActive(c, list);
		}

		static void CollectTree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children) CollectTree(c, list);
		}

		// After SetActive or a parent change: Awake what became active, stop coroutines of what became inactive.
		internal static void ActivityChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) AwakeTree(go);
			else
				foreach (Coroutine co in coroutines.ToArray())
					if (!co.owner.gameObject.activeInHierarchy) Stop(co);
		}

		internal static void AwakeTree(GameObject go)
		{
			var active = new List<GameObject>();
			CollectActive(go.transform, active);
			foreach (GameObject g in active)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && g.activeInHierarchy) Awake(mb);
		}

		// ---- script callbacks ----

		class Callbacks { public MethodInfo Awake, Start, Update, LateUpdate, OnDestroy; }
		/// <summary>
		/// Only these five callbacks are ever invoked here; Unity also calls OnEnable, OnDisable,
		/// FixedUpdate and others, which scripts never receive in this stub.
		/// </summary>
		static readonly Dictionary<Type, Callbacks> callbackCache = new Dictionary<Type, Callbacks>();

		// Found by name on the script's class or its base classes, private or public, without parameters.
		static MethodInfo FindCallback(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		static Callbacks CallbacksOf(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			if (!callbackCache.TryGetValue(t, out Callbacks cb))
			{
				cb = new Callbacks
				{
					Awake = FindCallback(t, "Awake"), Start = FindCallback(t, "Start"), Update = FindCallback(t, "Update"),
					LateUpdate = FindCallback(t, "LateUpdate"), OnDestroy = FindCallback(t, "OnDestroy")
				};
				callbackCache[t] = cb;
			}
			return cb;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m)
		{
			if (m == null) return null;
			try { return m.Invoke(mb, null); }
			catch (Exception e) { PrintException(e, mb.GetType().Name + "." + m.Name); return null; }
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Invoke(mb, CallbacksOf(mb).Awake);
		}

		internal static void PrintException(Exception e, string where)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			TextWriter err = Console.Error;
			err.WriteLine(e.GetType().Name + ": " + e.Message + " (in " + where + ")");
			// At most six stack lines are printed, cut short at the first reflection or Engine
			// frame, whereas Unity logs the whole trace.
			int n = 0;
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
			{
				if (line.Trim().Length == 0) continue;
				if (++n > 6 || line.Trim().StartsWith("at System.Reflection.") || line.Trim().StartsWith("at UnityEngine.Engine.")) break;
				err.WriteLine("  " + line.Trim());
			}
		}

		// ---- coroutines ----

		internal static void Step(Coroutine co)
		{
			co.waitFor = null;
			co.waitWww = null;
			co.waitUntil = 0;
			object current;
			try
			{
				bool more = co.routine.MoveNext();
				if (co.done) return; // stopped while it ran
				if (!more) { Finish(co); return; }
				current = co.routine.Current;
			}
			catch (Exception e)
			{
				PrintException(e, co.owner.GetType().Name + " coroutine");
				Finish(co);
				return;
			}
			co.yieldFrame = frameCount;
			// Any other yielded value, such as WaitForEndOfFrame or an AsyncOperation, sets no
			// wait, so the coroutine just resumes next frame; Unity instead waits for the end of
			// the frame or for the operation to finish.
			if (current is WaitForSeconds w) co.waitUntil = time + w.seconds;
			else if (current is Coroutine c) co.waitFor = c;
			else if (current is IEnumerator ie) co.waitFor = co.owner.StartCoroutine(ie);
			else if (current is WWW www) co.waitWww = www;
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		// A finished coroutine resumes the ones waiting on it at once.
		static void Finish(Coroutine co)
		{
			Stop(co);
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.waitFor == co && c.yieldFrame < frameCount) Step(c);
		}

		static bool Ready(Coroutine co)
		{
			if (co.waitFor != null) return co.waitFor.done;
			if (co.waitWww != null) return co.waitWww.isDone;
			return time >= co.waitUntil - 1e-5;
		}

		// ---- the frame ----

		static readonly Stopwatch frameWatch = new Stopwatch();

		internal static void Frame()
		{
			frameWatch.Restart();
			RunStarts();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Invoke(mb, CallbacksOf(mb).Update);
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.yieldFrame < frameCount && Ready(co)) Step(co);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Invoke(mb, CallbacksOf(mb).LateUpdate);
			ProcessDestroys();
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				LoadSceneNow(s);
			}
			Input.EndFrame();
			frameCount++;
			time += Time.timeScale / (double)FramesPerSecond;
			// Frames run as fast as they can, except while a download is in flight: then at 30 a second of real time.
			if (WWW.inFlight > 0)
			{
				long wait = 1000 / FramesPerSecond - frameWatch.ElapsedMilliseconds;
				if (wait > 0) Thread.Sleep((int)wait);
			}
		}

		// Start of new scripts in creation order, including scripts created by those Start calls.
		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || mb.destroyed || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					any = true;
					if (Invoke(mb, CallbacksOf(mb).Start) is IEnumerator routine) mb.StartCoroutine(routine);
				}
			}
		}

		static void ProcessDestroys()
		{
			var due = new List<Object>();
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				if (destroyQueue[i].due > time + 1e-5) continue;
				due.Add(destroyQueue[i].obj);
				destroyQueue.RemoveAt(i--);
			}
			foreach (Object o in due) DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				var all = new List<GameObject>();
				CollectTree(go.transform, all);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Invoke(mb, CallbacksOf(mb).OnDestroy);
				Transform parent = go.transform.m_Parent;
				if (parent != null) parent.children.Remove(go.transform);
				else roots.Remove(go);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) Forget(c);
				}
			}
			else if (obj is Component comp)
			{
				// Destroying a Transform is silently ignored here, while Unity logs an error.
				if (comp is Transform) return;
				if (comp is MonoBehaviour mb && mb.awoken) Invoke(mb, CallbacksOf(mb).OnDestroy);
				comp.gameObject.components.Remove(comp);
				Forget(comp);
			}
			else obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Remove(mb);
			foreach (Coroutine co in coroutines.ToArray()) if (co.owner == mb) Stop(co);
		}

		// ---- scenes ----

		// Destroys the scene roots not kept by DontDestroyOnLoad, then builds the scene's roots.
		internal static void LoadSceneNow(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (GameObject root in roots.ToArray()) if (!root.keepOnLoad) DestroyNow(root);
			loadedLevel = index;
			loadedLevelName = name;
			try { scenes[index].Value(); }
			catch (Exception e) { PrintException(e, "building scene " + name); }
		}

		internal static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			frameCount = 0;
			time = 0;
			Time.timeScale = 1f;
			loadedLevel = 0;
			loadedLevelName = "";
			quit = false;
			Resources.cache.Clear();
			Input.Reset();
			PlayerPrefs.loadedFrom = null;
			AudioListener.volume = 1f;
			RenderSettings.Reset();
			Application.targetFrameRate = -1;
		}

		// ---- component types by simple name (prefab files) ----

		static readonly List<Assembly> registered = new List<Assembly>();
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
		static readonly Dictionary<string, List<Type>> componentTypes = new Dictionary<string, List<Type>>();

		internal static void RegisterAssembly(Assembly a)
		{
			if (!registered.Contains(a)) registered.Add(a);
		}

		internal static Type FindComponentType(string name)
		{
			ScanAssemblies();
			if (!componentTypes.ContainsKey(name))
			{
				LoadReferencedAssemblies();
				ScanAssemblies();
			}
			if (!componentTypes.TryGetValue(name, out List<Type> found)) return null;
			if (found.Count > 1)
				throw new Exception("component type name '" + name + "' is ambiguous: " + string.Join(", ", found.ConvertAll(t => t.AssemblyQualifiedName)));
			return found[0];
		}

		static void ScanAssemblies()
		{
			var all = new List<Assembly>(registered);
			all.AddRange(AppDomain.CurrentDomain.GetAssemblies());
			foreach (Assembly a in all)
			{
				if (a.IsDynamic || !scanned.Add(a)) continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t)) continue;
					if (!componentTypes.TryGetValue(t.Name, out List<Type> list)) componentTypes[t.Name] = list = new List<Type>();
					if (!list.Contains(t)) list.Add(t);
				}
			}
		}

		static bool IsFramework(string name)
		{
			return name.StartsWith("System") || name.StartsWith("Microsoft") || name == "netstandard" || name == "mscorlib";
		}

		// The game's assembly may not be loaded yet when the first prefab is read: load what the loaded assemblies
		// reference, and the assemblies next to the program.
		static void LoadReferencedAssemblies()
		{
			var seen = new HashSet<string>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) seen.Add(a.GetName().Name);
			var todo = new Queue<AssemblyName>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if (!a.IsDynamic) foreach (AssemblyName r in a.GetReferencedAssemblies()) todo.Enqueue(r);
			foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				try { todo.Enqueue(AssemblyName.GetAssemblyName(file)); }
				catch (Exception) { } // not a .NET assembly
			}
			while (todo.Count > 0)
			{
				AssemblyName r = todo.Dequeue();
				if (IsFramework(r.Name) || !seen.Add(r.Name)) continue;
				try { foreach (AssemblyName rr in Assembly.Load(r).GetReferencedAssemblies()) todo.Enqueue(rr); }
				catch (Exception) { }
			}
		}
	}
}
