/*
 * Runs a random lightning effect on this object's Light. Awake picks the first strike and Update
 * runs a small state machine each frame: while the light is on it fades, then switches off and
 * either waits a short cooldown for the next flash of the same strike or picks a new strike. Any
 * exception is passed as a stack trace to FeatureManager.handleException.
 */
using System;
using UnityEngine;

public class Lightning : MonoBehaviour {
	
	public float MinLightningTimeDistance = 5;
	public float MaxLightningTimeDistance = 25;
	public float MinLightningFlashLength = 0.2f;
	public float MaxLightningFlashLength = 0.8f;
	public int MaxLightningFlashes = 2;
	public float MinFlashTimeDistance = 0.3f;
	public float MaxFlashTimeDistance = 0.6f;
	public float FlashStartIntensity = 1.5f;

	private float lastTime = 0;
	private float CurrentFlashLength = 0;
	private float NextLightningTime = 0;
	private int NextLightningFlashes = 0;
	private float NextLightningLength = 0;
	private float FlashCooldown = 0;
	private float FlashIntensityStep = 0;

	public System.Collections.Generic.List<AudioClip> LightningSounds;

	void Start () {

	}

	void Awake()
	{
		try
		{
			GenerateLightning();
		}
		catch (Exception exc)
		{
			FeatureManager.handleException(exc.StackTrace);
		}
	}

	public void GenerateLightning()
	{
		// The time is absolute in Time.time seconds: a roll of 12 at Time.time 100 fires at 112.
		NextLightningTime = UnityEngine.Random.Range(MinLightningTimeDistance, MaxLightningTimeDistance) + Time.time;
		NextLightningLength = UnityEngine.Random.Range(MinLightningFlashLength, MaxLightningFlashLength);
		// Integer Range excludes its upper bound, so the +1 gives 1 to MaxLightningFlashes
		// inclusive; with 2, one or two flashes.
		NextLightningFlashes = UnityEngine.Random.Range(1, MaxLightningFlashes+1);
	}

	// Update is called once per frame
	void Update () {
		try
		{
			// The light's enabled flag is the state: on means a flash is fading, off means
			// waiting.
			if (GetComponent<Light>().enabled)
			{
				CurrentFlashLength+=Time.deltaTime;
				if(CurrentFlashLength >= NextLightningLength)
				{
					CurrentFlashLength = 0;
					GetComponent<Light>().enabled = false;
					NextLightningFlashes--;
					if(NextLightningFlashes==0)
					{
						GenerateLightning();
					}
					else
					{
						FlashCooldown = UnityEngine.Random.Range(MinFlashTimeDistance, MaxFlashTimeDistance);
					}
				}
				else
				{
					GetComponent<Light>().intensity -= FlashIntensityStep * Time.deltaTime;
				}
			}
			else 
			{
				// A positive cooldown means the strike still has flashes left; otherwise the wait
				// is for NextLightningTime.
				if(FlashCooldown > 0)
				{
					FlashCooldown -= Time.deltaTime;
					if(FlashCooldown <= 0)
					{
						StartLightning();
					}
				}
				else
				{
					if (Time.time >= NextLightningTime)
					{
						StartLightning();
					}
				}
			}
		}
		catch (Exception exc)
		{
			FeatureManager.handleException(exc.StackTrace);
		}
	}

	private void StartLightning()
	{
		// The step makes the intensity reach zero as the flash ends: start 1.5 and length 0.5 give
		// 3 per second, so 1.5 - 3 * 0.5 = 0.
		FlashIntensityStep = FlashStartIntensity/NextLightningLength;
		GetComponent<Light>().intensity = FlashStartIntensity;
		GetComponent<Light>().enabled = true;
		if(LightningSounds != null && LightningSounds.Count>0)
		{
			AudioSource.PlayClipAtPoint(LightningSounds[UnityEngine.Random.Range(0, LightningSounds.Count)], Camera.main.transform.position);
		}
	}
}
