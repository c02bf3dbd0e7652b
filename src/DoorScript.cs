/*
 * Slides a door in two straight stages, using coroutines started by the O and C keys or by
 * OpenDoor and CloseDoor. Opening shifts x by 0.04 and then y by 0.53. Closing moves y first and
 * then x, each in the opposite direction, so a close undoes the matching open. clockwise and right
 * choose the signs of the two moves. Motion advances per frame, not per second, so how long it
 * takes depends on the frame rate.
 */
using UnityEngine;
using System.Collections;

public class DoorScript : MonoBehaviour {

	public bool clockwise;
	public bool right;
	/// <summary>
	/// Per-frame step for the y move; the x move uses a fifth of it.
	/// </summary>
	public float speed;

	/// <summary>
	/// Captured at the start of each routine, and every target is measured from it. Each open or
	/// close is therefore relative to where the door stands at that moment, not to a fixed rest
	/// point.
	/// </summary>
	Vector3 initPos;

	// Use this for initialization
	void Start () {
		// Overrides any value set in the Inspector. With 0.01, x moves 0.002 per frame, about 20
		// frames for 0.04, and y takes about 53 frames for 0.53.
		speed = 0.01f;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.O)){
			Debug.Log("open");
			OpenDoor();
		}else if(Input.GetKeyDown(KeyCode.C)){
			CloseDoor();
		}
	}

	/// <summary>
	/// An exception caught here is passed to FeatureManager.handleException as its stack trace, and
	/// that method reports only the first one per run.
	/// </summary>
	public void OpenDoor(){
		try{
			StartCoroutine(OpenDoorRoutine());
		}catch(System.Exception e){
			FeatureManager.handleException(e.StackTrace);
		}
	}

	public void CloseDoor(){
		try{
			StartCoroutine(CloseDoorRoutine());
		}catch(System.Exception e){
			FeatureManager.handleException(e.StackTrace);
		}
	}

	/// <summary>
	/// clockwise with right moves x down then y up, and clockwise without right moves x up then y
	/// down. Counter-clockwise keeps the x direction and flips only the y direction.
	/// </summary>
	IEnumerator OpenDoorRoutine(){
		initPos = transform.localPosition;
		if(clockwise){
			if(right){
				// Keeps stepping until x passes the target; starting at x 1.0, it runs while x is
				// above 0.96.
				while(transform.localPosition.x > initPos.x - 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x - speed/5f, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				// The loop can overshoot by up to one step, so the axis is snapped to the exact
				// target before the next stage. Every later stage repeats this pattern.
				transform.localPosition = new Vector3(initPos.x - 0.04f, transform.localPosition.y, transform.localPosition.z);
				while(transform.localPosition.y < initPos.y + 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y + 0.53f, transform.localPosition.z);
			}else{
				while(transform.localPosition.x < initPos.x + 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x + speed/5f, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(initPos.x + 0.04f, transform.localPosition.y, transform.localPosition.z);
				while(transform.localPosition.y > initPos.y - 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y - 0.53f, transform.localPosition.z);
			}
		}if(!clockwise){
			if(right){
				while(transform.localPosition.x > initPos.x - 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x - speed/5f, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(initPos.x - 0.04f, transform.localPosition.y, transform.localPosition.z);
				while(transform.localPosition.y > initPos.y - 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y - 0.53f, transform.localPosition.z);
			}else{
				while(transform.localPosition.x < initPos.x + 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x + speed/5f, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(initPos.x + 0.04f, transform.localPosition.y, transform.localPosition.z);
				while(transform.localPosition.y < initPos.y + 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y + 0.53f, transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Runs the open moves backwards: y first, then x, each with the opposite sign. For example,
	/// clockwise with right moves y down 0.53 and then x up 0.04.
	/// </summary>
	IEnumerator CloseDoorRoutine(){
		initPos = transform.localPosition;
		if(clockwise){
			if(right){
				while(transform.localPosition.y > initPos.y - 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y - 0.53f, transform.localPosition.z);
				while(transform.localPosition.x < initPos.x + 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x + speed/5f, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(initPos.x + 0.04f, transform.localPosition.y, transform.localPosition.z);
			}else{
				while(transform.localPosition.y < initPos.y + 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y + 0.53f, transform.localPosition.z);
				while(transform.localPosition.x > initPos.x - 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x - speed/5f, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(initPos.x - 0.04f, transform.localPosition.y, transform.localPosition.z);
			}
		}if(!clockwise){
			if(right){
				while(transform.localPosition.y < initPos.y + 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y + 0.53f, transform.localPosition.z);
				while(transform.localPosition.x < initPos.x + 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x + speed/5f, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(initPos.x + 0.04f, transform.localPosition.y, transform.localPosition.z);
			}else{
				while(transform.localPosition.y > initPos.y - 0.53f){
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - speed, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(transform.localPosition.x, initPos.y - 0.53f, transform.localPosition.z);
				while(transform.localPosition.x > initPos.x - 0.04f){
					transform.localPosition = new Vector3(transform.localPosition.x - speed/5, transform.localPosition.y, transform.localPosition.z);
					yield return null;
				}
				transform.localPosition = new Vector3(initPos.x - 0.04f, transform.localPosition.y, transform.localPosition.z);
			}
		}
	}
}
