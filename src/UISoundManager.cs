/*
 * Start caches this object's AudioSources in the static AS array, stores the saved "engineV"
 * preference in volumeFactor (0 when it was never saved), and then calls volumeControl(1).
 */
using UnityEngine;


public class UISoundManager : MonoBehaviour {

	public static UnityEngine.GameObject SoundObject;
	public static float engineVol;
	public static float volumeFactor;
	public static UnityEngine.AudioSource[] AS = new UnityEngine.AudioSource[6]; 
	int savedEngineVolume = 5;



	// Use this for initialization
	void Start () {
		SoundObject = gameObject;
		AS = SoundObject.GetComponents<UnityEngine.AudioSource> ();
		savedEngineVolume = PlayerPrefs.GetInt ("engineV");
		volumeFactor = savedEngineVolume;

		volumeControl (1);

    }

    /// <summary>
    /// Level 0 gives an engine volume of 0.05; any other level gives 0.3.
    /// </summary>
    public static void volumeControl(int level)
    {
        

        if (level == 0)
        {
            engineVol = 0.05f;

        }
        else
        {
            engineVol = 0.3f;
        }
    }
}
