/*
 * Drives train audio from the public speed, throttle and braking fields. Start borrows the engine
 * and horn sources from an EngineSoundInfo object under the parent's EnginePower(Clone) child,
 * then reparents that object here. Each Update crossfades track loops by speed band and scales the
 * engine and brake sounds. Muting fades the track loops quickly and forces a seventh source to
 * full volume. The horn methods play the horn without restarting it.
 */
using UnityEngine;
using System.Collections;

public class TrainSoundManager : MonoBehaviour
{
	public float speed, throttle, braking;
	public bool isStation;
	public bool isMute;
	public AudioSource[] TrackSounds;
	public AudioSource engine;
	public AudioSource hornSound;
	public AudioSource brake_sound;
	public AudioSource SparkSound;
	public HornManager hornManger;
	public EngineSoundInfo engineSoundInfo;


	/// <summary>
	/// Each index is a speed band for the track loop of the same index. Update reads only the first
	/// four bands while unmuted.
	/// </summary>
	private float[] min = new float[6]{0.01f, 0.01f, 0.2f, 0.35f, 0.6f, 0.6f};
	private float[] max = new float[6]{0.3f, 0.15f, 0.4f, 0.8f, 0.9f, 1};
	private float[] min_pitch = new float[6]{0.38f, 0.6f, 0.8f, 0.9f, 0.6f, 0.8f};
	private float[] max_pitch = new float[6]{1.45f, 1.2f, 1.15f, 1.38f, 1.4f, 1.1f};
	private float[] volume_map = new float[6]{0.8f, 0.6f, 1, 1, 1, 1};
	
	void Start()
	{
		if (transform.parent.FindChild ("EnginePower(Clone)").FindChild ("EngineSoundObject") != null) {
			engineSoundInfo = transform.parent.FindChild ("EnginePower(Clone)").FindChild ("EngineSoundObject").GetComponent<EngineSoundInfo> ();
		}
		engineSoundInfo.transform.parent = transform;
		engineSoundInfo.transform.localPosition = Vector3.zero;

		engine = engineSoundInfo.engineClip;
		hornSound = engineSoundInfo.hornClip;
		
		
	}
	
	
	void Update()
	{
		if (isMute == false) {
			for(int i=0;i<4;i++) {
				if (speed > min [i] && speed < max [i]) {
					// Example for band 2 at speed 0.3: percent = (0.3-0.2)/0.2 = 0.5. Pitch = 0.8
					// + 0.5*0.35 = 0.975. Volume = (1 - |0.5/3 - 0.1|)*1 ≈ 0.933.
					TrackSounds[i].pitch = getValue(getPercent(speed, min [i], max [i]), min_pitch[i], max_pitch[i]);
					TrackSounds[i].volume = (1 - Mathf.Abs(getPercent(speed, min[i], max[i])/3 - 0.1f))*volume_map[i];
				} else { 
					// Outside its band, a loop loses a quarter of full volume per second.
					// AudioSource clamps volume at zero.
					TrackSounds[i].volume -= Time.deltaTime/4;
				}
			}
			
			engine.volume = engineSoundInfo.min_volume + throttle*engineSoundInfo.volume_factor/3;
			engine.pitch = engineSoundInfo.min_pitch + throttle*engineSoundInfo.pitch_factor*0.05f;
			
			
			if(speed > 0.01f) {
				brake_sound.volume = braking/40;
			} else {
				brake_sound.volume = 0;
				
			}
		} else {
			// This branch indexes TrackSounds up to 6, so the array needs at least seven entries.
			for(int i=0;i<6;i++) {
				TrackSounds[i].volume -= Time.deltaTime*4;
			}
			TrackSounds[6].volume = 1;
		}
	}
	
	public void AIsoundHorn() {
		StartCoroutine (aiHorn());
	}
	
	/// <summary>
	/// Plays the horn once, then ends after one frame.
	/// </summary>
	IEnumerator aiHorn() {
		soundHorn ();
		yield return null;
	}
	
	
	public void soundHorn()
	{
		// Checking isPlaying keeps repeated calls from restarting the clip.
		if(hornSound.isPlaying == false) {
			hornSound.Play();
		}
	}
	
	public void stopHorn() {
		hornSound.Stop();
	}
	
	
	/// <summary>
	/// Gives value's position in [min, max] as a fraction; for example, 0.3 in [0.2, 0.4] gives
	/// 0.5.
	/// </summary>
	public float getPercent(float value, float min, float max) {
		return (value - min) / (max - min);
	}
	
	
	/// <summary>
	/// Inverse of getPercent: maps a fraction back into [min, max].
	/// </summary>
	public float getValue(float percent, float min, float max) {
		return (min + percent*(max - min));
	}
	
	
}
