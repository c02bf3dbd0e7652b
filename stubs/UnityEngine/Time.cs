// Stand-in for the Unity engine (not the real engine): Time, at a fixed 30 frames per second; game time,
// deltaTime and WaitForSeconds are scaled by timeScale (0 stops them), sounds are not.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float timeScale = 1f;
		public static float deltaTime { get { return timeScale / Engine.FramesPerSecond; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}
}
