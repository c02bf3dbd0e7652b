using UnityEngine;

public class PlayerTrainManager : MonoBehaviour {
	public static float speed;
	public static float maxspeed;
	public static int Accelsimple;
	public TrainSoundManager soundManager;
	public MessageSystem messageSystem;
	public TrainController trainController;
}
