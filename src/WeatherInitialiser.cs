/*
 * Sets up sky, lighting, fog, rain and tree tint from the saved weather and time indices. Init
 * waits frame by frame until the camera, the sky and the Rain and Storm objects exist. It then
 * loads textures and materials from Resources and runs weatherInit before timeInit, so time-of-day
 * settings can override weather defaults. For weathers 3 and 4 a flag makes Update start a
 * self-repeating boundCheck. That check swaps between the active rain object and rainOutside
 * depending on whether the camera is inside any bounds collider.
 */
using UnityEngine;
using System.Collections;

public class WeatherInitialiser : MonoBehaviour
{

	public int  weatherIndex;
	public int timeIndex;
	private Camera mainCamera;
	public Texture2D[] weather_texture = new Texture2D[2];
	public Material[] trees_mat = new Material[2];
	public GameObject Sky;
	private Material tree1, tree2;
	public GameObject Rain, Storm;
	private bool rainDomeFlag;
	public GameObject[] bounds;
	public static GameObject rainOutside;
	public static Light dirLight;

	void Start () {
		try {
			StartCoroutine (Init());
		} catch (System.Exception e) {
			FeatureManager.handleException(e.StackTrace);
		}
	}

	
	private IEnumerator Init() {
		rainDomeFlag = false;
		
		// Each loop yields one frame, polling until the cloned camera and sky exist. Rain and
		// Storm must be assigned from outside this class.
		while (GameObject.Find("Main Camera(Clone)") == null) {
			yield return null;
		}
		while(GameObject.Find("Sky(Clone)") == null) {
			yield return null;
		}
		while(Rain == null || Storm == null) {
			yield return null;
		}
		Sky = GameObject.Find("Sky(Clone)");
		
		// Texture 0 is used by weather 1 and texture 1 by weathers 3 and 4.
		weather_texture[0] = (Texture2D)Resources.Load("sKY-2");
		weather_texture[1] = (Texture2D)Resources.Load("sKY-17");
		
		trees_mat[0] = (Material)Resources.Load("Tree-02");
		trees_mat[1] = (Material)Resources.Load("Trees-01");
		
		// Weathers 1 to 4 overwrite this white background in weatherInit.
		Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(255, 255, 255, 255);
		weatherIndex = Game.gameData.weather;
		timeIndex = Game.gameData.time;
		
		try {
			RenderSettings.ambientLight = new Color32(255, 255, 255, 255);
			// boundCheck tests this camera's position against the bounds colliders.
			mainCamera = GameObject.Find ("Main Camera(Clone)").GetComponent<Camera>();
			
			dirLight = GameObject.Find("Sun").GetComponent<Light>();
			dirLight.color = new Color32(255,255, 255, 255);
			// Lightning starts off and weatherInit turns it back on only for weather 4.
			dirLight.GetComponent<Lightning>().enabled = false;
			
			tree1 = (Material)Resources.Load("Tree-02");
			tree2 = (Material)Resources.Load("Trees-01");
			
			rainOutside = GameObject.Find("RainOutside");
			// rainOutside starts hidden; staticRain shows it once the camera is inside a bounds
			// box.
			rainOutside.SetActive(false);
			
		} catch (System.Exception e) {
			FeatureManager.handleException(e.StackTrace);
		}
		
		weatherInit();
		timeInit();
	}
	
	
	void Update () {
		try {
			// Clearing the flag before starting keeps this to a single boundCheck chain, because
			// boundCheck restarts itself.
			if(rainDomeFlag) 
			{
				rainDomeFlag = false;
				StartCoroutine(boundCheck());
			}
		} catch (System.Exception e) {
			FeatureManager.handleException(e.StackTrace);
		}
	}
	
