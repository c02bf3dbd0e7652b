/*
 * On start, stores the renderer's world-space bounds width along X.
 */
using UnityEngine;

public class meshlength : MonoBehaviour {
	
	public float mylength;

	void Start () {
		Bounds b = GetComponent<Renderer>().bounds;
		mylength = b.size.x;
	}

}
