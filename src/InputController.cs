/*
 * Builds the train-driving HUD: Init initialises the camera, throttle/brake, pause and report
 * managers, wires the buttons and lays out HUD elements for the screen's aspect ratio. Button
 * handlers cycle cameras, toggle cabin and head lights, apply an emergency brake through
 * accbrakecontrols and reverse the train through the player train manager. isReverse tracks
 * direction so that only one of the forward and reverse buttons is shown. MyUpdate is not a Unity
 * message, so its owner must call it each frame to drive throttle/brake and the pause menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputController : MonoBehaviour {

    public Button camera_btn, horn_btn, brake_btn, cabinlight_btn, headlight_btn, fwd_btn, rev_btn;
    public Material[] signal_mat = new Material[3];

    public GameObject fwd_rev_parent;
    public AccBrakeControls accbrakecontrols;
    public CameraControls cameracontrols;
    public PauseMenuManager pauseMenuManager;
    public ReportMenuManager reportMenuManager;
    bool isReverse;
    public GameObject stopper;
    public GameObject SideButtonParent;
    public bool cablightcheck,headlightcheck;

	public	GameObject loadingScreenGame,loadingBannerBG,loadingText;

    public Text logtext;

    public CheckFrameRate checkframerate;

    /// <summary>
    /// Set by AspectRatioInit from the main camera's aspect.
    /// </summary>
    public static int aspectRatio;//0-4:3, 1-3:2 2-16:10 3-16:9

    public Camera Camera_HUD;
    public GameObject textBottom;
    public void Init()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so ads start only when showAd was stored
        // as 1.
        if (PlayerPrefs.GetInt("showAd") == 1)
            StartCoroutine(UIManager.adObject.Init());
        AspectRatioInit();

        cameracontrols.Init();
        accbrakecontrols.Init();
        pauseMenuManager.Init();
        reportMenuManager.Init();
        // Both direction buttons call the same toggle; only one is visible at a time.
        camera_btn.onClick.AddListener(() => { CameraBtnFunc(); });
        // The horn is handled by the added HornButton component, not by onClick.
        horn_btn.gameObject.AddComponent<HornButton>();
        brake_btn.onClick.AddListener(() => { EmergencyBrakeBtnFunc(); });
        cabinlight_btn.onClick.AddListener(() => { CabinlLightBtnFunc(); });
        headlight_btn.onClick.AddListener(() => { HeadLightBtnFunc(); });
        fwd_btn.onClick.AddListener(() => { FwdRevBtnFunc(); });
        rev_btn.onClick.AddListener(() => { FwdRevBtnFunc(); });

        // Starts in forward: isReverse false and the reverse button shown.
        fwd_btn.gameObject.SetActive(false);
		rev_btn.gameObject.SetActive(true);
		
		isReverse = false;
		Game.loadingScreenGame = loadingScreenGame;

        stopper = GameObject.Find("Stopper");
    }

	public void CameraBtnFunc()
	{
		// Cycles only when more than two cameras are enabled.
		if (CameraControls.cameraEnabledCount > 2)
        {
			cameracontrols.NextCamera ();
		}
	}

	public void HornBtnFunc()
	{
       
        Game.playerTrainManager.soundManager.AIsoundHorn ();
	}

	public void EmergencyBrakeBtnFunc()
	{
        // Acts only while the throttle is engaged and speed is above 10; when Accelsimple is 0 it
        // just zeroes the throttle, otherwise it also sets brakeCounter to 100, then queues
        // message 12.
        if (Game.inputController.accbrakecontrols.accCounter != 0 && PlayerTrainManager.speed > 10)
        {
            if (PlayerTrainManager.Accelsimple == 0)
            {
                Game.inputController.accbrakecontrols.accCounter = 0;
                Game.inputController.accbrakecontrols.autoShaftMovement();
            }
            else
            {
               
                Game.inputController.accbrakecontrols.accCounter = 0;
                Game.inputController.accbrakecontrols.brakeCounter = 100;
                Game.inputController.accbrakecontrols.autoShaftMovement();
            }
            Game.playerTrainManager.messageSystem.messageQueue(12);
        }
	}

	//lightSwitchCheck method
	public bool CabinlLightBtnFunc()
	{
        // Flips the stored state, shows or hides the cabin light, tints the button green when on
        // and white when off, and returns the new state.
        cablightcheck = !cablightcheck;
         
        CameraControls.cabinLight.SetActive(cablightcheck);
        if (cablightcheck)
        {
            cabinlight_btn.GetComponent<Image>().color = new Color32(29, 206, 59, 255);
        }
        else
        {
            cabinlight_btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
       
		return cablightcheck;
	}

	//lightSwitchCheck method
	public bool HeadLightBtnFunc()
	{
        headlightcheck = !headlightcheck;
        CameraControls.ultralightBeam.SetActive(headlightcheck);
        CameraControls.headLight.SetActive(headlightcheck);
        if (headlightcheck)
        {
            headlight_btn.GetComponent<Image>().color = new Color32(29, 206, 59, 255);
        }
        else
        {
            headlight_btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        return headlightcheck;
    }

	public void FwdRevBtnFunc()
	{
        // Reverses the train before flipping isReverse; when reversed the forward button is shown,
        // so the visible button always offers the other direction.
        Game.playerTrainManager.trainController.reverseTrain ();
		isReverse = !isReverse;
		if (isReverse) {
			fwd_btn.gameObject.SetActive (true);
			rev_btn.gameObject.SetActive (false);
		}
		else{
			fwd_btn.gameObject.SetActive (false);
			rev_btn.gameObject.SetActive (true);
		}
	}

	public void FwdRevBtnTrainHalt(bool check)
	{
        // True shows the direction group only if the accelerator is active in the hierarchy and
        // restores the button matching isReverse; false hides the whole group.
        if (check)
        {
            if (accbrakecontrols.accelerator.activeInHierarchy)
            {
                fwd_rev_parent.SetActive(true);
            }
            
            if (isReverse)
            {
                fwd_btn.gameObject.SetActive(true);
                rev_btn.gameObject.SetActive(false);
            }
            else
            {
                fwd_btn.gameObject.SetActive(false);
                rev_btn.gameObject.SetActive(true);
            }
           
        }
        else
            fwd_rev_parent.SetActive(false);
            
	}

	public void MyUpdate()
	{
		accbrakecontrols.MyUpdate ();
        pauseMenuManager.MyUpdate ();
    }

	void LateUpdate()
	{
	}

    public void AspectRatioInit()
    {

        // Thresholds bracket common ratios: 4:3 is 1.333, 3:2 is 1.5, 16:10 is 1.6. For example
        // 1920x1080 gives 1.778, falls through every test and takes the 16:9 branch with
        // orthographicSize 3.0.
        float aspect = Camera.main.aspect;
        
        // Needs Game.RenderTrainCamParent to exist with a child named "Camera" before this runs.
        Camera cab_cam = Game.RenderTrainCamParent.transform.FindChild("Camera").GetComponent<Camera>();
        if (aspect < 1.34f)
        {
            aspectRatio = 0;
            Camera_HUD.orthographicSize= 4f;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0,-1105, 0f);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-879, 637, 34f);
            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(26.62683f, 14.46229f, 1.351616f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(363f, -2f, 0);

            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753, 656.4f, 0f);
            // Viewport fractions (x, y, width, height); as the screen widens, width shrinks and x
            // grows so the cab view stays near the horizontal centre, e.g. 0.25 + 0.5/2 = 0.5 here
            // and 0.33 + 0.375/2 ≈ 0.52 for 16:9.
            cab_cam.rect = new Rect(0.25f, 0.31f, 0.5f, 0.45f);
        }
        else if (aspect < 1.51f)
        {
            aspectRatio = 1;
            Camera_HUD.orthographicSize = 3.55f;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0, -810, 0f);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-877, 560, 34f);
            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(23.68636f, 12.86518f, 1.202353f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(216f, -2f, 0);

            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753, 565, 0f);
            cab_cam.rect = new Rect(0.29f, 0.31f, 0.44f, 0.45f);
        }
        else if(aspect < 1.61f)
        {
            aspectRatio = 2;
            Camera_HUD.orthographicSize = 3.33f;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0, -640, 0f);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-881, 534, 34f);
            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(22.301f, 12.112f, 1.132f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(147f, 2f, 0);
             
            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753, 509.8f, 0f);
            cab_cam.rect = new Rect(0.3f, 0.31f, 0.42f, 0.45f);
        }
        else//16:9
        {
            aspectRatio = 3;
            Camera_HUD.orthographicSize = 3.0f;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0, -350, 0f);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-876, 461, 34f);
            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(20.012f, 10.86f, 1.015f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(30.35f, 2f, 0);
           
            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753, 468, 0f);
            cab_cam.rect = new Rect(0.33f, 0.31f, 0.375f, 0.45f);
        }
    }
}
