// Stand-in for the third-party Curvy spline package's SplineAlign (not the real one).
using UnityEngine;

// Puts its object at Distance along Spline, facing along it, at Start and every frame.
public class SplineAlign : MonoBehaviour
{
	public CurvySpline Spline;
	public float Distance;

	void Start() { Align(); }

	void Update() { Align(); }

	public void Align()
	{
		if (Spline == null) return;
		transform.position = Spline.InterpolateByDistance(Distance);
		transform.rotation = Spline.GetOrientationByDistance(Distance);
	}
}
