using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the drive once the route is in the scene: the track manager, the start platform (the
/// station whose id is the journey's first), the player's train built from the journey's engine
/// and coach, the Game handles and the HUD; then runs the HUD each frame.
/// </summary>
public class GameController : MonoBehaviour {
	public static TrackManager trackManager;

	/// <summary>
	/// Templates copied into the scene as "Main Camera(Clone)" and "Sky(Clone)", the names
	/// WeatherInitialiser looks for.
	/// </summary>
	public GameObject mainCamera, sky;
	public GameObject renderTrainCamParent;
	public InputController inputController;
	public MessageSystem messageSystem;
	public Text speedometer;

	GameObject engine, coach;
	bool running;

	IEnumerator Start() {
		trackManager = gameObject.AddComponent<TrackManager>();
		Instantiate(sky).SetActive(true);
		Game.inputController = inputController;
		Game.RenderTrainCamParent = renderTrainCamParent;
		Game.renderCamScript = renderTrainCamParent.GetComponent<RenderCamScript>();

		GameObject trackSet = GameObject.Find("TrackSet0(Clone)");
		foreach (TrackItem item in trackSet.GetComponentsInChildren<TrackItem>()) {
			trackManager.AddTrackItem(item);
		}
		StationScript[] stations = trackSet.GetComponentsInChildren<StationScript>();
		PlatformController start = Platform(stations, Game.gameData.stationid[0]);
		PlatformController end = Platform(stations, Game.gameData.stationid[Game.gameData.stationid.Count - 1]);
		// The train faces the journey's last station when it is on this track.
		if (end != null) {
			start.direction = end.track_position >= start.track_position ? Direction.forward : Direction.backward;
		}

		MenuITS.assetBundleDownload.downloadResultEvent += LoadedFromLocal;
		engine = Load(Game.gameData.engine_id);
		coach = Load(Game.gameData.coach_id);
		while (engine == null || coach == null) {
			yield return null;
		}
		MenuITS.assetBundleDownload.downloadResultEvent -= LoadedFromLocal;

		// The camera comes with the train: its CamRotate needs the train from its first frame.
		Instantiate(mainCamera).SetActive(true);
		GameObject train = new GameObject("Train");
		GameObject enginePoint = Game.trainManager.indianTrainGeneratingOnpoint(start, Game.gameData.number_of_cars, train,
			Instantiate(engine.transform.FindChild("Engine").gameObject),
			Instantiate(coach.transform.FindChild("Coaches").gameObject),
			Instantiate(engine.transform.FindChild("EnginePower").gameObject));
		enginePoint.transform.parent = train.transform;
		foreach (TrackItem item in train.GetComponentsInChildren<TrackItem>()) {
			trackManager.AddTrackItem(item);
		}
		Game.playerTrainManager = enginePoint.GetComponent<PlayerTrainManager>();
		StationScript.train = enginePoint;
		Game.playerTrainManager.messageSystem = messageSystem;
		Game.playerTrainManager.speedometer = speedometer;
		Game.playerTrainManager.SetDoorTargets();
		// The stations' passengers start once there are doors to walk to.
		foreach (StationScript station in stations) {
			station.enabled = true;
		}

		inputController.cameracontrols.train_player = train;
		inputController.Init();
		running = true;

		// The loading screens go once the route's weather is set up, its last part.
		while (Game.weatherInitialiser == null) {
			yield return null;
		}
		if (Game.loadingScreenMenu != null) {
			Destroy(Game.loadingScreenMenu);
		}
		Game.loadingScreenGame.SetActive(false);
		AudioListener.volume = 1;
	}

	void Update() {
		if (running) {
			inputController.MyUpdate();
		}
	}

	static PlatformController Platform(StationScript[] stations, int id) {
		foreach (StationScript station in stations) {
			if (station.station == id) {
				return station.GetComponentInChildren<PlatformController>();
			}
		}
		return null;
	}

	// A shipped item comes from Resources at once; one stored on this device arrives through
	// LoadedFromLocal.
	GameObject Load(int id) {
		AssetBundleClass asset = MenuITS.allAssetManager.GetAssetFromID(id);
		if (asset.downloadState == DownloadState.not_downloaded) {
			return (GameObject)Resources.Load(asset.local_link);
		}
		MenuITS.assetBundleDownload.loadFromLocal(asset);
		return null;
	}

	void LoadedFromLocal(DownloadResultDataNew result) {
		if (result.success && result.id == Game.gameData.engine_id) {
			engine = result.asset;
		}
		if (result.success && result.id == Game.gameData.coach_id) {
			coach = result.asset;
		}
	}
}
