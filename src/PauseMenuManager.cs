using UnityEngine;

public class PauseMenuManager : MonoBehaviour {
	public GameObject pause_btn;

	public void Init() {
	}

	public void MyUpdate() {
	}
}
