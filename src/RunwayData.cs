using UnityEngine;

/// <summary>
/// The points of one runway: its landing position (with the landing zone) and where a plane spawns
/// to take off forwards or backwards along it.
/// </summary>
public class RunwayData : MonoBehaviour
{
	public Transform RunwayPos;
	public Transform SpawnPosFwd;
	public Transform SpawnPosBkwd;
}
