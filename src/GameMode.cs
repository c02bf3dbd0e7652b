/// <summary>
/// The mode values Game.gamemode can hold: career, or play now.
/// </summary>
public enum GameMode {
	career_mode,
	playnow,
}
