using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The data of one level prefab (lev_0 ... lev_40): where the plane may start, the goals to land at,
/// the bonus collectables and waypoints, and the time limit.
/// </summary>
public class LevelDataHandler : MonoBehaviour
{
	// Start points; LoadMission puts the spawn airports' points in front of these
	public List<Transform> SpawnPoints = new List<Transform>();

	// Landing goals in order; LoadMission puts the destination runways in front of these
	public List<Transform> GoalPositions = new List<Transform>();

	public List<GameObject> Collectables = new List<GameObject>();
	public List<GameObject> Waypoints = new List<GameObject>();

	// Seconds to finish the level in, when it is timed
	public float TotalLevelTime = 300.0f;
	public bool IsLevelTimed;

	// Picks one of the start points at random and switches its airport (or spawn group) on
	public void SelectSpawnPoint()
	{
		LevelManager.Instance.SelectedSpawnAirportID = (SpawnPoints.Count > 0) ? Random.Range(0, SpawnPoints.Count) : 0;
		if (SpawnPoints.Count > 0)
		{
			SpawnPoints[LevelManager.Instance.SelectedSpawnAirportID].parent.gameObject.SetActive(true);
		}
	}

	public Vector3 GetStartingPosition()
	{
		return SpawnPoints[LevelManager.Instance.SelectedSpawnAirportID].position;
	}

	public Quaternion GetStartingRotation()
	{
		return SpawnPoints[LevelManager.Instance.SelectedSpawnAirportID].rotation;
	}
}
