using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The water of the main map: solid for sea planes, a trigger (that wrecks the plane) for others.
/// </summary>
public class WaterReferences : MonoBehaviour
{
	public List<BoxCollider> WaterColliders = new List<BoxCollider>();
}
