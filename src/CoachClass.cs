/*
 * Two text fields for a coach: its name and its description.
 */
using UnityEngine;

public class CoachClass : MonoBehaviour {
	public string nameValue;
	public string description;
}
