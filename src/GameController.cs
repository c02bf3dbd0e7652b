using UnityEngine;

public class GameController : MonoBehaviour {
	public static TrackManager trackManager;
}
