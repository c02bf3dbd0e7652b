// Stand-in for the Unity engine (not the real engine): UnityEngine.Object, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		// A destroyed object compares equal to null, as in Unity.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Cloner.CloneTree(go, false);
			if (original is Component c)
			{
				int index = c.gameObject.components.IndexOf(c);
				GameObject copy = Cloner.CloneTree(c.gameObject, false);
				return copy.components[index];
			}
			// MemberwiseClone makes a shallow copy, so arrays, lists and other reference-typed
			// fields stay shared with the original, unlike Unity, which copies the serialized
			// fields of such an object into new values.
			Object o = (Object)original.MemberwiseClone();
			o.m_Name = original.name + "(Clone)";
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		// Deferred: done at the end of the frame in which t game seconds have passed.
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			Engine.destroyQueue.Add(new Engine.PendingDestroy { obj = obj, due = Engine.time + t });
		}

		// A component means its GameObject; only root objects can be kept.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go == null) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.keepOnLoad = true;
		}
	}

	// Copies a GameObject hierarchy for Instantiate and for nested prefabs.
	internal static class Cloner
	{
		internal static GameObject CloneTree(GameObject original, bool asAsset)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyObject(original, null, asAsset, map, pairs);
			copy.m_Name = asAsset ? original.name : original.name + "(Clone)";
			// The copy keeps the original's world position and rotation (it has no parent).
			copy.transform.m_LocalPosition = original.transform.position;
			copy.transform.m_LocalRotation = original.transform.rotation;
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			if (!asAsset && copy.activeInHierarchy) Engine.AwakeTree(copy);
			return copy;
		}

		static GameObject CopyObject(GameObject src, Transform parent, bool asAsset, Dictionary<Object, Object> map,
			List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, asAsset, parent);
			go.m_Active = src.m_Active;
			go.m_Tag = src.m_Tag;
			if (src.transform is RectTransform) go.ConvertToRectTransform();
			Transform t = go.transform, st = src.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[src] = go;
			map[st] = t;
			pairs.Add(new KeyValuePair<Component, Component>(st, t));
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform) continue;
				Component cc = go.AttachNew(c.GetType());
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in st.children.ToArray()) CopyObject(child.gameObject, t, asAsset, map, pairs);
			return go;
		}

		// Public and [SerializeField] instance fields, inherited ones too (not readonly, not delegates).
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		// References to objects inside the copied hierarchy point at the copies; arrays and lists are new.
		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is UnityEventBase ev) return ev.CopyPersistent(map);
			if (value is Array a)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			Type vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)value) nl.Add(CopyValue(e, map));
				return nl;
			}
			// Any other value is shared by reference between original and copy, including a
			// [Serializable] class or a Dictionary. Unity instead makes fresh copies of
			// [Serializable] class fields, and it does not copy fields of types it cannot
			// serialize, such as Dictionary, so those keep the new component's own values.
			return value;
		}
	}
}
