using UnityEngine;

public class MessageSystem : MonoBehaviour {
	public void messageQueue(int message) {
	}
}
