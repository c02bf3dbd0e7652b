/*
 * Slides this object, kept as the static sidebar, left to x = -180 after a run of frames without a
 * press, and back to x = 0 when the left eighth of the screen is pressed. Both coroutines share
 * isSidebarHiding, and each loop exits once the other flips it, so a new show cuts off a running
 * hide and the reverse.
 */
using System.Collections;
using System;
using UnityEngine;

public class AutoHide : MonoBehaviour {
	public static int sidebarcount;
	public static GameObject sidebar = null;
	public static bool isSidebarHiding ;
	float right = 0;
	float left = -180;

	void  Start () {
		// Destroy takes effect at the end of the frame, so the rest of Start still runs even when
		// the pref is 0.
		if (PlayerPrefs.GetInt ("gameplay3") == 0) {
			Destroy (this.GetComponent<AutoHide>());
		} 
		sidebar = this.gameObject;
		try {
			isSidebarHiding = false;
			sidebarcount = 1;
		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace);
		}
	}
	
	void  Update () {
		try {
			sidebarcount++;
			if (Input.GetMouseButton(0)) {
				if (Input.mousePosition.x < Screen.width /8) {
					sidebarcount=1;
					if(isSidebarHiding){
						StartCoroutine(ShowSideBar());
					}
				}
			}
			// Each left-edge press resets the count to 1, so the hide starts 399 frames after the
			// last press: a press at count 1 triggers the hide at count 400.
			if (sidebarcount%400==0 && isSidebarHiding==false) {
				StartCoroutine(HideSideBar());
			}			
		} catch (Exception e) {
			FeatureManager.handleException (e.StackTrace);
		}
	}

	IEnumerator HideSideBar() {
		isSidebarHiding=true;
		while (sidebar.transform.localPosition.x>left && isSidebarHiding==true) {			
				sidebar.transform.localPosition = new Vector3 (sidebar.transform.localPosition.x -700* Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);
			yield return null;
		}
		// The snap to the end position is skipped if a show interrupted the slide.
		if (isSidebarHiding) sidebar.transform.localPosition =new Vector3(-180,0,0);
		yield return null;
	}

	IEnumerator ShowSideBar() {
		isSidebarHiding=false;
		while (sidebar.transform.localPosition.x<right && isSidebarHiding==false) {
			sidebar.transform.localPosition = new Vector3 (sidebar.transform.localPosition.x + 1200*Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);
			yield return null;
		}
		sidebar.transform.localPosition =Vector3.zero;
		yield return null;
	}
}
