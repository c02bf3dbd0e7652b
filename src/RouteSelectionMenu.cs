using UnityEngine;

/// <summary>
/// Lets the player pick a from and a to station, then draws the time and weather screen.
/// </summary>
public class RouteSelectionMenu : MonoBehaviour {

	public void DrawScreen() {
	}
}
