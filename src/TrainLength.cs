using UnityEngine;

/// <summary>
/// Length and wheel offsets of one engine or coach model.
/// </summary>
public class TrainLength : MonoBehaviour {

    public enum CoachType
    {
        engine,
        passenger,
        goods
        

    }

    public float length;
    public int category;

    /// <summary>
    /// Filled in by TrainManager as 10% and 90% of length, with offset equal to the first wheel.
    /// </summary>
    public float wheel_pos1, wheel_pos2, offset;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
