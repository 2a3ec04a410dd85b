using UnityEngine;

/// <summary>
/// The time of day of the sky: a level asks for an hour (SetWantedTime), the sky takes it when the
/// level loads (SetTimeAsWanted), and a retry sets the sky to it again (ReSetTime). The sun turns with
/// the hour: up at 6, highest at 12, down at 18.
/// </summary>
public class SkyboxManager : MonoBehaviour
{
	public static SkyboxManager Instance;

	// The sun's light, turned to the hour
	public Transform SunTransform;

	// Hour the levels fly at unless one asks for another
	public float DefaultTime = 12.0f;

	public float WantedTime { get; private set; }
	public float CurrentTime { get; private set; }

	void Awake()
	{
		Instance = this;
		WantedTime = DefaultTime;
		CurrentTime = DefaultTime;
	}

	public void SetWantedTime(float Hour)
	{
		WantedTime = Mathf.Repeat(Hour, 24.0f);
	}

	public void SetTimeAsWanted()
	{
		CurrentTime = WantedTime;
		ApplyTime();
	}

	public void ReSetTime()
	{
		ApplyTime();
	}

	void ApplyTime()
	{
		if (SunTransform != null)
		{
			SunTransform.rotation = Quaternion.Euler((CurrentTime - 6.0f) * 15.0f, 170.0f, 0.0f);
		}
	}
}
