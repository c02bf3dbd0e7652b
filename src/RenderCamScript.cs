/*
 * Carries rendercam; GameController stores this component in Game.renderCamScript.
 */
using UnityEngine;

public class RenderCamScript : MonoBehaviour {
	public GameObject rendercam;
}
