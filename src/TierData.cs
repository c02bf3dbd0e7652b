using UnityEngine;

public class TierData : MonoBehaviour {
	public int min_cars;
	public int max_cars;

	public void Init() {
	}
}
