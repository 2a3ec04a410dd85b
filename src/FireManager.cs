using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks which fires are out and points the minimap at the nearest remaining one or at the
/// destination airport.
/// </summary>
public class FireManager : MonoBehaviour {

	public static FireManager Instance; //Global accessable singleton

	public List<GameObject> FireList = new List<GameObject>(); //List of all the objects associated with the fire
	public int TotalFiresPutOut {get; set;} //A property that is shared to check total number of fire dropped
	private List<int> FiresPutOut = new List<int>(); //A list of ID's to check with to see which fires were put out
	
	// Use this for initialization
	void OnEnable () {
		Instance = this; //Use this singleton for this script
	}

	/// <summary>
	/// Instance keeps pointing here after disable, so other scripts can still reach it.
	/// </summary>
	void OnDisable() {
		//Keep this singleton for this script
		Instance = this;
	}

	// Use this for reseting
	public void Reset () {
		TotalFiresPutOut = 0;
		FiresPutOut.Clear();
		
		//Reset all fires
		foreach (GameObject Fire in FireList) {
			//Work on fire
			Fire.SetActive(true);
		}
	}

	//Check if all the fires have been put out
	public bool HasAllFiresBeenPutOut() {
		// Done once the put-out count reaches the number of listed fires.
		return TotalFiresPutOut >= FireList.Count;
	}

	//Set the next fire object to extinguish
	public void SetNextDestination() {

		//Make sure the total count is within bounds
		if(TotalFiresPutOut >= FireList.Count) {

			//Show the return to base
			MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Waypoint);
			// With every fire out, waypoints are replaced by a landing marker on the level's first
			// destination airport.
			MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[0].Obj.transform.position, new Vector3(1.75f, 1.75f, 1.75f), new Color(1, 1, 1, 0.8f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
			
			LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[0].Obj.SetActive(true); //Activate the airport
			LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true); //Force lights to update
			LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true); //Force lights to update
		}else{
			// ClosestID stays -1 only if no fire remains, which the outer check excludes.
			float ClosestDistance = -1.0f;
			int ClosestID = -1;
			Vector3 CurrentLocation = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position;
			//Calculate the closest drop zone
			for(int i = 0; i < FireList.Count; i++){
				// True here means the fire is still burning and a candidate.
				bool IsStillBurning = true; //Check if this one was destroyed
				//Search through all the put out destinations
				for(int k = 0; k < FiresPutOut.Count; k++){
					//If this destinaion matches, do not check with it
					if(FiresPutOut[k] == i){
						IsStillBurning = false;
						break;
					}
				}
				
				//Only check with non dropped zones
				if(IsStillBurning){
					//Calculate
					float Distance = Vector3.Distance(CurrentLocation, FireList[i].transform.position);
					// The first candidate is always taken, since ClosestID starts below zero.
					if(Distance < ClosestDistance || ClosestID < 0) {
						ClosestDistance = Distance;
						ClosestID = i;
					}
				}
			}

			//Apply to the minimap
			MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Waypoint);
			MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Waypoint, FireList[ClosestID].transform.position, new Vector3(1.75f, 1.75f, 1.75f), Color.red, true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.Waypoint, MinimapManager.MarkerSprites.DefaultOffScreen);
		}
	}

	//Find out and destroy fires
	public void FirePutOut(int ID) {
		
		//Check to see if it was destroyed already
		for(int i = 0; i < FiresPutOut.Count; i++) {
			// Repeated reports for the same fire are ignored, so the count is not raised twice.
			if(FiresPutOut[i] == ID){
				return;
			}
		}
		
		//It wasn't found, so destroy it
		FireList[ID].SetActive(false);
		// The count and ID list must be updated before SetNextDestination so the fire is skipped
		// in the search.
		TotalFiresPutOut++;
		FiresPutOut.Add(ID);

		//Set the next destination
		SetNextDestination();

		//Let the player know
		MessageLogManager.Instance.AddMessage("Fire extinguished!", MessageLogManager.MessageType.Success, true);
	}
}
