using UnityEngine;

/// <summary>
/// The views of the player's train: camera n sits at the engine model's "campos" n (0 the driver's
/// cab) and is on when the Options pref "camera" n is 1. Also hands out the engine's lights.
/// </summary>
public class CameraControls : MonoBehaviour {
	public static int cameraEnabledCount;
	public static GameObject cabinLight, headLight, ultralightBeam;
	public int CamCount;
	public GameObject train_player;
	public const int cameras = 9;

	public void Init() {
		Transform engine = train_player.transform.GetChild(0);
		cabinLight = engine.FindChild("cabinlight").gameObject;
		headLight = engine.FindChild("headlight").gameObject;
		ultralightBeam = engine.FindChild("UltralightBeam").gameObject;
		cameraEnabledCount = 0;
		for (int i = 0; i < cameras; i++) {
			if (PlayerPrefs.GetInt("camera" + i) == 1) {
				cameraEnabledCount++;
			}
		}
		CamCount = 0;
		PlaceCamera();
	}

	/// <summary>
	/// Moves to the next enabled camera after the current one.
	/// </summary>
	public void NextCamera() {
		do {
			CamCount = (CamCount + 1) % cameras;
		} while (PlayerPrefs.GetInt("camera" + CamCount) != 1);
		PlaceCamera();
	}

	void PlaceCamera() {
		Transform pos = train_player.transform.GetChild(0).FindChild("campos" + CamCount);
		foreach (Transform view in new Transform[] { Camera.main.transform, Game.RenderTrainCamParent.transform }) {
			view.parent = pos;
			view.localPosition = Vector3.zero;
			view.localRotation = Quaternion.identity;
		}
	}
}
