using UnityEngine;

/// <summary>
/// Places a model between its two reference points, facing from the second to the first.
/// </summary>
public class PhysicalPosition : MonoBehaviour {
	public GameObject[] reference = new GameObject[2];

	void LateUpdate() {
		Vector3 front = reference[0].transform.position;
		Vector3 back = reference[1].transform.position;
		transform.position = (front + back) / 2;
		if (front != back) {
			transform.rotation = Quaternion.LookRotation(front - back);
		}
	}
}
