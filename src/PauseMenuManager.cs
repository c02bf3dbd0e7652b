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
		menu_btn.onClick.AddListener(() => { Time.timeScale = 1; Application.LoadLevel("Menu"); });
	}

	public void MyUpdate() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Pause(!pauseMenu.activeSelf);
		}
	}

	// Nothing in the scene moves while paused; with time stopped the train's sounds cannot fade
	// out, so the listener is silenced as the loading screen does.
	void Pause(bool paused) {
		pauseMenu.SetActive(paused);
		Time.timeScale = paused ? 0 : 1;
		AudioListener.volume = paused ? 0 : 1;
		Game.playerTrainManager.soundManager.isMute = paused;
	}
}
