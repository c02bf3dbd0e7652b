/*
 * Holds an inspector-assigned array of horn audio sources, without behaviour.
 */
using UnityEngine;

public class HornManager : MonoBehaviour {

	public AudioSource[] hornSounds;

}
