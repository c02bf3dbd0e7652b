using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The throttle lever (notches 0 to 10) and the brake lever (0 to 100) on the HUD.
/// </summary>
public class AccBrakeControls : MonoBehaviour {
	public GameObject accelerator;
	public Slider brake;
	public int accCounter;
	public int brakeCounter;

	public void Init() {
		accCounter = 0;
		brakeCounter = 0;
		autoShaftMovement();
	}

	/// <summary>
	/// Reads the levers as the player left them.
	/// </summary>
	public void MyUpdate() {
		accCounter = (int)accelerator.GetComponent<Slider>().value;
		brakeCounter = (int)brake.value;
	}

	/// <summary>
	/// Moves the levers to the counters that the game set.
	/// </summary>
	public void autoShaftMovement() {
		accelerator.GetComponent<Slider>().value = accCounter;
		brake.value = brakeCounter;
	}
}
