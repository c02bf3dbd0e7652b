using UnityEngine;

/// <summary>
/// The routes, indexed by tier, and under the child "Cities" the city graph.
/// </summary>
public class Routeinfo : MonoBehaviour {
	public RouteClass[] routeClass;
}
