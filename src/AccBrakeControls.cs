using UnityEngine;

public class AccBrakeControls : MonoBehaviour {
	public GameObject accelerator;
	public int accCounter;
	public int brakeCounter;

	public void Init() {
	}

	public void MyUpdate() {
	}

	public void autoShaftMovement() {
	}
}
