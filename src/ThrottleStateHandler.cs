using UnityEngine;

/// <summary>
/// The throttle levers: a middle lever moving both engines together, and a left and a right lever
/// that split them. Dragging a side lever splits the throttle; bringing it level with the other merges
/// them again. Sets the current plane's EngineTarget, reversed while the driving gear is in reverse.
/// </summary>
public class ThrottleStateHandler : MonoBehaviour
{
	public static ThrottleStateHandler Instance;

	public enum ThrottleType
	{
		Left,
		Right,
		Middle
	}

	public Lever_2DNGUI MiddleLever;
	public Lever_2DNGUI LeftLever;
	public Lever_2DNGUI RightLever;

	// Lever travel in pixels from idle to full throttle
	public float LeverRange = 200.0f;

	// Split levers this close together merge again
	public float MergeDistance = 0.05f;

	public float LeftThrottle { get; private set; }
	public float RightThrottle { get; private set; }
	public bool IsThrottleJoint { get; private set; }
	public bool IsThrottleLocked { get; private set; }

	void Awake()
	{
		Instance = this;
		IsThrottleJoint = true;
	}

	public void SetThrottle(float Value, ThrottleType Type)
	{
		Value = Mathf.Clamp01(Value);

		switch (Type)
		{
			case ThrottleType.Left:
				LeftThrottle = Value;
				IsThrottleJoint = Mathf.Abs(LeftThrottle - RightThrottle) <= MergeDistance;
				break;
			case ThrottleType.Right:
				RightThrottle = Value;
				IsThrottleJoint = Mathf.Abs(LeftThrottle - RightThrottle) <= MergeDistance;
				break;
			case ThrottleType.Middle:
				LeftThrottle = Value;
				RightThrottle = Value;
				IsThrottleJoint = true;
				break;
		}

		// Merged throttles move as one
		if (IsThrottleJoint)
		{
			RightThrottle = LeftThrottle;
		}

		PlaceLevers();
		UpdateEngineTarget();
	}

	// A locked throttle ignores the levers
	public void SetThrottleLocked(bool State)
	{
		IsThrottleLocked = State;
	}

	void Update()
	{
		// Read a lever the player moved
		if (!IsThrottleLocked)
		{
			if (HasMoved(MiddleLever, (LeftThrottle + RightThrottle) * 0.5f))
			{
				SetThrottle(GetLeverValue(MiddleLever), ThrottleType.Middle);
			}
			else if (HasMoved(LeftLever, LeftThrottle))
			{
				SetThrottle(GetLeverValue(LeftLever), ThrottleType.Left);
			}
			else if (HasMoved(RightLever, RightThrottle))
			{
				SetThrottle(GetLeverValue(RightLever), ThrottleType.Right);
			}
		}
		else
		{
			PlaceLevers();
		}

		UpdateEngineTarget();
	}

	float GetLeverValue(Lever_2DNGUI Lever)
	{
		return Mathf.Clamp01(Lever.PercentMovement.y / LeverRange);
	}

	bool HasMoved(Lever_2DNGUI Lever, float Value)
	{
		return (Lever != null) && Lever.isActiveAndEnabled && (Mathf.Abs(Lever.PercentMovement.y - Value * LeverRange) > 0.5f);
	}

	// Put each lever where its throttle is
	void PlaceLevers()
	{
		PlaceLever(MiddleLever, (LeftThrottle + RightThrottle) * 0.5f);
		PlaceLever(LeftLever, LeftThrottle);
		PlaceLever(RightLever, RightThrottle);
	}

	void PlaceLever(Lever_2DNGUI Lever, float Value)
	{
		if ((Lever != null) && (Lever.LeverObject != null))
		{
			Lever.SetPosition(new Vector2(0.0f, Value * LeverRange));
		}
	}

	void UpdateEngineTarget()
	{
		if ((PlaneManager.Instance == null) || (PlaneManager.Instance.CurrentPlane < 0) || (PlaneManager.Instance.CurrentPlane >= FlightManager.Instance.FlightHandlerList.Count))
		{
			return;
		}

		float Target = (LeftThrottle + RightThrottle) * 0.5f;
		FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget = FlightManager.Instance.IsDrivingGearForward ? Target : -Target;
	}
}
