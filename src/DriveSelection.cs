/*
 * Screen with two buttons that choose how to drive: index 0 leaves for the express menu and index
 * 1 for engine selection. DrawScreen wires the top bar's back button and both buttons through
 * Init. The back button and Escape return to the main menu, and ClearScreen hides the top bar and
 * removes every listener it added.
 */
using UnityEngine;
using UnityEngine.UI;

public class DriveSelection : MonoBehaviour {
	public TopBar topBar;
	public Button[] btns = new Button[2];

	public void Init() {
		
		TopBarItems();
		for (int i = 0; i < 2; i++) {
			btns[i].onClick.RemoveAllListeners();
			// Copied on each pass so every listener keeps its own index rather than sharing the
			// loop variable.
			int temp = i;
			btns[i].onClick.AddListener(delegate() {
				ButtonClicked(temp);
			});


		}
	}

	public void Update() {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			BackButton();
		}
	}

	public void BackButton() {
		topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
		ClearScreen ();
		MenuITS.uiManager.DrawMenu (MenuType.mainMenu);
	}
		
	public void TopBarItems() {
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);

		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(delegate() {

			BackButton();

		});
	}

	public void DrawScreen()
	{
		Init();
		gameObject.SetActive(true);
	}

	public void ClearScreen()
	{
		topBar.gameObject.SetActive(false);
		gameObject.SetActive(false);
		for (int i = 0; i < 2; i++) {
			btns[i].onClick.RemoveAllListeners();
		}
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	public void ButtonClicked(int index)
	{
		switch (index) {
		case 0:
			ClearScreen ();
			MenuITS.uiManager.DrawMenu (MenuType.express);
			break;
		case 1:
			ClearScreen();
			MenuITS.uiManager.DrawMenu (MenuType.EngineSelectionMenu);
			break;
		default:
			break;
		}
	}


}
