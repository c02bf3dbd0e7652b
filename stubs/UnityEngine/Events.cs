// Stand-in for the Unity engine (not the real engine): UnityEvent and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Persistent listeners are the ones a prefab names (as set in the Inspector); they are kept by Instantiate
	// (retargeted to the copies) and called before the listeners added at run time.
	public abstract class UnityEventBase
	{
		internal struct PersistentCall { public Object target; public string method; }
		internal readonly List<PersistentCall> persistent = new List<PersistentCall>();

		internal virtual Type ArgumentType { get { return null; } }

		public int GetPersistentEventCount() { return persistent.Count; }

		internal void AddPersistent(Object target, string method) { persistent.Add(new PersistentCall { target = target, method = method }); }

		internal UnityEventBase CopyPersistent(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (PersistentCall c in persistent)
			{
				Object target;
				copy.AddPersistent(map.TryGetValue(c.target, out target) ? target : c.target, c.method);
			}
			return copy;
		}

		internal static MethodInfo FindMethod(Type type, string name, Type argType)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))) return m;
				}
			return null;
		}

		// Destroyed targets are skipped.
		internal void InvokePersistent(object arg)
		{
			foreach (PersistentCall c in persistent.ToArray())
			{
				if (c.target == null) continue;
				MethodInfo m = FindMethod(c.target.GetType(), c.method, ArgumentType);
				if (m == null) continue;
				try { m.Invoke(c.target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		/// <summary>
		/// In this stub, only the first listener equal to call is removed. Unity removes every
		/// runtime listener with the same target and method.
		/// </summary>
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }

		// Listeners added or removed during the call take effect the next time.
		public void Invoke()
		{
			UnityAction[] now = calls.ToArray();
			InvokePersistent(null);
			foreach (UnityAction a in now) a();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		internal override Type ArgumentType { get { return typeof(T0); } }

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke(T0 arg0)
		{
			UnityAction<T0>[] now = calls.ToArray();
			InvokePersistent(arg0);
			foreach (UnityAction<T0> a in now) a(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	/// <summary>
	/// This stub carries only a position and has an internal parameterless constructor. Unity's
	/// PointerEventData has many more fields and a public constructor that takes an EventSystem.
	/// </summary>
	public class PointerEventData
	{
		public Vector2 position;
		internal PointerEventData() { }
	}
}
