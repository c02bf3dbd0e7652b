using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the frames counted in each second of game time.
/// </summary>
public class CheckFrameRate : MonoBehaviour {
	public Text fpsText;
	int frames;
	float since;

	void Update() {
		frames++;
		since += Time.deltaTime;
		if (since >= 1) {
			fpsText.text = frames + " FPS";
			frames = 0;
			since = 0;
		}
	}
}
