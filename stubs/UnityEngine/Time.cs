// Stand-in for the Unity engine (not the real engine): Time, at a fixed 30 frames per game second.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return 1f / Engine.FramesPerSecond; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}
}
