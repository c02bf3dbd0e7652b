using UnityEngine;

public class HornButton : MonoBehaviour {
}
