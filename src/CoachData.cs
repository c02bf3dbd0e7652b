/*
 * Component that only exposes a public integer array named percentage.
 */
using UnityEngine;

public class CoachData : MonoBehaviour {

    public int[] percentage;

}
