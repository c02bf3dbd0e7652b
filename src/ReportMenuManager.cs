using UnityEngine;

public class ReportMenuManager : MonoBehaviour {
	public void Init() {
	}
}
