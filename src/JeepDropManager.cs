using UnityEngine;

/// <summary>
/// The cargo (a jeep) of the drop plane (plane 9): carried under the plane from the start of a level,
/// released by the special button, then it falls. Where the level has a goal after the current one
/// (the drop zone), landing within DropRadius of it counts as the next stage, and landing anywhere
/// else fails the level (JeepMissed).
/// </summary>
public class JeepDropManager : MonoBehaviour
{
	public static JeepDropManager Instance;

	// The cargo to carry: a Rigidbody with a BoxCollider
	public GameObject JeepPrefab;

	// Where it hangs under the plane
	public Vector3 CarryOffset = new Vector3(0.0f, -4.0f, 0.0f);

	// How close to the drop zone it must land
	public float DropRadius = 200.0f;

	public bool IsJeepDropping { get; private set; }
	public bool HasDroppedJeep { get; private set; }

	private GameObject Jeep;

	void Awake()
	{
		Instance = this;
	}

	// Hang a new jeep under the current plane
	public void SpawnJeep()
	{
		CleanupJeep();

		Transform Plane = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].transform;
		Jeep = Instantiate(JeepPrefab, Plane);
		Jeep.transform.localPosition = CarryOffset;
		Jeep.transform.localRotation = Quaternion.identity;

		// Carried: no physics of its own
		Jeep.GetComponent<Rigidbody>().isKinematic = true;
		Jeep.GetComponent<BoxCollider>().enabled = false;
	}

	public void CleanupJeep()
	{
		if (Jeep != null)
		{
			Destroy(Jeep);
		}
		Jeep = null;
		IsJeepDropping = false;
		HasDroppedJeep = false;
	}

	// Let go of the jeep; it falls from the plane's speed
	public void DropJeep()
	{
		if ((Jeep == null) || HasDroppedJeep || !FlightManager.Instance.IsControllable)
		{
			return;
		}

		Vector3 PlaneVelocity = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.velocity;

		Jeep.transform.SetParent(null, true);
		Rigidbody JeepBody = Jeep.GetComponent<Rigidbody>();
		JeepBody.isKinematic = false;
		JeepBody.velocity = PlaneVelocity;
		Jeep.GetComponent<BoxCollider>().enabled = true;

		HasDroppedJeep = true;
		IsJeepDropping = true;
		MessageLogManager.Instance.AddMessage("Cargo released!", MessageLogManager.MessageType.Normal);
	}

	void Update()
	{
		if (!IsJeepDropping || (Jeep == null))
		{
			return;
		}

		// Landed once the ground is right under it
		if (!Physics.Raycast(Jeep.transform.position + Vector3.up, Vector3.down, 1.2f, FlightManager.Instance.GroundLayerMask, QueryTriggerInteraction.Ignore))
		{
			return;
		}

		IsJeepDropping = false;
		Jeep.GetComponent<Rigidbody>().velocity = Vector3.zero;

		Transform DropZone = GetDropZone();
		if (DropZone == null)
		{
			MessageLogManager.Instance.AddMessage("Cargo landed!", MessageLogManager.MessageType.Normal);
			return;
		}

		Vector3 Miss = Jeep.transform.position - DropZone.position;
		Miss.y = 0.0f;
		if (Miss.magnitude <= DropRadius)
		{
			LevelManager.Instance.ActiveLevelStage++;
			MessageLogManager.Instance.AddMessage("Cargo delivered on target!", MessageLogManager.MessageType.Success);
		}
		else
		{
			MessageLogManager.Instance.AddMessage("Cargo missed the drop zone!", MessageLogManager.MessageType.Critical);
			LevelManager.Instance.LevelFailed(LevelManager.FailureReason.JeepMissed);
		}
	}

	// The goal after the current one, if the level has one
	Transform GetDropZone()
	{
		LevelDataHandler Level = LevelManager.Instance.CurLevelDataHandler;
		int Index = LevelManager.Instance.ActiveLevelStage + 1;

		if ((Level == null) || (Index >= Level.GoalPositions.Count))
		{
			return null;
		}
		return Level.GoalPositions[Index];
	}
}
