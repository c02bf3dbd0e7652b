/*
 * Builds the express-mode menu, where the player picks a preset engine-and-coach train and a car
 * count before choosing a route. DrawScreen runs Init, which reads the presets, sets the
 * auto-scroll range and wires the top and bottom bars, then ButtonArrangement, which lays the
 * presets out two per row. ShowScreen then restores the saved selection through ButtonClicked.
 * Selecting a preset loads its engine and coach assets, switches the bottom button between Select
 * and Download, and resets the car count. The PlayerPrefs keys "Express_Mode" (selected index) and
 * "ImportantButton" (count of ordinary presets) carry state between visits, and every exit path
 * calls ClearScreen before it opens another menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpressModeMenu : MonoBehaviour
{
    //menu properties
    public List<Button> btns = new List<Button>();
   
    public Button sampleButton;
    public GameObject samplebuttonParent;
    public GameObject buttonParent;
    public int totalbuttons;
    public int currentBtn;
    public ExpressInfo expressinfo;
    public TopBar topBar;
    public BottomBar bottomBar;
    public GameObject engines;
    public GameObject coach;
    public GameObject[] btnsParent;
    /// <summary>
    /// Row template cloned by ButtonArrangement; each clone holds children named
    /// SampleButtonsCategories0 and SampleButtonsCategories1.
    /// </summary>
    public GameObject sambleButtonParent;
    public int buttonCount;
    /// <summary>
    /// Filled by ExpressTrain with the selected preset's engine at index 0 and its coach at index
    /// 1.
    /// </summary>
    public List<AssetBundleClass> assetbundle_Engine_Coach = new List<AssetBundleClass>();
    /// <summary>
    /// Static, so the list of missing assets outlives ClearScreen and this instance; DownloadAssets
    /// hands it to the download screens.
    /// </summary>
    public static List<AssetBundleClass> assetbundle_Engine_Coach_NotDownload = new List<AssetBundleClass>();
    public RectTransform oridinaryExpressScroll;
    public Image enginesImage;
    public Image coachsImage;

    public GameObject cars_up;
    public GameObject cars_down;
    /// <summary>
    /// Car count chosen for the selected preset; SelectBtn writes it to Game.gameData.
    /// </summary>
    public int no_of_carsValue;
    public Text no_of_cars;
    /// <summary>
    /// Prebuilt buttons for ordinary presets, indexed by preset index; they are reused on later
    /// visits rather than created again.
    /// </summary>
    public Button[] ExpressbuttonList;
    public GameObject[] subcategories_ButtonParent;
    public int min_cars;
    
    public Scrollbar scrollBar;
    /// <summary>
    /// Target y offset for scrollBarRoutine, set by Init.
    /// </summary>
    public float ScrollBarRange;

    #region "main functions"
    private void Start()
    {
    }

    /// <summary>
    /// Init must run before ShowScreen, because ButtonClicked indexes btns and expressinfo, which
    /// Init fills.
    /// </summary>
    public void DrawScreen()
    {
       
        Init();
        ShowScreen();
        this.gameObject.SetActive(true);
        // The menu auto-scrolls only when the saved selection index differs from the saved
        // ordinary-preset count; otherwise the list snaps to the top.
        if (scrollBar.gameObject.activeInHierarchy && PlayerPrefs.GetInt("Express_Mode")!=PlayerPrefs.GetInt("ImportantButton"))
            StartCoroutine(scrollBarRoutine()); 
        else
            buttonParent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttonParent.GetComponent<RectTransform>().anchoredPosition.x, 0f, 0f);

    }

    /// <summary>
    /// Buttons made from row templates are destroyed. The ordinary ones from ExpressbuttonList are
    /// only taken out of btns, so the next ButtonArrangement can reuse them.
    /// </summary>
    public void ClearScreen()
    {
        for (int i = 0; i < btns.Count; i++)
        {
            if (expressinfo.expressClass[i].type != ExpressType.oridinary)
                Destroy(btns[i].gameObject);
            else
            {
                btns.RemoveAt(i);
                btns.TrimExcess();
            }
            

        }
        btns.Clear();
        // Row containers built by ButtonArrangement are destroyed here, and any template buttons
        // still inside them go with them.
        for (int j = 0; j < subcategories_ButtonParent.Length; j++)
            Destroy(subcategories_ButtonParent[j]);

        topBar.gameObject.SetActive(false);
        bottomBar.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
    #endregion

    public void Update()
    {
        // Escape acts like the on-screen back button.
        if (Input.GetKeyUp(KeyCode.Escape))
            BackButton();
    }
    #region "class functions"
    public void Init()
    {
        expressinfo = null;
        expressinfo = MenuITS.allAssetManager.Infos[5].GetComponent<ExpressInfo>();
        totalbuttons = expressinfo.expressClass.Length;
        int buttonsCount = 0;
        // Rounds the saved selection index down to an even number, so two presets that share a row
        // give the same scroll target; for example, indices 6 and 7 both give 6.
        if ((PlayerPrefs.GetInt("Express_Mode") % 2) != 0)
            buttonsCount = PlayerPrefs.GetInt("Express_Mode") - 1;
        else
            buttonsCount = PlayerPrefs.GetInt("Express_Mode");

        // Ordinary presets are taken out of the offset. The count comes from the previous
        // ButtonArrangement, because this method calls ButtonArrangement only afterwards.
        buttonsCount = buttonsCount - PlayerPrefs.GetInt("ImportantButton");
        // buttonsCount / 4 is integer division done before rounding. For example, 6 gives one step
        // of button height plus 120.88, and 0 to 3 give a range of 0.
        ScrollBarRange = (sampleButton.GetComponent<RectTransform>().rect.height + 120.88f) * Mathf.RoundToInt(buttonsCount / 4);
        TopBarItems();
        BottomBarItems(-1);
        ButtonArrangement();
        
    }

    /// <summary>
    /// Lays out ceil(totalbuttons / 2) rows of two slots and walks the presets in order with
    /// btnnumber; for example, 5 presets give 3 rows, and the last row fills only slot 0.
    /// </summary>
    public void ButtonArrangement()
    {
        int remainingButtons = totalbuttons;
        int btnnumber = -1;
        float numberbtnsParent = 0;
        int importantbuton_Count = 0;
        if (remainingButtons % 2 == 0)
            numberbtnsParent = (remainingButtons / 2);
        else
            numberbtnsParent = (remainingButtons / 2) + 1;
        subcategories_ButtonParent = new GameObject[(int)numberbtnsParent];
        for (int i = 1; i <= numberbtnsParent; i++)
        {
            
            GameObject row = Instantiate(sambleButtonParent);
            row.name = "SubMenu" + i;
            row.transform.parent = buttonParent.transform;
            // Scale is reset after parenting because setting transform.parent keeps world scale,
            // which can change the local scale.
            row.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            for (int j = 0; j < 2; j++)
            {
                // On the last row of an odd count, slot 0 gets the final preset and the template
                // button in slot 1 is removed.
                if (i == numberbtnsParent && remainingButtons % 2 == 1)//this is for odd number of later express buttons
                {
                    if (j != 1)
                    {
                        btnnumber++;
                        // Non-ordinary presets use the row's own template button; ordinary presets
                        // use the prebuilt button at their index in ExpressbuttonList.
                        if (expressinfo.expressClass[btnnumber].type != ExpressType.oridinary)
                        {
                            btns.Add(row.transform.FindChild("SampleButtonsCategories" + j).GetComponent<Button>());
                            ButtonAddListerner(row, j, null);
                        }
                        else
                        {
                            //this is for oridinaryButton
                            importantbuton_Count++;
                            btns.Add(ExpressbuttonList[btnnumber]);
                            ButtonAddListerner(null, 0, ExpressbuttonList[btnnumber]);
                            // When an ordinary preset is the lone final entry, the row has nothing
                            // left to show, so the row is destroyed.
                            if (j == 0)
                            {
                                Destroy(row);
                            }
                        }
                    }
                    else
                    {
                        Destroy(row.transform.FindChild("SampleButtonsCategories" + j).gameObject);
                    }

                }
                else
                {
                    btnnumber++;
                    if (expressinfo.expressClass[btnnumber].type != ExpressType.oridinary)
                    {
                        btns.Add(row.transform.FindChild("SampleButtonsCategories" + j).GetComponent<Button>());
                        ButtonAddListerner(row, j, null);
                    }
                    else
                    {
                        //this is for oridinaryButton
                        importantbuton_Count++;
                        btns.Add(ExpressbuttonList[btnnumber]);
                        ButtonAddListerner(null, 0, ExpressbuttonList[btnnumber]);
                        // When the second preset of a row is ordinary, the generated row container
                        // is dropped; for the first, its sample button.
                        if (j == 1)
                        {
                            Destroy(row);
                        }
                        else
                            Destroy(row.transform.FindChild("SampleButtonsCategories" + j).gameObject);
                    }
                }
            }
            if (row != null)
                subcategories_ButtonParent[i - 1] = row;
           

        }
        // Prebuilt buttons at or beyond the number of ordinary presets placed are hidden.
        for (int j = importantbuton_Count; j < ExpressbuttonList.Length; j++)
        {
            ExpressbuttonList[j].gameObject.SetActive(false);
        }
        // Saved for the next Init and DrawScreen, which both read it before this method runs
        // again.
        PlayerPrefs.SetInt("ImportantButton", importantbuton_Count);
    }

    /// <summary>
    /// Resets the list to the top, waits half a second, then scrolls up by 30 * 60 * deltaTime per
    /// frame (30 units per frame at 60 fps) until y reaches ScrollBarRange; a range of 300 takes
    /// about ten frames.
    /// </summary>
    IEnumerator scrollBarRoutine()
    {
        buttonParent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttonParent.GetComponent<RectTransform>().anchoredPosition.x, 0f, 0f);
        float scrollrange = buttonParent.GetComponent<RectTransform>().anchoredPosition.y;
        scrollBar.value = 1;
        yield return new WaitForSeconds(0.5f);
        while (scrollrange < ScrollBarRange)
        {
            // If the scrollbar value reaches 0, the loop ends early by setting scrollrange to the
            // target.
            if (scrollBar.value != 0)
            {
                buttonParent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttonParent.GetComponent<RectTransform>().anchoredPosition.x, buttonParent.GetComponent<RectTransform>().anchoredPosition.y + 1*30*Time.deltaTime*60, 0f);
                scrollrange = buttonParent.GetComponent<RectTransform>().anchoredPosition.y;
                yield return null;
            }
            else
                scrollrange = ScrollBarRange;
        }

    }
    /// <summary>
    /// Must be called right after the matching btns.Add, because the preset index is taken as
    /// btns.Count - 1. Each call captures its own index for the click handler.
    /// </summary>
    public void ButtonAddListerner(GameObject row, int j, Button ordinaryButton)
    {
        int i = btns.Count - 1;
        if (row != null)
        {
            row.transform.FindChild("SampleButtonsCategories" + j).FindChild("Text").GetComponent<Text>().text = string.Empty + expressinfo.expressClass[i].name;
            row.transform.FindChild("SampleButtonsCategories" + j).GetComponent<Button>().onClick.AddListener(() =>
              {
                  ButtonClicked(i);

              });
        }
        else
        {
            ordinaryButton.transform.FindChild("Text").GetComponent<Text>().text = string.Empty + expressinfo.expressClass[i].name;
            // Prebuilt buttons survive between visits, so earlier handlers are removed first;
            // otherwise ButtonClicked would fire more than once.
            ordinaryButton.onClick.RemoveAllListeners();
            ordinaryButton.onClick.AddListener(() =>
            {
                ButtonClicked(i);
            });
        }
    }
    public void ShowScreen()
    {
        // The saved index is used directly as an index into both the presets and btns.
        currentBtn = PlayerPrefs.GetInt("Express_Mode");
        ButtonClicked(currentBtn);
        No_of_Cars_Init(currentBtn);
    

    }
    /// <summary>
    /// Saves the index only when it changes and recolors every button: yellow for the selected one,
    /// green for other ordinary presets, white otherwise. It then loads that preset's train.
    /// </summary>
    public void ButtonClicked(int index)
    {

        if (currentBtn != index)
        {
            PlayerPrefs.SetInt("Express_Mode", index);
            currentBtn = index;
        }
        for (int i = 0; i < btns.Count; i++)
        {
            if (i != currentBtn)
            {
                if (expressinfo.expressClass[i].type == ExpressType.oridinary)
                    btns[i].GetComponent<Image>().color = new Color32(80, 167, 140, 255);
                else
                    btns[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
            else
                btns[i].GetComponent<Image>().color = new Color32(255, 214, 90, 255);//selected
        }
        ExpressTrain(index);
    }

    public void ExpressTrain(int index)
    {
       
        // Clearing both lists first keeps the engine at index 0 and the coach at index 1, which
        // the thumbnail lines depend on.
        assetbundle_Engine_Coach.Clear();
        assetbundle_Engine_Coach_NotDownload.Clear();
        assetbundle_Engine_Coach.Add(MenuITS.allAssetManager.GetAssetFromID(expressinfo.expressClass[index].engine_id));
        enginesImage.sprite = assetbundle_Engine_Coach[0].ThumbnailImage;
        assetbundle_Engine_Coach.Add(MenuITS.allAssetManager.GetAssetFromID(expressinfo.expressClass[index].coach_id));
        coachsImage.sprite = assetbundle_Engine_Coach[1].ThumbnailImage;
        for (int i = 0; i < assetbundle_Engine_Coach.Count; i++)
        {
            if (assetbundle_Engine_Coach[i].downloadState != DownloadState.locked)
            {
                // An asset counts as missing only if it is not locked and checkIfLocal also fails.
                if (!MenuITS.assetBundleDownload.checkIfLocal(assetbundle_Engine_Coach[i]))
                {
                    assetbundle_Engine_Coach_NotDownload.Add(assetbundle_Engine_Coach[i]);
                }
            }
        }
        // Any missing asset switches the bottom button to Download; BottomBarItems(1) makes its
        // handler call DownloadAssets(0).
        if (assetbundle_Engine_Coach_NotDownload.Count > 0)
        {
            BottomBarItems(1);
        }
        else
            BottomBarItems(-1);
        No_of_Cars_Init(index);

    }
    /// <summary>
    /// Starts at the smaller of the tier's max_cars and the preset's coach count. For example, max
    /// 8 with 6 coaches gives 6, and max 5 with 6 coaches gives 5. The up arrow starts dimmed.
    /// </summary>
    public void No_of_Cars_Init(int index)
    {
        if (MenuITS.tierData.max_cars > expressinfo.expressClass[index].num_of_coaches)
            no_of_carsValue = expressinfo.expressClass[index].num_of_coaches;
        else
            no_of_carsValue = MenuITS.tierData.max_cars;
        no_of_cars.text = string.Empty + no_of_carsValue;
        cars_up.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
        // Listeners are replaced, not added, because this runs on every selection.
        cars_up.GetComponent<Button>().onClick.RemoveAllListeners();
        cars_up.GetComponent<Button>().onClick.AddListener(() =>
        {
            CarsUpDown(1);
        });
        cars_down.GetComponent<Button>().onClick.RemoveAllListeners();
        cars_down.GetComponent<Button>().onClick.AddListener(() =>
        {
            CarsUpDown(-1);
        });
    }
    /// <summary>
    /// Steps the count by sign, clamps it to the tier's min_cars and max_cars, and dims (alpha 100)
    /// the arrow whose limit is reached; for example, with max 8, 7 plus 1 gives 8 and dims the up
    /// arrow.
    /// </summary>
    public void CarsUpDown(int sign)
    {
        // At 4, a decrement only dims the down arrow and leaves the count unchanged; reaching 4 by
        // any other step also dims it.
        if (no_of_carsValue == 4 && sign == -1)
            cars_down.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
        else
        {
            no_of_carsValue += sign;
            if (no_of_carsValue < MenuITS.tierData.max_cars)
                cars_up.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            else
            {
                no_of_carsValue = MenuITS.tierData.max_cars;
                cars_up.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
            }
            if (no_of_carsValue > MenuITS.tierData.min_cars)
                cars_down.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            else
            {
                no_of_carsValue = MenuITS.tierData.min_cars;
                cars_down.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
            }
            if (no_of_carsValue == 4)
                cars_down.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
            no_of_cars.text = string.Empty + no_of_carsValue;
        }
    }
    #endregion

    #region "uniquebuttons"
    public void TopBarItems()
    {
        // The bars are shared objects owned by uiManager, so each handler replaces the earlier
        // ones instead of adding to them.
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);
        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(() =>
        {
            BackButton();

        });
    }

    /// <summary>
    /// Islocal -1 wires Select; any other value wires Download, using index Islocal - 1 into the
    /// missing-asset list.
    /// </summary>
    public void BottomBarItems(int Islocal)
    {
        bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
        bottomBar.gameObject.SetActive(true);
        bottomBar.select.SetActive(true);
        bottomBar.bottomBarText.gameObject.SetActive(true);
        bottomBar.bottomBarText.text = "EXPRESS MODE";
        if (Islocal == -1)
        {
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Select";
            bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
            bottomBar.select.GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectBtn();

            });

        }
        else
        {
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Download";
            bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
            // Copied into a local so the lambda captures the computed index.
            int temp = Islocal - 1;
            bottomBar.select.GetComponent<Button>().onClick.AddListener(() =>
            {
                DownloadAssets(temp);

            });
        }




    }
    public void DownloadAssets(int k)
    {
        ClearScreen();
        // With one missing asset, the method goes straight to the installer with index k. With
        // more, it opens the download list screen, which receives the same static list object, not
        // a copy.
        if (assetbundle_Engine_Coach_NotDownload.Count == 1)
        {
            MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
            MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen(k, MenuITS.assetBundleDownload.checkIfLocal(assetbundle_Engine_Coach_NotDownload[k]), assetbundle_Engine_Coach_NotDownload[k]);
        }
        else
        {
            MenuITS.uiManager.downloadlist.assetsList = assetbundle_Engine_Coach_NotDownload;
            MenuITS.uiManager.DrawMenu(MenuType.downloadList);
        }
    }


    /// <summary>
    /// Writes the chosen preset's engine, coach and car count into Game.gameData before the route
    /// menu opens; ClearScreen leaves currentBtn unchanged, so it still points at the selection.
    /// </summary>
    public void SelectBtn()
    {
        ClearScreen();
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        Game.gameData.engine_id = expressinfo.expressClass[currentBtn].engine_id;
        Game.gameData.coach_id = expressinfo.expressClass[currentBtn].coach_id;
        Game.gameData.number_of_cars = no_of_carsValue;
        MenuITS.uiManager.DrawMenu(MenuType.RouteSelectionMenu);

    }
    public void BackButton()
    {
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        ClearScreen();
        MenuITS.uiManager.DrawMenu(MenuType.driveSelection);

    }


    #endregion
}
