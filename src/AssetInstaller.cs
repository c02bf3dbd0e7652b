/*
 * Drives the detail panel for one downloadable asset. AssetsInstall_Screen fills the labels from
 * the asset and its type-specific component, then shows Install, Delete or Update depending on
 * whether the asset is locked, stored locally, or flagged by the "AssetState"+id preference.
 * Install_Asset starts a download through MenuITS.assetBundleDownload, subscribes
 * OnDownloadComplete to its result event and runs a coroutine that mirrors DownloadInstance
 * progress onto the bar. The static downloadstate blocks a second install, an update or a delete
 * while a download runs, and OnDownloadComplete clears it and rewires the buttons for the outcome.
 * The download count is requested asynchronously and arrives through GetDownloadCount, which
 * unsubscribes itself after formatting it.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AssetInstaller : MonoBehaviour {
    public TopBar topBar;
    public BottomBar bottomBar;
    public GameObject AssetDetails;
    public Text Asset_name;
    public Image Asset_Image;
    public Text Asset_Category_name;
    public GameObject ProgressBar_Parent;
    public Image ProgressBar;
    public Text Asset_Size;
    public Text ProgressBar_percenteges;
    public Text Download_Count;
    public Text TotalSize;
    public Image Category;
    public GameObject Installed;
    public Button Install;
    public Button Delete;
    public Button Update_Assets;
    public Text Description;
    /// <summary>
    /// Asset of the download in flight; OnDownloadComplete compares result ids against it and marks
    /// it fully downloaded on success.
    /// </summary>
    public AssetBundleClass Current_InstallAsset;
    public Sprite[] categorySymbols;
    /// <summary>
    /// Static, so one download at a time is enforced across every AssetInstaller; Install_Asset,
    /// Update_Asset and delete do nothing while it is Downloading.
    /// </summary>
    public static AssetDownloadState downloadstate;
    /// <summary>
    /// Asset last shown by AssetsInstall_Screen; the button delegates that use this.assets read the
    /// field when clicked, not its value at the time they were added.
    /// </summary>
    public AssetBundleClass assets;
    public string AssetName;
    public string AssetDescription;
    /// <summary>
    /// Last progress values copied from DownloadInstance by the polling coroutine: percentage is
    /// the whole-number percent, processValue the fraction used for the bar fill and the MB label.
    /// </summary>
    public int percentage = 0;
    public float processValue = 0;
    public GameObject installing;

    private void Start() {

    }

    private void Update() {

    }

    /// <summary>
    /// Divisors for the download count label, picked by the stored "DownloadRange" index; 0, 1 and
    /// 2 map to K, M and B.
    /// </summary>
    public int[] downloadrange = new int[] { 1000, 1000000, 1000000000 };
    /// <summary>
    /// Suffixes matching downloadrange by index.
    /// </summary>
    public string[] downloadrangeText = new string[] { "K", "M", "B" };
    /// <summary>
    /// Resets the panel for a new asset: listeners left from the previous asset are removed first
    /// so clicks cannot reach it, then labels are filled and the button set chosen.
    /// </summary>
    public void AssetsInstall_Screen(int CurrentAsset, bool is_Local, AssetBundleClass Assets) {
        assets = Assets;
        MenuITS.uiManager.currentMenu = MenuType.downloadmanagerdetails;
        MenuITS.uiManager.StoreManager.ClearScreen();
        Install.onClick.RemoveAllListeners();
        Update_Assets.onClick.RemoveAllListeners();
        Delete.onClick.RemoveAllListeners();
        AssetDetails.SetActive(true);
        ProgressBar_Parent.SetActive(false);
        Delete.gameObject.SetActive(true);
        Install.gameObject.SetActive(true);
        Update_Assets.gameObject.SetActive(true);
        // Fills AssetName and AssetDescription, which the labels below read, so it has to run
        // before them.
        AssetClass(Assets);

        if (Assets.assetType == AssetBundleType.engine)
            Asset_name.text = string.Empty + AssetName.ToUpper();
        else
            Asset_name.text = string.Empty + AssetName;

        Description.text = AssetDescription;
        Asset_Image.sprite = Assets.ThumbnailImage;
        TotalSize.text = string.Empty + Assets.file_size + " MB";
        // categorySymbols is indexed by the enum value, so its order must follow AssetBundleType.
        Category.sprite = categorySymbols[(int)Assets.assetType];
        Asset_Category_name.text = string.Empty + Assets.assetType.ToString().ToUpper();
        Download_Count.text = string.Empty + 0;

        // Locked assets show "--" and never request a count from the asset manager.
        if (Assets.downloadState == DownloadState.locked)
            Download_Count.text = "--";
        else {
            // GetDownloadCount removes itself once the first count arrives, so each call here adds
            // exactly one pending handler.
            MenuITS.allAssetManager.DownloadCountEvent += GetDownloadCount;
            StartCoroutine(MenuITS.allAssetManager.GetDownloads(assets.id));
        }

        if (Assets.downloadState != DownloadState.locked) {
            if (is_Local) {
                Install.gameObject.SetActive(false);
                Delete.onClick.AddListener(delegate {
                    this.delete(this.assets);
                });

                // An "AssetState"+id value of 1 marks a local copy with an update available; any
                // other value means the local copy is current and only Installed and Delete are
                // shown.
                if (PlayerPrefs.GetInt("AssetState" + Assets.id) != 1) {
                    Installed.SetActive(true);
                    Update_Assets.gameObject.SetActive(false);
                } else {
                    Update_Assets.gameObject.SetActive(true);
                    Update_Assets.onClick.AddListener(delegate {
                        this.Update_Asset(this.assets);
                    });
                    Installed.SetActive(false);
                }
            } else {
                // Not stored locally: only Install is offered, wired to whatever asset the panel
                // shows when clicked.
                Install.onClick.AddListener(delegate {
                    Install_Asset(this.assets);
                });
                Delete.gameObject.SetActive(false);
                Installed.SetActive(false);
                Update_Assets.gameObject.SetActive(false);
            }
        } else {
            // Locked assets get the Installed marker and no buttons at all.
            Installed.SetActive(true);
            Delete.gameObject.SetActive(false);
            Install.gameObject.SetActive(false);
            Update_Assets.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The result handler is subscribed before downloadAsset is called, so a result reported during
    /// that call still reaches OnDownloadComplete.
    /// </summary>
    public void Install_Asset(AssetBundleClass Assets) {

        // Ignored while any download is running, because downloadstate is shared.
        if (downloadstate != AssetDownloadState.Downloading) {
            downloadstate = AssetDownloadState.Downloading;
            Current_InstallAsset = Assets;
            Install.gameObject.SetActive(false);
            ProgressBar_Parent.SetActive(true);
            Asset_Size.text = string.Empty + 0 + " MB" + "/" + Assets.file_size + " MB";
            ProgressBar.fillAmount = 0.0f;
            ProgressBar_percenteges.text = string.Empty + 0 + "%";
            MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
            MenuITS.assetBundleDownload.downloadAsset(Assets);
            // Polls progress every frame until it reaches 100.
            StartCoroutine(Progressbar(assets));
        }
    }

    /// <summary>
    /// Polls DownloadInstance once per frame and pushes the values to the bar; on reaching 100 it
    /// swaps the bar for the installing indicator, which OnDownloadComplete hides again.
    /// </summary>
    private IEnumerator Progressbar(AssetBundleClass Assets) {
        percentage = 0;
        processValue = 0.0f;

        while (percentage < 100) {
            percentage = (int)DownloadInstance.percentage;
            processValue = DownloadInstance.progressvalue;
            Progressbar(percentage, processValue, Assets);
            yield return null;
        }

        // Values above 100 also end the loop, but only exactly 100 switches to the installing
        // indicator.
        if (percentage == 100) {
            ProgressBar_Parent.SetActive(false);
            installing.SetActive(true);
        }
    }

    /// <summary>
    /// Updates by deleting the local copy and reinstalling; delete must run first, while
    /// downloadstate is still idle, because Install_Asset sets it to Downloading and delete would
    /// then do nothing.
    /// </summary>
    public void Update_Asset(AssetBundleClass Assets) {
        if (downloadstate != AssetDownloadState.Downloading) {
            Update_Assets.gameObject.SetActive(false);
            delete(Assets);
            Install_Asset(Assets);
        }
    }

    /// <summary>
    /// Removes the asset's local data. On success the panel returns to the not-installed state with
    /// Install wired and the pending-update flag cleared; on failure the Delete listener removed at
    /// the start is added back so the user can retry.
    /// </summary>
    public void delete(AssetBundleClass Assets) {
        if (downloadstate != AssetDownloadState.Downloading) {
            // Cleared first so repeated deletes don't stack handlers; each branch below adds
            // exactly one back.
            Delete.onClick.RemoveAllListeners();

            if (MenuITS.assetBundleDownload.deleteLocalData(Assets)) {
                Installed.SetActive(false);
                Delete.gameObject.SetActive(false);
                Install.gameObject.SetActive(true);

                if (PlayerPrefs.GetInt("AssetState" + assets.id) == 1) {
                    Update_Assets.gameObject.SetActive(false);
                    Update_Assets.onClick.RemoveAllListeners();
                    PlayerPrefs.SetInt("AssetState" + assets.id, 0);
                }

                Install.onClick.AddListener(delegate {
                    this.Install_Asset(Assets);
                });
            } else {
                Installed.SetActive(true);
                Delete.gameObject.SetActive(true);
                Install.gameObject.SetActive(false);
                Delete.onClick.AddListener(delegate {
                    this.delete(Assets);
                });
            }


        }
    }

    /// <summary>
    /// Handles the result of the install started by Install_Asset: frees the shared downloadstate,
    /// sets the buttons for success or failure, and in both cases hides the progress bar, Update
    /// and the installing indicator.
    /// </summary>
    public void OnDownloadComplete(DownloadResultDataNew _drdn) {
        // Other loads and downloads report on the same event; only this install's result counts.
        if (_drdn.id != Current_InstallAsset.id) return;
        // Unsubscribed only after the id check, so results for other assets leave this handler
        // listening.
        MenuITS.assetBundleDownload.downloadResultEvent -= OnDownloadComplete;
        Debug.Log(string.Empty + _drdn.success);
        if (_drdn.success) {
            downloadstate = AssetDownloadState.Not_downloading;
            Current_InstallAsset.downloadState = DownloadState.fully_downloaded;
            Installed.SetActive(true);
            Install.gameObject.SetActive(false);
            Delete.gameObject.SetActive(true);
            Delete.onClick.AddListener(delegate {
                this.delete(this.Current_InstallAsset);
            });
            Install.onClick.RemoveAllListeners();
            Update_Assets.onClick.RemoveAllListeners();
            StartCoroutine(MenuITS.allAssetManager.SetDownloads(Current_InstallAsset.id));
            // A fresh install is current, so a pending-update flag is cleared.
            if (PlayerPrefs.GetInt("AssetState" + assets.id) == 1) {
                PlayerPrefs.SetInt("AssetState" + assets.id, 0);
            }
        } else {
            // On failure the update flag is cleared and Update hidden, leaving Install as the only
            // action.
            downloadstate = AssetDownloadState.Not_downloading;

            if (PlayerPrefs.GetInt("AssetState" + assets.id) == 1) {
                Update_Assets.onClick.RemoveAllListeners();
                Update_Assets.gameObject.SetActive(false);
                PlayerPrefs.SetInt("AssetState" + assets.id, 0);
            }
            Install.onClick.RemoveAllListeners();
            Install.onClick.AddListener(delegate {
                Install_Asset(assets);
            });
            Install.gameObject.SetActive(true);
        }

        ProgressBar_Parent.SetActive(false);
        Update_Assets.gameObject.SetActive(false);
        installing.SetActive(false);
    }

    /// <summary>
    /// Example: a Percentage_Range of 0.25 with a file_size of 40 shows "10 MB /40 MB" and a
    /// quarter-filled bar; the MB figure is rounded to two decimals.
    /// </summary>
    public void Progressbar(int percentage, float Percentage_Range, AssetBundleClass Assets) {
        ProgressBar_percenteges.text = string.Empty + percentage + "%";
        Asset_Size.text = string.Empty + Math.Round(Percentage_Range * Assets.file_size, 2) + " MB /" + Assets.file_size + " MB";
        ProgressBar.fillAmount = Percentage_Range;
    }

    /// <summary>
    /// Sets the stored range index afresh for each count: from 0, it moves up a step while the count
    /// is 1000 or more times the current divisor.
    /// </summary>
    public void GetDownloadCount(int id, int count) {

        // With a count of 2,500,000, 2500 is at least 1000, so the index becomes 1 and the label
        // reads "2M"; a later count of 3,000 reads "3K".
        PlayerPrefs.SetInt("DownloadRange", 0);
        while (count / downloadrange[PlayerPrefs.GetInt("DownloadRange")] >= 1000) {
            PlayerPrefs.SetInt("DownloadRange", PlayerPrefs.GetInt("DownloadRange") + 1);
        }

        // Counts under 1000 show the raw number; integer division truncates, so 1,999 reads "1K".
        if (count >= 1000)
            Download_Count.text = string.Empty + (count / downloadrange[PlayerPrefs.GetInt("DownloadRange")]) + downloadrangeText[PlayerPrefs.GetInt("DownloadRange")];
        else
            Download_Count.text = string.Empty + count;
        // Unsubscribes after one count so later count events don't overwrite this label.
        MenuITS.allAssetManager.DownloadCountEvent -= GetDownloadCount;
    }

    /// <summary>
    /// Reads the display name and description from the component matching the asset type; both are
    /// reset to null first, so a type outside the five listed leaves them null.
    /// </summary>
    public void AssetClass(AssetBundleClass assets) {
        AssetName = null;
        AssetDescription = null;
        if (assets.assetType == AssetBundleType.engine) {
            AssetName = assets.GetComponent<EngineClass>().nameValue;
            AssetDescription = assets.GetComponent<EngineClass>().description;
        } else if (assets.assetType == AssetBundleType.coach) {
            AssetName = assets.GetComponent<CoachClass>().nameValue;
            AssetDescription = assets.GetComponent<CoachClass>().description;
        } else if (assets.assetType == AssetBundleType.chapter) {
            AssetName = assets.GetComponent<ChapterClass>().chapter_name;
            AssetDescription = assets.GetComponent<ChapterClass>().description;
        } else if (assets.assetType == AssetBundleType.sound) {
            AssetName = assets.GetComponent<SoundClass>().name;
            AssetDescription = assets.GetComponent<SoundClass>().description;
        } else if (assets.assetType == AssetBundleType.route) {
            AssetName = assets.GetComponent<RouteClass>().name;
            AssetDescription = assets.GetComponent<RouteClass>().description;
        }
    }
}
