/*
 * Carries one run's settings as the menus choose them: express mode writes the engine, coach and
 * car count, and the loading screen reads the stations, time, weather and tier.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class GameData : MonoBehaviour
{
    public int time;
    public int weather;
    public int tier;
    public int engine_id;
    public int coach_id;
    public int starting_station;
    public int ending_station;
    public int number_of_stations;
    public int number_of_cars;
    public List<int> route_id = new List<int>();
    public int mission_points = 1000;
    public GameObject StartingStation;
    public GameObject EndingStation;
    public List<int> stationid = new List<int>();
    public List<CityClass> StationList = new List<CityClass>();

}
