// Stand-in for the third-party Google Analytics plug-in (not the real one): views are printed to standard output.

namespace SA.Analytics.Google
{
	public class AndroidGoogleAnalytics
	{
		public static AndroidGoogleAnalytics Instance => SA.Pattern.Singleton<AndroidGoogleAnalytics>.Instance;

		public bool IsTracking { get; private set; }

		public void StartTracking() { IsTracking = true; }

		public void SendView(string screenName)
		{
			UnityEngine.StandInPlayer.Out.WriteLine("Analytics view: " + screenName);
		}
	}
}
