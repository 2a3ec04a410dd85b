using UnityEngine;

/// <summary>
/// The camera rig: follows the current plane's position and heading. The camera itself sits on one of
/// the rig's dock points (DockToCameraPoint); the camera button moves it to the next one.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public static CameraFollow Instance;

	// The camera on the rig, and its dock point mover
	public Camera FollowCamera;
	public DockToCameraPoint CameraDock;

	// How fast the rig catches up with the plane's heading, a second
	public float TurnSpeed = 4.0f;

	void Awake()
	{
		Instance = this;
	}

	// Snap behind the plane on the first dock point
	public void ResetCamera()
	{
		Transform Target = GetTarget();
		if (Target != null)
		{
			transform.position = Target.position;
			transform.rotation = Quaternion.Euler(0.0f, Target.eulerAngles.y, 0.0f);
		}

		if ((CameraDock != null) && (CameraDock.CameraDockPoints.Count > 0))
		{
			CameraDock.SwitchToDockPoint(0);
		}
	}

	public void SetFarClipRange(float Range)
	{
		if (FollowCamera != null)
		{
			FollowCamera.farClipPlane = Range;
		}
	}

	void LateUpdate()
	{
		Transform Target = GetTarget();
		if (Target == null)
		{
			return;
		}

		// Keep on the plane, turn with its heading
		transform.position = Target.position;
		Quaternion Wanted = Quaternion.Euler(0.0f, Target.eulerAngles.y, 0.0f);
		transform.rotation = Quaternion.Slerp(transform.rotation, Wanted, Mathf.Clamp01(TurnSpeed * Time.deltaTime));
	}

	// The current plane while a level is flown
	Transform GetTarget()
	{
		if ((LevelManager.Instance == null) || (LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.Menu) || (PlaneManager.Instance.CurrentPlane < 0))
		{
			return null;
		}

		if (PlaneManager.Instance.CurrentPlane >= FlightManager.Instance.FlightHandlerList.Count)
		{
			return null;
		}

		return FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].transform;
	}
}
