using UnityEngine;

/// <summary>
/// Holds per-section data for the track.
/// </summary>
public class TrackSet : MonoBehaviour {
	public GameObject[] high_terrains; //high resolutions of terrains of part of tracks.Using for macro level
	public int[] sectors;                           //towns with their trackset no.. no opf hours each one has to run,,,,(solallpur 6, gonda 7 in this like this)
	public int[] stations;                     //track number for which town are there near terrain(can have multiple)(terrain contains town)?
	                                      
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
