using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the HUD messages one after another, each for three seconds: message n is the child named
/// "message" n.
/// </summary>
public class MessageSystem : MonoBehaviour {
	Queue<int> queue = new Queue<int>();

	public void messageQueue(int message) {
		queue.Enqueue(message);
		if (queue.Count == 1) {
			StartCoroutine(ShowMessages());
		}
	}

	IEnumerator ShowMessages() {
		while (queue.Count > 0) {
			GameObject message = transform.FindChild("message" + queue.Peek()).gameObject;
			message.SetActive(true);
			yield return new WaitForSeconds(3);
			message.SetActive(false);
			queue.Dequeue();
		}
	}
}
