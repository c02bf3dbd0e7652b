// Stand-in for the third-party Curvy spline package's SplineWalkerDistance (not the real one).
using UnityEngine;

// Walks Spline by distance. Distance starts at InitialDistance at Start unless it was set before
// then (before Start it reads as InitialDistance). Each frame it moves by Speed (units per second,
// kept within the spline) and puts its object at Distance along the spline, facing along it.
public class SplineWalkerDistance : MonoBehaviour
{
	public CurvySpline Spline;
	public float InitialDistance;
	public float Speed;

	float distance;
	bool distanceSet;

	public float Distance
	{
		get => distanceSet ? distance : InitialDistance;
		set { distance = value; distanceSet = true; }
	}

	void Start()
	{
		Distance = Distance;
		Walk();
	}

	void Update()
	{
		if (Spline != null && Speed != 0f)
			Distance = Mathf.Clamp(Distance + Speed * Time.deltaTime, 0f, Spline.Length);
		Walk();
	}

	public void Walk()
	{
		if (Spline == null) return;
		transform.position = Spline.InterpolateByDistance(Distance);
		transform.rotation = Spline.GetOrientationByDistance(Distance);
	}
}
