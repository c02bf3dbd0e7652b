/*
 * Static handles shared across scenes; GameController sets several as the drive starts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles shared by the menu and the track scene.
/// </summary>
public class Game : MonoBehaviour {
	/// <summary>
	/// The journey: its station ids, start first, plus engine, coach and car count.
	/// </summary>
	public static GameData gameData;
	public static GameMode gamemode;
	public static int chapter;
	public static int chapter_Level;
	public static bool chapteravailable;
	public static List<CityClass> AI_Stations = new List<CityClass>();
	public static GameObject mainCanvas;
	public static GameObject loadingScreenMenu;
	public static GameObject loadingScreenGame;
	public static TrainManager trainManager;
	public static InputController inputController;
	public static PlayerTrainManager playerTrainManager;
	/// <summary>
	/// GameController waits for this to be set before removing the loading screens.
	/// </summary>
	public static WeatherInitialiser weatherInitialiser;
	public static RenderCamScript renderCamScript;
	public static GameObject RenderTrainCamParent;
}
