using UnityEngine;

/// <summary>
/// The car count limits of a journey; the graphics level (Options) sets the maximum.
/// </summary>
public class TierData : MonoBehaviour {
	public int min_cars;
	public int max_cars;

	public void Init() {
		min_cars = 3;
		max_cars = PlayerPrefs.GetInt("graphics") == 0 ? 5 : 6;
	}
}
