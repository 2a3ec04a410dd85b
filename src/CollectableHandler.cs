using UnityEngine;

/// <summary>
/// A free flight ring (RingID 0 and up, given by LevelManager) or a level's bonus collectable (RingID
/// -1). Flying the plane through it collects it once: a ring is counted and saved, a collectable earns
/// the bonus star. Either way it disappears with its minimap marker.
/// </summary>
public class CollectableHandler : MonoBehaviour
{
	// Index of this ring among the spawned rings, -1 for a level collectable
	public int RingID = -1;

	public bool IsCollected { get; private set; }

	void OnTriggerEnter(Collider Other)
	{
		if (IsCollected || (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame))
		{
			return;
		}

		// Only the flown plane collects
		Rigidbody Body = Other.attachedRigidbody;
		FlightHandler Plane = (Body != null) ? Body.GetComponent<FlightHandler>() : null;
		if ((Plane == null) || !Plane.IsCurrentPlane)
		{
			return;
		}

		IsCollected = true;

		if (RingID >= 0)
		{
			SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected++;
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
			GameManager.Instance.UpdateCurrentRings();
			MessageLogManager.Instance.AddMessage("Ring collected! (" + SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected + "/" + TotalRingsHandler.TotalRings + ")", MessageLogManager.MessageType.Success, true);
		}
		else
		{
			FlightManager.Instance.BonusStarCollected = true;
			MessageLogManager.Instance.AddMessage("Bonus star collected!", MessageLogManager.MessageType.Success, true);
		}

		MinimapManager.Instance.RemoveMarker(MinimapManager.MarkerType.Collectable, transform.position);
		gameObject.SetActive(false);
	}
}
