// Stand-in for the Unity engine (not the real engine): MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		// Runs the routine to its first yield now; the engine resumes it in later frames.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null."); return null; }
			if (destroyed || gameObject.isAsset || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) Engine.Stop(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Engine.coroutines.ToArray())
				if (co.owner == this && co.routine == routine) Engine.Stop(co);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines.ToArray())
				if (co.owner == this) Engine.Stop(co);
		}
	}
}
