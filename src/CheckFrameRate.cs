using UnityEngine;

public class CheckFrameRate : MonoBehaviour {
}
