/*
 * Drives an options screen of tabbed sub-menus, where ActivateScreen shows one panel, hides the
 * others and recolours the tab buttons. DrawScreen calls Init, which wires the shared top bar's
 * back button, hides the bottom bar, binds tab and control listeners and loads saved values, then
 * opens the gameplay tab. Settings go straight to PlayerPrefs under keys such as "gameplay"+row,
 * "graphics", "sound"+index, "camera"+index and "LANGUAGESELECTIONINSIDE". Toggle choices slide a
 * selector marker through the MoveSelect coroutine, guarded by per-selector busy flags.
 * Coming-soon and credits text arrive through a ComingSoonFeature component added on demand; its
 * handler fills the text, sizes the scroll area and destroys the component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour {

    public TopBar topBar;
    public GameObject[] menus;
    public GameObject creditMenu;
    /// <summary>
    /// Set by ActivateScreen to the tab it last showed.
    /// </summary>
    public OptionsMenuType currentOptionMenu;

    //Tutorial Menu
    public GameObject Option_Bg;
    public GameObject Option_Icon;
    public GameObject Option_text;
    public Transform optionMenu;
    public bool Bg_Moving = false;

    //Main Menu
    public Button[] main_btns = new Button[8];
    /// <summary>
    /// Indexed by OptionsMenuType value for the first eight tabs, in step with main_btns.
    /// </summary>
    public bool[] menu_lock = new bool[8];


    /// <summary>
    /// These values double as indices into menus, main_btns and menu_lock, so their order must
    /// match how those arrays are filled in the scene; main is index 8.
    /// </summary>
    public enum OptionsMenuType
    {
        gameplay,
        graphics,
        audio,
        camera,
        google_play,
        language,
        coming_soon,
        support,
        main,
    }

    //Advanced Menu
    public GameObject[] advanced_btns1 = new GameObject[7];
    public GameObject[] advanced_btns2 = new GameObject[7];
    public GameObject[] advanced_btns_select = new GameObject[7];

    /// <summary>
    /// One busy flag per gameplay row, true while MoveSelect is sliding that row's marker.
    /// </summary>
    public bool[] advanced_is_selecting = new bool[7];

    //Graphic menu

    public GameObject[] graphicsObject = new GameObject[3];
    /// <summary>
    /// Busy flag for the single graphics selector marker, set and cleared by MoveSelect.
    /// </summary>
    public bool graphicsElement = false;
    public GameObject graphics_btns_select;

    public GameObject[] lanuageObject = new GameObject[2];
    public GameObject language_btns_select;
    /// <summary>
    /// Busy flag for the language selector marker, handled the same way as graphicsElement.
    /// </summary>
    public bool languageElement = false;

    //Sound Menu
    public Button csRefresh;
    public GameObject advanced_btn3;
    public GameObject engine_volume;
    public GameObject master_volume;
    public Text engine_volume_value;
    public Text sound_volume_value;

    //Camera Menu
    public enum CameraMenu
    {
        driver,
        cabin,
        front,
        reverse,
        pantograph,
        orbit,
        birds_eye,
        signal,
        passenger,
    }
    public GameObject[] camera_toggles;

    //Coming Soon Menu
    public GameObject cominSoon_container;
    public Text comingSoon_title;
    public Text update_text;
    public Text features_text;
    public Text release_text;
    public Image ScrollImage;
    public Image ScrollBackground;
    public GameObject scrollBar;

    public GameObject credits_Container;
    public Text CreditsText;
    public Image CreditsScrollImage;
    public Image CreditsScrollBackground;
    public GameObject CreditsScrollBar;

    //Support Menu
    public GameObject[] support_btns;

    /// <summary>
    /// SupportSelectBtn works on raw indices 0 to 6 of support_btns, not on these values.
    /// </summary>
    public enum SupportMenu
    {
        report_an_issue,
        coming_soon,
        like,
        more_games,
        rate_it
    }

    public void Init()
    {
        Bg_Moving = true;
        TopBarItems();

        MenuITS.uiManager.bottomBar.SetActive(false); // So many animations, makes topbar invisible, so this has to be hidden.

        // Every tab is unlocked first, then google_play is locked. A locked tab gets no click
        // listener, and ActivateScreen dims its label and icon.
        for (int j = 0; j < 8; j++) menu_lock[j] = false;
        menu_lock[(int)OptionsMenuType.google_play] = true;

        // i is a per-pass copy, so each listener opens its own tab rather than the loop's final
        // value.
        for (int j = 0; j < 8; j++)
        {
            int i = j;
            if (!menu_lock[j])
            {
                main_btns[j].onClick.RemoveAllListeners();
                main_btns[j].onClick.AddListener(() => {
                    ActivateScreen((OptionsMenuType)i);
                });
            }
        }

        menus[(int)OptionsMenuType.main].SetActive(true);
        // Graphic + GamePlay + Sound + Camera Menu + Advanced menu
        AdvancedMenuInit();
        GraphicsSelectionInit();
        SoundMenuInit();
        CameraMenuInit();
        SupportMenuInit();
        LanguageInit();
    }

    public void Update()
    {
        // So the user can take advantage of the phone back button
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Call Back Button
            BackButton();
        }
    }

    public void TopBarItems()
    {
        // The top bar is shared with other menus, so its back listener is replaced rather than
        // added to.
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);

        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(() => {
            BackButton();
        });
    }

    public void BackButton()
    {
        // From credits, back returns to the support tab instead of leaving; otherwise the screen
        // closes, the main menu is drawn and the back listener is dropped.
        if (creditMenu.activeInHierarchy)
        {
            ActivateScreen(OptionsMenuType.support);
        }
        else
        {
            ClearScreen();
            MenuITS.uiManager.DrawMenu(MenuType.mainMenu);
            topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Init must run first because ActivateScreen reads menu_lock and the bound controls that Init
    /// prepares.
    /// </summary>
    public void DrawScreen()
    {
        Init();
        gameObject.SetActive(true);
		ActivateScreen(OptionsMenuType.gameplay);
    }

    public void ClearScreen()
    {
        topBar.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: ActivateScreen(OptionsMenuType.audio) hides the lower panels, shows menus[2], tints
    /// main_btns[2] with selectionColor and re-saves both volumes from the current slider values.
    /// </summary>
    public void ActivateScreen(OptionsMenuType menu)
    {
        int type = (int)menu;
        currentOptionMenu = menu;

        // Only the first menus.Length - 2 panels are hidden and reset here; the last two entries
        // are left as they are.
        for (int j = 0; j < menus.Length - 2; j++)
        {
            menus[j].SetActive(false);

            //Main Menu Button Effect
            if (menu_lock[j] == false)
            {
                main_btns[j].GetComponent<Image>().color = MenuITS.uiManager.unselectionColor;
            }
            else
            {
                main_btns[j].GetComponent<Image>().color = MenuITS.uiManager.unselectionColor;
                // Each locked j needs children named "name"+j under Option_text and "icon"+j under
                // Option_Icon.
                Option_text.transform.FindChild("name" + j).GetComponent<Text>().color = new Color32(1, 1, 1, 50);
                Option_Icon.transform.FindChild("icon" + j).GetComponent<Image>().color = new Color32(1, 1, 1, 50);
            }
        }

        // Credits live over the support area and are hidden on any tab change; BackButton checks
        // this object to tell whether credits are open.
        creditMenu.SetActive(false);
        menus[type].SetActive(true);
        //Main Menu Button Effect
        main_btns[type].GetComponent<Image>().color = MenuITS.uiManager.selectionColor;

        // Each tab replays its saved state: gameplay rows 0 to 5 re-save and re-animate from
        // "gameplay"+j, which PlayerPrefs returns as 0 when unset.
        if (menu == OptionsMenuType.gameplay)
        {
            for (int j = 0; j < 6; j++)
            {
                AdvancedSelectBtn(j, PlayerPrefs.GetInt("gameplay" + j));
            }
        } else if (menu == OptionsMenuType.graphics)
        {
            // The saved index is passed as both index and toggle, so stop 0, 1 or 2 sends the
            // marker to pos1, pos2 or pos3.
            GraphicSelectionBtn(PlayerPrefs.GetInt("graphics"), PlayerPrefs.GetInt("graphics"));
        } else if (menu == OptionsMenuType.audio)
        {
            for (int j = 0; j < 2; j++)
            {
                SoundSelectBtn(j);
            }
        } else if (menu == OptionsMenuType.camera)
        {
            // Camera rows re-save from each toggle's current isOn state.
            for (int j = 0; j < 9; j++)
            {
                CameraSelectBtn(j);
            }
        } else if (menu == OptionsMenuType.coming_soon)
        {
            ComingSoonSelectBtn();
        } else if (menu == OptionsMenuType.language) {
            // Language follows the same pattern as graphics with two stops, and
            // LanguageSelectionBtn also reapplies the language.
            LanguageSelectionBtn(PlayerPrefs.GetInt("LANGUAGESELECTIONINSIDE"), PlayerPrefs.GetInt("LANGUAGESELECTIONINSIDE"));
        }
    }

    public void AdvancedMenuInit()
    {
        for (int j = 0; j < 6; j++) {
            advanced_is_selecting[j] = false;
            // A copy per pass, so each listener captures its own row index.
            int i = j;

            advanced_btns1[i].GetComponent<Button>().onClick.RemoveAllListeners();
            advanced_btns1[i].GetComponent<Button>().onClick.AddListener(delegate {
                AdvancedSelectBtn(i, 0);
            });

            advanced_btns2[i].GetComponent<Button>().onClick.RemoveAllListeners();
            advanced_btns2[i].GetComponent<Button>().onClick.AddListener(delegate {
                AdvancedSelectBtn(i, 1);
            });
        }
    }

    /// <summary>
    /// Saves before animating, so the stored value is in place even while the marker is still
    /// moving.
    /// </summary>
    public void AdvancedSelectBtn(int index, int toggle)
    {
        PlayerPrefs.SetInt("gameplay" + index, toggle);
        StartCoroutine(MoveSelect(index, toggle, false, OptionsMenuType.gameplay));
    }

    /// <summary>
    /// Moves the marker 1.5 units per frame along x toward the target for toggle 0, 1 or 2, then
    /// snaps to it exactly. Example: a gameplay marker at 2.4 with toggle 1 steps to 3.9, 5.4 and
    /// on to 12.9, which is past 12.4; the centre loop does not run because 12.9 - 1.5 is not above
    /// 12.4; the snap then sets 12.4.
    /// </summary>
    public IEnumerator MoveSelect(int index, int toggle, bool graphics, OptionsMenuType option)
    {
		// A tap while this selector's marker slides waits for that slide, so two slides never
		// move one marker at once and it ends at the last tap.
		while (option == OptionsMenuType.graphics ? graphicsElement : option == OptionsMenuType.language ? languageElement : advanced_is_selecting[index])
			yield return null;
		if (!advanced_is_selecting[index] || !graphicsElement || !languageElement) {
			float speed = 1.5f;
			float pos1 = 0f, pos2 = 0f, pos3 = 0f;
			RectTransform pos;

			// Graphics has three stops, while language and each gameplay row have two; only
			// graphics sets pos3.
			if (option == OptionsMenuType.graphics) {
				pos = graphics_btns_select.GetComponent<RectTransform> ();
				pos1 = -1.82f;
				pos2 = 7.66f;
				pos3 = 17.17f;
				// The busy flag for this selector is set before the slide's first yield and cleared
				// after the animation.
				graphicsElement = true;
			} else if (option == OptionsMenuType.language) {
				pos = language_btns_select.GetComponent<RectTransform> ();
				pos1 = -9.02f;
				pos2 = 4.76f;
				languageElement = true;
			} else {
				pos = advanced_btns_select [index].GetComponent<RectTransform> ();
				pos1 = 2.4f;
				pos2 = 12.4f;
				advanced_is_selecting [index] = true;
			}

			// Toggle 0 slides left; a marker already at or left of pos1 only gets the snap.
			if (toggle == 0) {
				while (pos.anchoredPosition.x > pos1) {
					pos.anchoredPosition = new Vector2 (pos.anchoredPosition.x - speed, pos.anchoredPosition.y);
					yield return null;
				}

				pos.anchoredPosition = new Vector2 (pos1, pos.anchoredPosition.y);
			} else if (toggle == 1) {

				// ON

				while (pos.anchoredPosition.x < pos2) {
					pos.anchoredPosition = new Vector2 (pos.anchoredPosition.x + speed, pos.anchoredPosition.y);
					yield return null;
				}

				// Center

				while (pos.anchoredPosition.x - speed > pos2) {
					pos.anchoredPosition = new Vector2 (pos.anchoredPosition.x - speed, pos.anchoredPosition.y);
					yield return null;
				}

				// Whichever side of pos2 the marker started on, the two loops leave it within one
				// step of pos2, and this line lands it exactly.
				pos.anchoredPosition = new Vector2 (pos2, pos.anchoredPosition.y);
			} else if (toggle == 2) {

				// Off

				while (pos.anchoredPosition.x < pos3) {
					pos.anchoredPosition = new Vector2 (pos.anchoredPosition.x + speed, pos.anchoredPosition.y);
					yield return null;
				}

				pos.anchoredPosition = new Vector2 (pos3, pos.anchoredPosition.y);
			}

			// Make true after the animation

			if (option == OptionsMenuType.gameplay) {
				advanced_is_selecting [index] = false;
			} else if (option == OptionsMenuType.language) {
				languageElement = false;
			} else {
				graphicsElement = false;
			}
		}

        yield return null;
    }

    public void SoundMenuInit()
    {
        // Stored volumes are the slider value divided by 10. For example, slider 7 saves 0.7 and
        // is shown back as 7; unset keys read 0.
        engine_volume.GetComponent<Slider>().value = PlayerPrefs.GetFloat("sound0") * 10;
        master_volume.GetComponent<Slider>().value = PlayerPrefs.GetFloat("sound1") * 10;
        engine_volume.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
        engine_volume.GetComponent<Slider>().onValueChanged.AddListener(delegate {
            SoundSelectBtn(0);
        });
        master_volume.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
        master_volume.GetComponent<Slider>().onValueChanged.AddListener(delegate {
            SoundSelectBtn(1);
        });
    }

    public void SoundSelectBtn(int index)
    {
        if (index == 0)
        {
            PlayerPrefs.SetFloat("sound" + index, engine_volume.GetComponent<Slider>().value / 10);
            // The cast truncates, so a slider value of 7.6 is shown as "7".
            engine_volume_value.text = "" + (int)engine_volume.GetComponent<Slider>().value;
        }
        else
        {
            PlayerPrefs.SetFloat("sound" + index, master_volume.GetComponent<Slider>().value / 10);
            sound_volume_value.text = "" + (int)master_volume.GetComponent<Slider>().value;
        }
    }

    public void CameraMenuInit()
    {
        for (int j = 0; j < 9; j++) {
            if (PlayerPrefs.GetInt("camera" + j) == 1)
            {
                camera_toggles[j].GetComponent<Toggle>().isOn = true;
            } else
            {
                camera_toggles[j].GetComponent<Toggle>().isOn = false;
            }
        }

        for (int j = 0; j < 9; j++) {
            // Per-pass copy so each toggle saves under its own index.
            int index = j;
            camera_toggles[j].GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
            camera_toggles[j].GetComponent<Toggle>().onValueChanged.AddListener(delegate
            {
                CameraSelectBtn(index);
            });
        }
    }

    /// <summary>
    /// Stores 1 or 0, the same values CameraMenuInit reads back to set isOn.
    /// </summary>
    public void CameraSelectBtn(int index) {
        if (camera_toggles[index].GetComponent<Toggle>().isOn)
        {
            PlayerPrefs.SetInt("camera" + index, 1);
        } else
        {
            PlayerPrefs.SetInt("camera" + index, 0);
        }
    }

    public void ComingSooRefresh() {
        MenuITS.csd_global = null;
        ComingSoonSelectBtn();
    }

    public void ComingSoonSelectBtn()
    {
        cominSoon_container.SetActive(false);
        // A fresh ComingSoonFeature is added per request; the container stays hidden until
        // ComingSoonEventFired unsubscribes, fills it and destroys the component.
        gameObject.AddComponent<ComingSoonFeature>().comingSoonDataEvent += ComingSoonEventFired;
    }

    public void CreditsButton() {
        creditMenu.SetActive(true);
        menus[(int)OptionsMenuType.support].SetActive(false);
        credits_Container.SetActive(false);
        // Uses the same request pattern as ComingSoonSelectBtn, but CreditsEventFired fills the
        // credits panel instead.
        gameObject.AddComponent<ComingSoonFeature>().comingSoonDataEvent += CreditsEventFired;
    }

    public void ComingSoonEventFired(ComingSoonData _csd)
    {
        update_text.text = "" + _csd.version;
        features_text.text = _csd.feature;
        release_text.text = _csd.releasingDate;
        // Content height is the text's preferred height times its x scale; for example, 600 at
        // scale 0.5 gives 300.
        ScrollImage.rectTransform.sizeDelta = new Vector2(ScrollImage.rectTransform.sizeDelta.x, features_text.preferredHeight * features_text.rectTransform.localScale.x);

        gameObject.GetComponent<ComingSoonFeature>().comingSoonDataEvent -= ComingSoonEventFired;

        // The scrollbar is shown only when the content is taller than the visible background.
        if (ScrollImage.rectTransform.sizeDelta.y > ScrollBackground.rectTransform.sizeDelta.y)
        {
            scrollBar.SetActive(true);
        } else
        {
            scrollBar.SetActive(false);
        }

        Destroy(gameObject.GetComponent<ComingSoonFeature>());
        cominSoon_container.SetActive(true);
    }

    public void CreditsEventFired(ComingSoonData _csd)
    {
        Debug.Log("Credits Event Fired");
        CreditsText.text = "" + _csd.credits;
        // Sized the same way as the coming-soon content, from CreditsText's preferred height and x
        // scale.
        CreditsScrollImage.rectTransform.sizeDelta = new Vector2(CreditsScrollImage.rectTransform.sizeDelta.x, CreditsText.preferredHeight * CreditsText.rectTransform.localScale.x);

        gameObject.GetComponent<ComingSoonFeature>().comingSoonDataEvent -= CreditsEventFired;

        if (CreditsScrollImage.rectTransform.sizeDelta.y > CreditsScrollBackground.rectTransform.sizeDelta.y)
        {
            CreditsScrollBar.SetActive(true);
        } else
        {
            CreditsScrollBar.SetActive(false);
        }

        Destroy(gameObject.GetComponent<ComingSoonFeature>());
        credits_Container.SetActive(true);
    }

    public void SupportMenuInit()
    {
        creditMenu.SetActive(false);
        for (int j = 0; j < 7; j++) {
            int index = j;
            // Init runs on every visit; without this each visit adds another handler.
            support_btns[index].GetComponent<Button>().onClick.RemoveAllListeners();
            support_btns[index].GetComponent<Button>().onClick.AddListener(delegate {
                SupportSelectBtn(index);
            });
        }
    }

    public void SupportSelectBtn(int index)
    {
        // Indices follow support_btns order: 0 rate, 1 like page, 2 more games, 3 email, 4
        // credits, 5 and 6 further pages.
        if (index == 0)
        {
            // rateIt is indexed by AdScript.game, while moreGames below is indexed by
            // AdScript.platform.
            Application.OpenURL(AdScript.rateIt[AdScript.game]);
        }
        else if (index == 1)
        {
            // Like Us on FB
            Application.OpenURL("https://social.example/studio-page");
        }
        else if (index == 2)
        {
            // More games
            Debug.Log("" + AdScript.platform);
            Application.OpenURL(AdScript.moreGames[AdScript.platform]);
        }
        else if (index == 3)
        {
            // Email
            FeatureManager.SendEmail(2);
        }
        else if (index == 4)
        {
            // Credits
            Debug.Log(index);
            CreditsButton();
        }
        else if (index == 5)
        {
            Application.OpenURL("https://store.example/apps/testing/train-sim-beta");
        }
        else if (index == 6)
        {
            Application.OpenURL("https://social.example/regional-sim-page");
        }
    }

    /// <summary>
    /// Both branches bind the same listener; index doubles as toggle, so button j moves the marker
    /// to stop j and saves j.
    /// </summary>
    public void GraphicsSelectionInit() {
        for (int j = 0; j < 3; j++) {
            graphicsElement = false;
            int index = j;

			if (j != 2) { 

			graphicsObject[index].GetComponent<Button> ().onClick.RemoveAllListeners ();
			graphicsObject[index].GetComponent<Button> ().onClick.AddListener (delegate {
				GraphicSelectionBtn (index, index);
			});

			} else {
				graphicsObject [index].GetComponent<Button> ().onClick.RemoveAllListeners ();
				graphicsObject [index].GetComponent<Button> ().onClick.AddListener (delegate {
					GraphicSelectionBtn (index, index);
				});
			}
        }
    }

    public void GraphicSelectionBtn(int index, int toggle)
    {
        // Saved before animating, so ActivateScreen later restores this stop.
        PlayerPrefs.SetInt("graphics", index);
        StartCoroutine(MoveSelect(index, toggle, true, OptionsMenuType.graphics));
    }
    public void LanguageInit()
    {
        for (int j = 0; j < 2; j++)
        {
            languageElement = false;
            int index = j;

            lanuageObject[index].GetComponent<Button>().onClick.RemoveAllListeners();
            lanuageObject[index].GetComponent<Button>().onClick.AddListener(delegate
            {
                LanguageSelectionBtn(index, index);
            });
        }
    }

    public void LanguageSelectionBtn(int index, int toggle)
    {
		// Applies the language from the chosen button object before saving its index.
		UIManager.selectLanguage.chooseLanguage(lanuageObject[index]);
        PlayerPrefs.SetInt("LANGUAGESELECTIONINSIDE", index);
        StartCoroutine(MoveSelect(index, toggle, true, OptionsMenuType.language));
    }
}
