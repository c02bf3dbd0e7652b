using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A city of the route graph; stationid -1 marks a junction.
/// </summary>
public class CityClass : MonoBehaviour {
	public int stationid = -1;
	public List<int> route_id = new List<int>();
	public List<CityClass> next_cities = new List<CityClass>();
	public List<CityClass> previous_cities = new List<CityClass>();
	public bool isAvailable;

	public int routeid {
		get { return route_id[0]; }
	}
}