	/// <summary>
	/// Runs while the camera is inside a box. It hides the running Rain or Storm and shows
	/// rainOutside. The activeInHierarchy check makes repeated calls do nothing.
	/// </summary>
	void staticRain()
	{
		if(weatherIndex == 3)
		{
			if(Rain.activeInHierarchy) {
				Rain.SetActive(false);
				rainOutside.SetActive(true);
			}
			
		}
		else if(weatherIndex == 4)
		{
			if(Storm.activeInHierarchy) {
				Storm.SetActive(false);
				rainOutside.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Reverse of staticRain for a camera outside every box: it restores Rain or Storm and hides
	/// rainOutside.
	/// </summary>
	void dynamicRain()
	{
		if(weatherIndex == 3)
		{
			if(Rain.activeInHierarchy == false) {
				Rain.SetActive(true);
				rainOutside.SetActive(false);
			}
		}
		else if(weatherIndex == 4)
		{
			if(Storm.activeInHierarchy == false) {
				Storm.SetActive(true);
				rainOutside.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Yields a frame after each box that misses, so three boxes with no hit span three frames. It
	/// stops at the first box that contains the camera. After acting, it waits 0.2 s and starts a
	/// new coroutine, so the check repeats until the behaviour stops running coroutines.
	/// </summary>
	IEnumerator boundCheck()
	{
		int boundState=0;
		
		for(int i=0;i<bounds.Length;i++) {
			if(bounds[i].GetComponent<BoxCollider>().bounds.Contains(mainCamera.transform.position)) {
				boundState = 1;
				break;
			}
			yield return null;
		}
		
		if(boundState == 1)
		{
			staticRain();
		}
		else if(boundState == 2) 
		{
			staticRain();
		}
		else
		{
			dynamicRain();
		}
		
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(boundCheck());
	}

	/// <summary>
	/// Resets ambient, sky, fog and clear flags first, so each weather case only sets what differs.
	/// Weather 0 uses the skybox and hides Sky, with ambient set by time. Weather 1 swaps the sky
	/// texture. Weather 2 turns on fog at density 0.01. Weathers 3 and 4 start rain or storm audio
	/// and visuals.
	/// </summary>
	void weatherInit() {
		RenderSettings.ambientLight = new Color32(100, 100, 100,255);
		Sky.SetActive(true);
		RenderSettings.fog = false;
		Game.renderCamScript.rendercam.GetComponent<Camera>().clearFlags = CameraClearFlags.Color;
		if (weatherIndex == 0)
		{
			Game.renderCamScript.rendercam.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
			Sky.SetActive(false);
			if (timeIndex == 0) { 
				RenderSettings.ambientLight = new Color32(200, 200, 200, 255);
			} else if (timeIndex == 1) { 
				RenderSettings.ambientLight = new Color32(255, 255, 255, 255);
			} else if (timeIndex == 2) { 
				RenderSettings.ambientLight = new Color32(195, 195, 195, 255);
			} else if (timeIndex == 3) { 
				RenderSettings.ambientLight = new Color32 (212, 167, 100, 255);
			}
		} 
		
		else if (weatherIndex == 1) { 
			Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[0];
			Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(115, 115, 115, 5);
			
			if (timeIndex == 1) { 
				RenderSettings.ambientLight = new Color32(205, 205, 205, 255);
			} else if (timeIndex == 2) {
				RenderSettings.ambientLight = new Color32(165, 165, 165, 255);
			} 
			
		}
		
		else if (weatherIndex == 2) {
			RenderSettings.fog = true;
			RenderSettings.fogDensity = 0.01f;
			Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(127, 127, 128, 5);
		}
		else if (weatherIndex == 3) {
			Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[1];
			Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(122, 122, 133, 5);
			
			Rain.SetActive(true);
			Rain.GetComponent<AudioSource>().Play();
			// Setting this flag is what makes Update start boundCheck on the next frame.
			rainDomeFlag = true;
		}
		else if (weatherIndex == 4) {
			Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[1];
			Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(122, 122, 133, 5);
			
			Storm.SetActive(true);
			Storm.GetComponent<AudioSource>().Play();
			rainDomeFlag = true;
			
			dirLight.GetComponent<Lightning>().enabled = true;
		}
	}
	
	/// <summary>
	/// Resets sun colour and tree tints to white, then sets the sun angle and intensity per time
	/// index. Weathers 1, 3 and 4 dim the sun further. Example: time 1 with weather 3 gives angle
	/// 90, intensity 0.2 lowered to 0.10, and ambient 190.
	/// </summary>
	void timeInit() {
		
		dirLight.color = new Color32(255,255, 255, 255);
		// These are the material assets loaded in Init, so the tint applies wherever those
		// materials are used.
		for(int i=0;i<trees_mat.Length;i++) {
			trees_mat[i].color = new Color32(255, 255, 255, 255);
		}
		
		try {
			
			if (timeIndex == 0) { 
				
				dirLight.transform.localEulerAngles = new Vector3(45, 0, 0);
				dirLight.intensity = 0.12f;
				
				if(weatherIndex == 1 || weatherIndex == 3 || weatherIndex == 4) {
					dirLight.intensity = 0.10f;
				}
				
				for(int i=0;i<trees_mat.Length;i++) {
					trees_mat[i].color = new Color32(70, 70, 70, 255);
				}
				
			} else if (timeIndex == 1) { 
				
				dirLight.transform.localEulerAngles = new Vector3(90, 0, 0);
				dirLight.intensity = 0.2f;
				
				if(weatherIndex == 3) {
					RenderSettings.ambientLight = new Color32(190, 190, 190, 255);
				}
				
				if(weatherIndex == 1 || weatherIndex == 3 || weatherIndex == 4) {
					dirLight.intensity = 0.10f;
				}
				
			} else if (timeIndex == 2) { 
				
				dirLight.transform.localEulerAngles = new Vector3(135, 0, 0);
				dirLight.intensity = 0.21f;
				
				if(weatherIndex == 3) {
					RenderSettings.ambientLight = new Color32(130, 130, 130, 255);
				}
				
				if(weatherIndex == 1 || weatherIndex == 3 || weatherIndex == 4) {
					dirLight.intensity = 0.10f;
				}
				
			} else if (timeIndex == 3) {
				
				dirLight.transform.localEulerAngles = new Vector3(180, 0, 0);
				dirLight.intensity = 0.13f;
				
				if(weatherIndex == 1 || weatherIndex == 3 || weatherIndex == 4) {
					dirLight.intensity = 0.07f;
				}
				
				for(int i=0;i<trees_mat.Length;i++) {
					trees_mat[i].color = new Color32(200, 200, 200, 255);
				}
			}
			
			
			// This is a separate if rather than part of the chain above. For time 4 it also hides
			// the sky and disables fog, overriding whatever weatherInit set.
			if (timeIndex == 4) { 
				
				Sky.SetActive(false);
				RenderSettings.fog = false;
				RenderSettings.ambientLight = new Color32(71, 71, 71, 255);
				dirLight.transform.localEulerAngles = new Vector3(225, 0, 0);
				dirLight.intensity = 0.1f;
				
				if(weatherIndex == 1 || weatherIndex == 3 || weatherIndex == 4) {
					dirLight.intensity = 0.07f;
				}
				
				for(int i=0;i<trees_mat.Length;i++) {
					trees_mat[i].color = new Color32(25, 25, 25, 255);
				}
			}
			
		} catch (System.Exception e) {
			FeatureManager.handleException(e.StackTrace);
		}
		
	}
}
