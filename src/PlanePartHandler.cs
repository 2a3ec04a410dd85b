using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The moving parts of a plane model: shows its landing gear when lowered.
/// </summary>
public class PlanePartHandler : MonoBehaviour
{
	// Wheels and struts shown while the gear is down
	public List<GameObject> LandingGear = new List<GameObject>();

	public bool IsLandingGearShown { get; private set; }

	public void SetLandingGear(bool State)
	{
		IsLandingGearShown = State;

		foreach (GameObject Gear in LandingGear)
		{
			if (Gear != null)
			{
				Gear.SetActive(State);
			}
		}
	}
}
