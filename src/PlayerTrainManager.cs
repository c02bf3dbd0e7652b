using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the player's train: each frame the throttle and brake levers change the speed (km/h, up
/// to the engine's top speed) and the engine and coach points move along the track by it.
/// </summary>
public class PlayerTrainManager : MonoBehaviour {
	public static float speed;
	public static float maxspeed;
	public static int Accelsimple;
	public TrainSoundManager soundManager;
	public MessageSystem messageSystem;
	public TrainController trainController;
	public Text speedometer;

	/// <summary>
	/// km/h per second at full throttle and at full brake, and the rolling loss with neither.
	/// </summary>
	public float acceleration = 3, deceleration = 8, drag = 0.3f;

	void Start() {
		speed = 0;
		maxspeed = MenuITS.allAssetManager.GetAssetFromID(Game.gameData.engine_id).GetComponent<EngineClass>().maxspeed;
	}

	void Update() {
		AccBrakeControls levers = Game.inputController.accbrakecontrols;
		float lastSpeed = speed;
		speed += (levers.accCounter / 10f * acceleration - levers.brakeCounter / 100f * deceleration - drag) * Time.deltaTime;
		speed = Mathf.Clamp(speed, 0, maxspeed);

		// A track unit is 10 m, so km/h / 36 gives units a second.
		float step = speed / 36 * Time.deltaTime;
		if (trainController.direction == Direction.backward) {
			step = -step;
		}
		SplineWalkerDistance engine = trainController.GetComponent<SplineWalkerDistance>();
		if (engine.Distance + step < 0 || engine.Distance + step > engine.Spline.Length) {
			// The end of the line stops the train.
			speed = 0;
			step = 0;
		}
		TrackItem item = trainController;
		while (item != null) {
			SplineWalkerDistance walker = item.GetComponent<SplineWalkerDistance>();
			walker.Distance += step;
			walker.Walk();
			item.track_position = walker.Distance;
			item = item is TrainController ? ((TrainController)item).connected_items[1] : ((CompartmentController)item).connected_items[1];
		}
		trainController.CheckTrackItems();
		speedometer.text = (int)speed + " km/h";

		soundManager.speed = speed / maxspeed;
		soundManager.throttle = levers.accCounter;
		soundManager.braking = levers.brakeCounter;

		// The direction can be changed only while the train stands.
		if ((lastSpeed == 0) != (speed == 0)) {
			Game.inputController.FwdRevBtnTrainHalt(speed == 0);
		}
		if (speed == 0) {
			SetDoorTargets();
		}
	}

	/// <summary>
	/// The doors of the standing train (the engine point's parent holds the whole train) become the
	/// places the station's passengers walk to.
	/// </summary>
	public void SetDoorTargets() {
		DoorScript[] doors = transform.parent.GetComponentsInChildren<DoorScript>();
		HumanMovement.possibleTargets.Clear();
		HumanMovement.possibleTargetspos = new Vector3[doors.Length];
		HumanMovement.possibleTargetsrot = new Vector3[doors.Length];
		for (int i = 0; i < doors.Length; i++) {
			HumanMovement.possibleTargets.Add(doors[i].gameObject);
			HumanMovement.possibleTargetspos[i] = doors[i].transform.position;
			HumanMovement.possibleTargetsrot[i] = doors[i].transform.eulerAngles;
		}
	}
}
