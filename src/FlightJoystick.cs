using UnityEngine;

/// <summary>
/// The on-screen joystick (GameManager.JoystickObject): dragging the thumb away from the centre gives
/// the pitch and roll input, pulling it down lifts the nose. Letting go centres it.
/// </summary>
public class FlightJoystick : MonoBehaviour
{
	public static FlightJoystick Instance;

	// The thumb sprite that follows the finger
	public Transform Thumb;

	// Drag in pixels that gives full input
	public float Radius = 100.0f;

	// x rolls right, y lifts the nose, each -1..1
	public Vector2 JoystickInput { get; private set; }

	private Vector2 Offset = Vector2.zero;
	private bool IsPressed;

	void Awake()
	{
		Instance = this;
	}

	void OnDisable()
	{
		Centre();
	}

	void OnPress(bool Pressed)
	{
		IsPressed = Pressed;

		if (Pressed)
		{
			FlightManager.Instance.HasTouchedJoystick = true;
		}
		else
		{
			Centre();
		}
	}

	void OnDrag(Vector2 Movement)
	{
		if (!IsPressed)
		{
			return;
		}

		Offset += Movement;
		if (Offset.magnitude > Radius)
		{
			Offset = Offset.normalized * Radius;
		}
		JoystickInput = new Vector2(Offset.x / Radius, -Offset.y / Radius);
		PlaceThumb();
	}

	void Centre()
	{
		IsPressed = false;
		Offset = Vector2.zero;
		JoystickInput = Vector2.zero;
		PlaceThumb();
	}

	void PlaceThumb()
	{
		if (Thumb != null)
		{
			Thumb.localPosition = new Vector3(Offset.x, Offset.y, 0.0f);
		}
	}
}
