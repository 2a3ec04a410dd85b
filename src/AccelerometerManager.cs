using UnityEngine;

/// <summary>
/// Tilt steering: the device's tilt away from the calibrated level position gives the pitch and roll
/// input. Tilting the top of the device back lifts the nose, tilting it right rolls right.
/// </summary>
public class AccelerometerManager : MonoBehaviour
{
	public static AccelerometerManager Instance;

	// Change of the accelerometer reading (in g) that gives full input
	public float TiltRange = 0.4f;

	// x rolls right, y lifts the nose, each -1..1
	public Vector2 TiltInput { get; private set; }

	// The reading taken as level
	public Vector3 CalibrationAcceleration { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	// The device's current position becomes level
	public void SetCalibrationAngle()
	{
		CalibrationAcceleration = Input.acceleration;
	}

	void Update()
	{
		Vector3 Tilt = Input.acceleration - CalibrationAcceleration;
		TiltInput = new Vector2(Mathf.Clamp(Tilt.x / TiltRange, -1.0f, 1.0f), Mathf.Clamp(Tilt.y / TiltRange, -1.0f, 1.0f));
	}
}
