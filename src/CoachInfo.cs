/*
 * Lists the CoachClass components of the coaches in one array.
 */
using UnityEngine;

public class CoachInfo : MonoBehaviour {
	public CoachClass[] coachClass;
}
