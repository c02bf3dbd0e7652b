/*
 * Loops the first AudioSource forever: it waits 5 seconds, plays the clip, polls once a second
 * until it ends, and repeats until OnDestroy stops the coroutine.
 */
using UnityEngine;
using System.Collections;

public class AmbientStationSound : MonoBehaviour {
	public AudioSource[] anouncement=new AudioSource[1]; // 0 - train aprroach
	private Coroutine soundRoutine;
	void Start(){
		soundRoutine=StartCoroutine (Sound ());	
	}
	void Update(){}
	IEnumerator Sound(){	
		while (true) {			
			yield return new WaitForSeconds(5);
			anouncement[0].Play ();
			while (anouncement[0].isPlaying) {
				yield return new WaitForSeconds(1);
			}
		}
	}
	void OnDestroy(){
		if (soundRoutine != null) {
			StopCoroutine (soundRoutine);
		}
	}
}
