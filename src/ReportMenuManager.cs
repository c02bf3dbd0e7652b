using UnityEngine;

/// <summary>
/// The journey report, hidden while driving.
/// </summary>
public class ReportMenuManager : MonoBehaviour {
	public GameObject reportMenu;

	public void Init() {
		reportMenu.SetActive(false);
	}
}
