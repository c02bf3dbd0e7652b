/*
 * A top bar whose back object RouteSelectionMenu clears and rewires each draw.
 */
using UnityEngine;

public class TopBar : MonoBehaviour {
	public GameObject back;
}
