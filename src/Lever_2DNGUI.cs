/*
 * Maps vertical drags on an NGUI widget to the local depth of a lever object and exposes the raw
 * offset as PercentMovement. Enabling the object resets the lever to zero and unlocks control.
 */
using UnityEngine;

public class Lever_2DNGUI : MonoBehaviour
{
	public GameObject LeverObject;

	private Vector2 CurPos = Vector2.zero;
	public Vector2 PercentMovement = Vector2.zero;

	private bool IsControlLocked = false;

	public static Lever_2DNGUI Instance;

	void OnEnable()
	{
		//set instance
		if(!Instance)
		{
			Instance = this;
		}
		
		ResetPosition();
		SetControlLock(false);
	}

	void OnDisable()
	{
		Instance = null;
	}

	public void SetControlLock(bool State)
	{
		IsControlLocked = State;
	}

	bool CanUseThrottle()
	{
		return true;
	}
	
	void OnPress(bool State)
	{
		if(!CanUseThrottle())
		{
			if(!FlightManager.Instance.IsEngineStarted)
			{
				MessageLogManager.Instance.AddMessage("Engine must be started to increase throttle!", MessageLogManager.MessageType.Normal, false);
			}
		}
	}
	
	void OnDrag(Vector2 Movement)
	{
		if(!CanUseThrottle())
		{
			return;
		}

		// Only the vertical part of a drag accumulates; horizontal movement is dropped.
		CurPos += new Vector2(0.0f, Movement.y);
		SetPosition(CurPos);
	}

	public void ResetPosition()
	{
		SetPosition(new Vector2(0.0f, 0.0f));
		CurPos = new Vector2(0.0f, 0.0f);
	}

	/// <summary>
	/// The x component is always zeroed, and y is copied unscaled into PercentMovement and into the
	/// lever's local z.
	/// </summary>
	public void SetPosition(Vector2 Position, bool IsPercentage = false)
	{	
		if(IsPercentage)
		{
			Position = new Vector2(0.0f, Position.y);
		}

		Position = new Vector2(0.0f, Position.y);

		CurPos = Position;

		PercentMovement = new Vector2(Position.x, Position.y);
		
		LeverObject.transform.localPosition = new Vector3(0.0f, 0.0f, Position.y);
	}
}
