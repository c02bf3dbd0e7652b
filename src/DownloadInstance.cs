/// <summary>
/// Progress of the download that runs now: percentage 0..100, progressvalue 0..1.
/// </summary>
public static class DownloadInstance {
	public static float percentage;
	public static float progressvalue;
}
