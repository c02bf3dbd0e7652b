/*
 * A route's description; Routeinfo lists these, indexed by tier.
 */
using UnityEngine;

public class RouteClass : MonoBehaviour {
	public string description;
}
