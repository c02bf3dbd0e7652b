/*
 * Holds the express presets, one ExpressClass each, in one array.
 */
using UnityEngine;

public class ExpressInfo : MonoBehaviour {
	public ExpressClass[] expressClass;
}
