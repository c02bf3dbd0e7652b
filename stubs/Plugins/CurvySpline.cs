// Stand-in for the third-party Curvy spline package (not the real one): the spline is the polyline through its control points.
using UnityEngine;

// The control points are the child transforms, in order; positions and distances are in world space.
public class CurvySpline : MonoBehaviour
{
	public int ControlPointCount => transform.childCount;

	public Vector3 GetControlPoint(int index) => transform.GetChild(index).position;

	public float Length
	{
		get
		{
			float length = 0f;
			for (int i = 1; i < ControlPointCount; i++)
				length += Vector3.Distance(GetControlPoint(i - 1), GetControlPoint(i));
			return length;
		}
	}

	// The world position at that distance from the first point, clamped to the ends.
	public Vector3 InterpolateByDistance(float distance)
	{
		int n = ControlPointCount;
		if (n == 0) return transform.position;
		Vector3 a = GetControlPoint(0);
		for (int i = 1; i < n; i++)
		{
			Vector3 b = GetControlPoint(i);
			float segment = Vector3.Distance(a, b);
			if (distance <= segment || i == n - 1)
				return segment > 0f ? Vector3.Lerp(a, b, distance / segment) : b;
			distance -= segment;
			a = b;
		}
		return a;
	}

	// The unit direction of the polyline at that distance (the way distance grows), clamped to the ends;
	// transform.forward for a spline with no length.
	public Vector3 GetTangentByDistance(float distance)
	{
		int n = ControlPointCount;
		Vector3 tangent = transform.forward;
		if (n < 2) return tangent;
		Vector3 a = GetControlPoint(0);
		for (int i = 1; i < n; i++)
		{
			Vector3 b = GetControlPoint(i);
			float segment = Vector3.Distance(a, b);
			if (segment > 0f)
			{
				tangent = (b - a) / segment;
				if (distance < segment) break;
				distance -= segment;
			}
			a = b;
		}
		return tangent;
	}

	// Facing along the tangent at that distance, world up.
	public Quaternion GetOrientationByDistance(float distance) =>
		Quaternion.LookRotation(GetTangentByDistance(distance), Vector3.up);
}
