/*
 * Builds the chapter-selection screen. DrawScreen clears earlier state, then Init reads the
 * chapter list from the chapter asset-bundle info, creates one button per chapter and sets up the
 * shared top and bottom bars. ShowScreen then restores the chapter index saved under
 * "gamedata_Career" and selects it. Chapter prefabs come from Resources straight away, or from
 * local bundle loads that report back through downloadResultEvent to LoadedFromLocal. ClearScreen
 * destroys the buttons; when leaving the menu it also destroys the chapter instances and removes
 * the event handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class CareerSelectionMenu : MonoBehaviour
{
    public int totalbuttons;
    public Button sampleButton;
    public Button Install;
    public Button[] btns;
    public GameObject buttons_Parent;
    public TopBar topBar;
    public BottomBar bottomBar;
    public int currentBtn = 0;
    public GameObject[] chapter;
    public GameObject previewButton;
    public GameObject Career_Parent;
    public GameObject progressbarParent;
    public Text career_Title, career_Description, progressText;
    public Image career_Image, progressBar;
    public RectTransform ourAwesomeList;
    public RectTransform progressParent;
    public Transform careerDeets;
    public int totalButton_Height=0;
    public CareerInfo careerinfo;
    public Scrollbar scrollbar;
    public float ScrollBarRange;
    public GameObject CareerLevel;

    void Start()
    {

    }

    public void Init()
    {
        careerinfo = null;
        // The chapter info is the Infos entry indexed by AssetBundleType.chapter cast to int.
        careerinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.chapter].GetComponent<CareerInfo>();
        totalbuttons = careerinfo.chapterClass.Length;
        // Must follow the careerinfo assignment, because the prefs setup loops over chapterClass.
        CareerPlayerPrefsInit();
        // Both arrays are rebuilt on every Init, so earlier buttons and instances must already be
        // destroyed; DrawScreen calls ClearScreen first for this reason.
        chapter = new GameObject[totalbuttons];
        btns = new Button[totalbuttons];
        Career_Parent.SetActive(true);
        // Target scroll offset for the saved chapter: (button height + 5) times the saved index.
        // For example, a height of 80 and index 3 give 255, which scrollBarRoutine scrolls toward.
        ScrollBarRange = (sampleButton.GetComponent<RectTransform>().rect.height + 5) * PlayerPrefs.GetInt("gamedata_Career");
        TopBarItems();
        BottomBarItems();
        ButtonArrangement();

    }
    public void CareerPlayerPrefsInit(){
        // Runs once per install. The key is built by string concatenation, so chapter i and 0 give
        // keys such as "ChapterLevelUnlock20" for i = 2.
        if (!PlayerPrefs.HasKey("initPref2"))
        {
            PlayerPrefs.SetInt("initPref2", 1);
            for (int i = 0; i < careerinfo.chapterClass.Length; i++)
            {
                PlayerPrefs.SetInt("ChapterLevelUnlock" + i+ 0,1);
            }
        }
    }
    //to create as many buttons as needed
    public void ButtonArrangement()
    {
        for (int i = 0; i < totalbuttons; i++)
        {
            btns[i] = Instantiate(sampleButton);
            btns[i].transform.FindChild("Text").GetComponent<Text>().text = SelectLanguage.messageTranslate(careerinfo.chapterClass[i].chapter_name);
            btns[i].transform.FindChild("Toggle").gameObject.SetActive(false);
            btns[i].name = "Chapter " + (i + 1);
            totalButton_Height += (int)btns[i].GetComponent<LayoutElement>().preferredHeight;
            // Assigning transform.parent keeps the world transform, so the next line resets the
            // local scale to 1.
            btns[i].transform.parent = buttons_Parent.transform;
            btns[i].GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }
        for (int i = 0; i < btns.Length; i++)
        {
            // A for-loop variable is shared by every iteration. Without this copy, each listener
            // would see the final value, btns.Length.
            int tempcurrentbtnval = i;
            btns[tempcurrentbtnval].onClick.AddListener(delegate { ButtonClicked(tempcurrentbtnval); });
        }

    }
    void Update()
    {
       // Releasing Escape takes the same path as the top bar's back button.
       if(Input.GetKeyUp(KeyCode.Escape))
        {
            BackButton();
        }
    }
    public void DrawScreen(){
        // Turns off the level-selection component before this one takes over the screen.
        MenuITS.uiManager.CareerLevelSelections.enabled = false;
        MenuITS.uiManager.CareerSelectionMenu.enabled = true;
        CareerLevel.SetActive(false);
        Career_Parent.SetActive(true);
        // ClearScreen deactivates this GameObject. The reactivation below must come before
        // StartCoroutine, because a coroutine cannot start on an inactive object.
        ClearScreen(true);
        Init();
        ShowScreen();
        this.gameObject.SetActive(true);
        
        // currentBtn now holds the saved index from ShowScreen. A nonzero index scrolls with
        // animation; index 0 just resets the list to the top.
        if(currentBtn != 0){
            StartCoroutine(scrollBarRoutine());
        }
        else buttons_Parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttons_Parent.GetComponent<RectTransform>().anchoredPosition.x, 0, 0);
    }
    public void ShowScreen()
    {
        currentBtn = PlayerPrefs.GetInt("gamedata_Career");
        // Runs before ButtonClicked, so chapters loaded from Resources already exist when
        // ButtonManagement reads chapter[currentBtn]. Chapters loaded from local bundles arrive
        // later, and LoadedFromLocal then runs ButtonManagement again.
        InstantiateAbsentChapter();
        ButtonClicked(currentBtn);
    }

    /// <summary>
    /// Resets the list to y = 0 and the scrollbar to the top, then waits half a second. After that
    /// it moves up 30 * deltaTime * 60 each frame, about 30 units per frame at 60 fps, until y
    /// reaches ScrollBarRange. A scrollbar value of 0 (the bottom end) stops the loop by forcing
    /// scrollrange to the target.
    /// </summary>
    IEnumerator scrollBarRoutine(){
        buttons_Parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttons_Parent.GetComponent<RectTransform>().anchoredPosition.x, 0, 0);
        float scrollrange = buttons_Parent.GetComponent<RectTransform>().anchoredPosition.y;
        scrollbar.value = 1;
        yield return new WaitForSeconds(.5f);
        while(scrollrange < ScrollBarRange){
            if(scrollbar.value != 0){
                buttons_Parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(buttons_Parent.GetComponent<RectTransform>().anchoredPosition.x, buttons_Parent.GetComponent<RectTransform>().anchoredPosition.y + 30 * Time.deltaTime * 60, 0);
                scrollrange = buttons_Parent.GetComponent<RectTransform>().anchoredPosition.y;
                yield return null;
            }
            else scrollrange = ScrollBarRange;
        }
        
    }

    public void ClearScreen(bool currentstate){
        // Slots can be null, so each one is checked before its GameObject is destroyed.
        for (int i = 0; i < btns.Length; i++) {
            if (btns [i] != null) {
                Destroy (btns [i].gameObject);
            }
        }
        // Callers pass false when moving to level selection or download, so the chapter instances
        // survive and CareerLevelSelections keeps its reference. They pass true when leaving the
        // menu.
        if (currentstate) {
            for (int i = 0; i < chapter.Length; i++) {
                Destroy (chapter[i]);
            }
            // Leaving the menu: a load still running is not shown; the next visit loads it again.
            AllCompleted();
        }
        // The bars are null until the first Init, so each is checked first.
        if (topBar) {
            topBar.gameObject.SetActive (false);
            topBar.back.GetComponent<Button> ().onClick.RemoveAllListeners ();
        }

        if (bottomBar) {
            bottomBar.gameObject.SetActive (false);
            bottomBar.select.GetComponent<Button> ().onClick.RemoveAllListeners ();
        }
        Career_Parent.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void LoadedFromLocal(DownloadResultDataNew _drdn)
    {

        // Matches the result's id against every chapter's AssetBundleClass id and instantiates the
        // asset into each matching slot.
        for (int i = 0; i < careerinfo.chapterClass.Length; i++)
        {
            if (careerinfo.chapterClass[i].GetComponent<AssetBundleClass>().id == _drdn.id)
            {
                chapter[i] = Instantiate(_drdn.asset);
            }
        }

        // Refreshes the bottom bar, because the current chapter may only now have its instance for
        // the progress display.
        ButtonManagement();
    }
    public void AllCompleted(){
        // Removing a handler that is not subscribed does nothing, so this is also harmless when
        // called from ClearScreen.
        MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
        MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
    }
    public void InstantiateAbsentChapter()
    {
        bool allChapteravailable = true;
       // The handlers are subscribed before any load starts, so no result is missed.
       MenuITS.assetBundleDownload.downloadResultEvent += LoadedFromLocal;
       MenuITS.assetBundleDownload.DownloadResultCompletedEvent += AllCompleted;
        for (int i = 0; i < chapter.Length; i++)
        {
            // Slots that are already filled are kept as they are.
            if (chapter[i] == null)
            {
                // A not_downloaded chapter ships in Resources and is instantiated at once from
                // its local_link.
                if (careerinfo.chapterClass[i].GetComponent<AssetBundleClass>().downloadState == DownloadState.not_downloaded)
                {
                    chapter[i] = Instantiate((GameObject)Resources.Load(careerinfo.chapterClass[i].GetComponent<AssetBundleClass>().local_link));
                }
                else if (MenuITS.assetBundleDownload.checkIfLocal(careerinfo.chapterClass[i].GetComponent<AssetBundleClass>()))
                {
                    // The load finishes later, so the handlers must stay subscribed.
                    allChapteravailable = false;
                    MenuITS.assetBundleDownload.loadFromLocal(careerinfo.chapterClass[i].GetComponent<AssetBundleClass>());
                }
                else
                {
                    // The slot stays null; ButtonManagement then offers Download for that chapter.
                    Debug.Log("not in local");
                }
            }
        }
        // No local load was started here, so no result event is expected and the handlers are
        // removed at once.
        if (allChapteravailable)
        {
            MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;
            MenuITS.assetBundleDownload.DownloadResultCompletedEvent -= AllCompleted;
        }


    }

    //to manage the button based on the download state
    void ButtonManagement()
    {
        // Local copy of the index, captured by the Download listener and used for the hand-off to
        // CareerLevelSelections.
        int temp = currentBtn;
        // The first two branches behave the same: the chapter is in Resources or in a local
        // bundle, so it can be selected. The last branch offers a download and hides the progress
        // bar.
        if (careerinfo.chapterClass[currentBtn].GetComponent<AssetBundleClass>().downloadState == DownloadState.not_downloaded)
        {
            bottomBar.select.SetActive(true);
            progressbarParent.SetActive(true);
            // The label is set to the English word, then replaced by its translation.
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Select";
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
            bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
            // May pass null while a local load is still pending; LoadedFromLocal runs this method
            // again with the instance.
            MenuITS.uiManager.CareerLevelSelections.Chapter = chapter[temp];
            MenuITS.uiManager.CareerLevelSelections.CurrentChapter = temp;
            bottomBar.select.GetComponent<Button>().onClick.AddListener(() => { SelectBtn(); });
            if (chapter[currentBtn] != null)
            {
                ProgressBar(currentBtn);
            }
        }
        else if (MenuITS.assetBundleDownload.checkIfLocal(careerinfo.chapterClass[currentBtn].GetComponent<AssetBundleClass>()))
        {
            bottomBar.select.SetActive(true);
            progressbarParent.SetActive(true);
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Select";
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);

            bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
            MenuITS.uiManager.CareerLevelSelections.Chapter = chapter[temp];
            MenuITS.uiManager.CareerLevelSelections.CurrentChapter = temp;
            bottomBar.select.GetComponent<Button>().onClick.AddListener(() => { SelectBtn(); });
            if (chapter[currentBtn] != null)
            {
                ProgressBar(currentBtn);
            }
        }
        else
        {
            bottomBar.select.SetActive(true);
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Download";
            bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = SelectLanguage.messageTranslate(bottomBar.select.transform.FindChild("label").GetComponent<Text>().text);
            progressbarParent.SetActive(false);
            bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
            bottomBar.select.GetComponent<Button>().onClick.AddListener(() => { DownloadPreviewBtn(temp); });
        }
    }
    public void SelectBtn()
    {
        // The chapter index goes to Game.chapter before the screen is cleared.
        Game.chapter = currentBtn;
        ClearScreen(false);
        MenuITS.uiManager.DrawMenu(MenuType.carrierlevelselection);
    }
    public void DownloadPreviewBtn(int k)
    {
        ClearScreen(false);
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        AssetBundleClass asset = careerinfo.chapterClass[k].GetComponent<AssetBundleClass>();
         MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
        // Opens the installer with the current chapter index, whether its bundle is local, and its
        // asset info.
        MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen(currentBtn, MenuITS.assetBundleDownload.checkIfLocal(asset), asset);
    }


    //button clicked event
    public void ButtonClicked(int index)
    {
        career_Title.text = SelectLanguage.messageTranslate(careerinfo.chapterClass[index].chapter_name);
        career_Image.sprite = careerinfo.chapterClass[index].GetComponent<AssetBundleClass>().ThumbnailImage;
        career_Description.text = SelectLanguage.messageTranslate(careerinfo.chapterClass[index].description);

        // The choice is saved to PlayerPrefs only when it changes.
        if (currentBtn != index)
        {
            PlayerPrefs.SetInt("gamedata_Career", index);
            currentBtn = index;
        }
        // Every button is recolored, so exactly one shows the selection color.
        for (int i = 0; i < btns.Length; i++)
        {
            if (i != currentBtn)
            {
                btns[i].GetComponent<Image>().color = MenuITS.uiManager.unselectionColor;
            }
            else
            {
                btns[i].GetComponent<Image>().color = MenuITS.uiManager.selectionColor;
            }
        }
        ButtonManagement();
    }
    public void ProgressBar(int index)
    {
        float total = 0f;
        // Each child of the chapter instance counts as one level. For example, chapter 1, level 3
        // reads "ChapterLevelSucess13".
        for (int i = 0; i < chapter[index].transform.childCount; i++)
        {
            if (PlayerPrefs.GetInt("ChapterLevelSucess" + index + i) == 1)
            {
                total++;
            }
        }
        // For example, 5 of 8 levels passed shows "5/8" and fills the bar to 0.625.
        progressText.text = "" +total+"/"+ chapter[index].transform.childCount ;

        progressBar.fillAmount = total / chapter[index].transform.childCount;
    }
    public void TopBarItems()
    {
        // The bars are shared UI. Old listeners are removed before adding one, so Back is not
        // wired twice.
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);
        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(() => { BackButton(); });
    }
    public void BottomBarItems()
    {
        bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
        bottomBar.gameObject.SetActive(true);
        bottomBar.select.SetActive(true);
        bottomBar.bottomBarText.gameObject.SetActive(true);
        bottomBar.bottomBarText.text = "CHAPTER SELECTION";
        bottomBar.bottomBarText.text = SelectLanguage.messageTranslate(bottomBar.bottomBarText.text);
    }
    public void BackButton()
    {
        // ClearScreen(true) then destroys the chapter instances and removes the event handlers
        // before the main menu is drawn.
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        ClearScreen(true);
        MenuITS.uiManager.DrawMenu(MenuType.mainMenu);
    }
    
}
