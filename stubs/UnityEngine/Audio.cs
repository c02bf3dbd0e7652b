// Stand-in for the Unity engine (not the real engine): audio placeholders that keep state and play nothing.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_Length = 1f; // a blank placeholder lasts 1 s unless its .asset file says otherwise

		internal AudioClip() { }
		public float length { get { return m_Length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		[SerializeField] float m_Volume = 1f;
		public float pitch = 1f;
		public bool loop;
		double playStart = -1;

		// Playing lasts the clip's length in seconds (not scaled by Time.timeScale), or until Stop when looping.
		public bool isPlaying
		{
			get
			{
				if (playStart < 0 || clip == null) return false;
				return loop || Engine.unscaledTime < playStart + clip.length - 1e-5;
			}
		}

		// As Unity: kept within 0..1.
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		public void Play() { playStart = clip != null ? Engine.unscaledTime : -1; }
		public void Stop() { playStart = -1; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
