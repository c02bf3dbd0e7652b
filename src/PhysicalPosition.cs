using UnityEngine;

/// <summary>
/// Places a model between its two reference points.
/// </summary>
public class PhysicalPosition : MonoBehaviour {
	public GameObject[] reference = new GameObject[2];
}
