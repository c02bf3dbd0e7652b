/*
 * Display texts for an engine; maxspeed caps the player's speed in km/h.
 */
using UnityEngine;

public class EngineClass : MonoBehaviour {
	public string nameValue;
	public string speedValue;
	public string powerValue;
	public string serviceValue;
	public string operatorValue;
	public string jobValue;
	public string description;
	public float maxspeed;
}
