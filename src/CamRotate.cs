/*
 * Turns this object with one-finger drags, adding touch deltas scaled by the speed fields to yaw x
 * and pitch y, and ignores drags in the right sixth of the screen. Pitch is always clamped. Yaw is
 * clamped only while CamCount is 0, with the lower limit set to the campos0 child's yaw minus 15
 * degrees.
 */
using UnityEngine;

public class CamRotate : MonoBehaviour {
	public static CameraControls cameraControl;
	public float xSpeed = 80.0f;
	public float ySpeed = 40.0f;	
	public float yMinLimit;
	public float yMaxLimit;
	public float xMinLimit;
	public float xMaxLimit;
	Touch touch;
	float x = 0.0f;
	float y = 0.0f;
	void Awake () {
	}	
	void Update () {

		if (Input.touchCount == 1 ) {			
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				if(Input.mousePosition.x <Screen.width/1.2f) {
					touch = Input.GetTouch(0);					
					x += touch.deltaPosition.x * xSpeed * 0.5f * Time.fixedDeltaTime;
					y -= touch.deltaPosition.y * ySpeed * 0.5f * Time.fixedDeltaTime;
				}
			}
		}
		
		if (Game.inputController.cameracontrols.CamCount == 0) {
			xMinLimit =Game.inputController.cameracontrols.train_player.transform.GetChild(0).FindChild("campos0").localEulerAngles.y-15;
			xMinLimit =Game.inputController.cameracontrols.train_player.transform.GetChild(0).FindChild("campos0").localEulerAngles.y-15;		
			x = ClampAngle(x, xMinLimit, xMaxLimit);
			y = ClampAngle(y, yMinLimit, yMaxLimit);		
		}

		y = ClampAngle(y, yMinLimit, yMaxLimit);

		Quaternion rotation = Quaternion.Euler(y, x, 0);
		transform.localRotation = rotation;
	}
	
	/// <summary>
	/// Wraps the angle by at most one turn before clamping, so -370 becomes -10 and is then held
	/// within min and max.
	/// </summary>
	float ClampAngle(float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		
		return Mathf.Clamp(angle, min, max);
	}
}
