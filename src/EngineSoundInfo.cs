using UnityEngine;

public class EngineSoundInfo : MonoBehaviour {

	public AudioSource engineClip;
	public AudioSource hornClip;

	/// <summary>
	/// These are lower bounds and scaling factors for engine audio pitch and volume.
	/// </summary>
	public float min_pitch = 0.9f;
	public float min_volume = 0.2f;
	public float pitch_factor = 1;
	public float volume_factor = 1;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
