/*
 * A sound item's description text, held in one string field.
 */
using UnityEngine;

public class SoundClass : MonoBehaviour {
	public string description;
}
