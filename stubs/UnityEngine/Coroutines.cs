// Stand-in for the Unity engine (not the real engine): coroutine handles and yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal int yieldFrame;     // frame of the last yield: never resumed in that same frame
		internal double waitUntil;   // WaitForSeconds
		internal Coroutine waitFor;  // a nested IEnumerator or a yielded Coroutine
		internal WWW waitWww;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}
}
