using UnityEngine;

/// <summary>
/// One express preset: its engine, coach and coach count.
/// </summary>
public class ExpressClass : MonoBehaviour {
	public ExpressType type;
	public int engine_id;
	public int coach_id;
	public int num_of_coaches;
}
