using System.Collections.Generic;
using UnityEngine;

public class TrackSetData : MonoBehaviour {

    /// <summary>
    /// Station ids tied to this track set.
    /// </summary>
    public List<int> stationIDs = new List<int>();
   
    
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
