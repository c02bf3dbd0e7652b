// Stand-in for the Unity engine (not the real engine): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_Active = true;
		internal string m_Tag = "Untagged";
		// Assets (prefabs from Resources or bundles) are not in the scene: no Find, no Awake/Start/Update.
		internal readonly bool isAsset;
		// Read on root objects only: kept by DontDestroyOnLoad.
		internal bool keepOnLoad;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, null) { }

		internal GameObject(string name, bool asset, Transform parent)
		{
			m_Name = name;
			isAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			if (parent != null)
			{
				m_Transform.m_Parent = parent;
				parent.children.Add(m_Transform);
			}
			else if (!asset) Engine.roots.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// This stub accepts any string as a tag. Unity reports an error for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { return m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			Engine.ActivityChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) { ConvertToRectTransform(); return m_Transform; }
			if (type == typeof(Transform)) { Debug.LogError("A GameObject already has a Transform."); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			}
			Component c = AttachNew(type);
			if (c is MonoBehaviour mb && !isAsset && activeInHierarchy) Engine.Awake(mb);
			return c;
		}

		// Creates and attaches a component without calling Awake.
		internal Component AttachNew(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("'" + type.Name + "' is not a component type that can be added.");
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (System.Reflection.TargetInvocationException e) { throw e.InnerException; }
			c.m_GameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && !isAsset) Engine.behaviours.Add(mb);
			return c;
		}

		// +RectTransform or a UI component: the Transform is replaced by a RectTransform in place.
		internal void ConvertToRectTransform()
		{
			Transform old = m_Transform;
			if (old is RectTransform) return;
			var rt = new RectTransform();
			rt.m_GameObject = this;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
			rt.children.AddRange(old.children);
			foreach (Transform child in rt.children) child.m_Parent = rt;
			components[components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.destroyed = true;
		}

		/// <summary>
		/// This stub accepts any T and returns default when nothing matches. Unity throws an
		/// ArgumentException when T is neither a Component type nor an interface.
		/// </summary>
		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		// Self included, depth first; inactive objects only when includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			CollectInChildren(m_Transform, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (c is T x) list.Add(x);
			foreach (Transform child in t.children) CollectInChildren(child, includeInactive, list);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		// An active scene object by name, or by path ("a/b"; "/a/b" starts at a root).
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.ActiveSceneObjects())
			{
				if (go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && fromRoot && t.m_Parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.ActiveSceneObjects()) if (go.m_Tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
