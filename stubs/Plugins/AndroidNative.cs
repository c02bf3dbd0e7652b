// Stand-in for the third-party Android native plug-in's toast and dialog (not the real one): each prints one line to standard output.

public static class AndroidToast
{
	public static void ShowToastNotification(string text, int duration = 0)
	{
		UnityEngine.StandInPlayer.Out.WriteLine("Toast: " + text);
	}
}

public class AndroidMessage
{
	public readonly string title;
	public readonly string message;

	AndroidMessage(string title, string message) { this.title = title; this.message = message; }

	public static AndroidMessage Create(string title, string message)
	{
		UnityEngine.StandInPlayer.Out.WriteLine("Dialog: " + title + ": " + message);
		return new AndroidMessage(title, message);
	}
}
