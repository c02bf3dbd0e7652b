using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sounds the train's horn from the moment the button is pressed until it is let go.
/// </summary>
public class HornButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public void OnPointerDown(PointerEventData eventData) {
		Game.inputController.HornBtnFunc();
	}

	public void OnPointerUp(PointerEventData eventData) {
		Game.playerTrainManager.soundManager.stopHorn();
	}
}
