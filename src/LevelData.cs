using System;
using System.Collections.Generic;
using UnityEngine;

// One airport a level uses, with the way its runway is lit for the mission
[Serializable]
public class AirportData
{
	public GameObject Obj;
	public RunwayLightFlash.RunwayModes RunwayMode;
	public Color RunwayLightColor = Color.white;
}

// Editor data of one level, as listed in LevelManager.Levels
[Serializable]
public class LevelData
{
	public string LevelName;
	public string Icon;
	public int BaseReward;
	public int RewardPerStar;
	public int FreeFlightReqStars;
	public List<AirportData> SpawnAirports = new List<AirportData> ();
	public List<AirportData> DestinationAirport = new List<AirportData> ();
}
