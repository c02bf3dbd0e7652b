using UnityEngine;

public class CameraControls : MonoBehaviour {
	public static int cameraEnabledCount;
	public static GameObject cabinLight, headLight, ultralightBeam;
	public int CamCount;
	public GameObject train_player;

	public void Init() {
	}

	public void NextCamera() {
	}
}
