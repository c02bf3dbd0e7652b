/*
 * Keeps UI labels tagged StaticLabels translated. Init reads the saved language from PlayerPrefs,
 * and findStaticText records each label's text as its lookup key. changeLanguage then rewrites
 * every label through the shared Language object. All of this state is static, so every instance
 * shares one label set. Init must run before the static translate methods, or LMan is still null.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLanguage : MonoBehaviour {
	public string languageFile;
	private static Text[] tempLabelUI;
	private static string[] permanentLabel;
	public static Language LMan;
	private static string currentLang;
	public static int length;
	
	public bool Init() {
		currentLang = PlayerPrefs.GetString("Language");
		LMan = new Language(string.Empty, currentLang, false);
		
		findStaticText();
		return true;
	}

	public void findStaticText() {
		length = GameObject.FindGameObjectsWithTag("StaticLabels").Length;

		tempLabelUI = new Text[length];
		permanentLabel = new string[length];
		if(length != 0) {
			for(int i=0;i<length;i++) {
				// A tagged object without a Text component leaves a null slot, and changeLanguage
				// skips it.
				if(GameObject.FindGameObjectsWithTag("StaticLabels")[i].GetComponent<Text>()) {
					tempLabelUI[i] = GameObject.FindGameObjectsWithTag("StaticLabels")[i].GetComponent<Text>();
					// The untranslated text is kept as the key, so each language switch translates
					// from it rather than from an already translated string.
					permanentLabel[i] = tempLabelUI[i].text;
				}
			}
		}
		
		changeLanguage();
	}
	
	public void chooseLanguage(GameObject g)
	{
		PlayerPrefs.SetString("Language", g.name);
		currentLang = g.name;
		LMan.setLanguage(string.Empty, currentLang);
		changeLanguage();
		
	}

	public static void changeLanguage() {
		for(int i=0;i<tempLabelUI.Length;i++) {
			if(tempLabelUI[i] != null) {
				tempLabelUI[i].text = LMan.getString(permanentLabel[i]);
			}
		}
	}
	
	public static string translate(string text) {
		// Unlike messageTranslate, this reapplies the current language before the lookup.
		LMan.setLanguage(string.Empty, currentLang);
		return LMan.getString(text);
	}
	
	public static string messageTranslate(string text) {
		return LMan.getString(text);
	}
}
