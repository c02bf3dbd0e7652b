using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause button and its menu: resume, or leave the drive for the main menu. Escape pauses too.
/// </summary>
public class PauseMenuManager : MonoBehaviour {
	public GameObject pause_btn;
	public GameObject pauseMenu;
	public Button resume_btn, menu_btn;

	public void Init() {
		pauseMenu.SetActive(false);
		pause_btn.GetComponent<Button>().onClick.AddListener(() => { Pause(true); });
		resume_btn.onClick.AddListener(() => { Pause(false); });
		menu_btn.onClick.AddListener(() => { Application.LoadLevel("Menu"); });
	}

	public void MyUpdate() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Pause(!pauseMenu.activeSelf);
		}
	}

	// The train's sounds are muted while paused.
	void Pause(bool paused) {
		pauseMenu.SetActive(paused);
		Game.playerTrainManager.soundManager.isMute = paused;
	}
}
