using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves this transform onto one of the listed dock points' local position and rotation.
/// </summary>
public class DockToCameraPoint : MonoBehaviour {
	
	public static DockToCameraPoint Instance; //Globally accessable singleton

	//List of all the camera docking points. These slots are defined in a list to make it easy to use with the camera changing code.
	//The first camera is the default camera. If the first camera is deleted, or the camera is moved, the other cameras may appear as desynced in the level editor.
	public List<Transform> CameraDockPoints = new List<Transform>();

	//Store the current active camera ID
	private int _CurActiveCam = 1;
	/// <summary>
	/// CurActiveCam is one-based while DockID is zero-based, so dock 0 reports camera 1.
	/// </summary>
	public int CurActiveCam { //Make the current active camera public to prevent having to get a reference of this script to get this value
		get {
			return _CurActiveCam;
		}
		private set {
			_CurActiveCam = value;
		}
	}

	void Awake() {
		Instance = this; //Use this singleton for this script
	}

	//Use this for attempting to move the camera to a docking point
	public void SwitchToDockPoint(int DockID) {
		//Make sure the requested dock point exists
		if(DockID < 0 || CameraDockPoints.Count <= DockID) {
			// Out-of-range IDs leave the camera and CurActiveCam unchanged.
			Debug.LogError("Dock ID not found! Could not dock camera to dock point!", gameObject);
			return; //Stop right here
		}
		
		//Make the active current camera the wanted camera
		CurActiveCam = DockID+1;
		
		//Dock to the position and rotation of the desired camera ID
		transform.localPosition = CameraDockPoints[DockID].localPosition;
		transform.localRotation = CameraDockPoints[DockID].localRotation;
	}
}
