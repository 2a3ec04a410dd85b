using UnityEngine;

/// <summary>
/// The water bomber's hose (on the water plane): while spraying, the tank empties in SprayDuration
/// seconds and puts out each burning fire of FireManager.FireList the plane passes low over. An empty
/// tank stops the spray; resting on water refills it in RefillDuration seconds.
/// </summary>
public class WaterSprayerManager : MonoBehaviour
{
	public static WaterSprayerManager Instance;

	public ParticleSystem SprayEffect;

	// Seconds of spray in a full tank, and to refill it
	public float SprayDuration = 10.0f;
	public float RefillDuration = 4.0f;

	// Reach of the spray: sideways, and below the plane
	public float SprayRadius = 150.0f;
	public float SprayHeight = 200.0f;

	// Tank 0..1
	public float WaterLevel { get; set; }
	public bool HasLoggedOutOfWater { get; set; }
	public bool IsSpraying { get; private set; }

	private FlightHandler SelfFlightHandler;

	void Awake()
	{
		Instance = this;
		SelfFlightHandler = GetComponent<FlightHandler>();
		WaterLevel = 1.0f;
	}

	public void SetWaterSpray(bool State)
	{
		if (State && (WaterLevel <= 0.0f))
		{
			LogOutOfWater();
			State = false;
		}

		if (State != IsSpraying)
		{
			if (State)
			{
				SoundManager.Instance.PlaySound(SoundManager.SoundList.WaterSpray, 1.0f, 1.0f, true);
			}
			else
			{
				SoundManager.Instance.StopSound(SoundManager.SoundList.WaterSpray);
			}
		}

		IsSpraying = State;

		if (SprayEffect != null)
		{
			if (State)
			{
				SprayEffect.Play(true);
			}
			else
			{
				SprayEffect.Stop(true);
			}
		}
	}

	void Update()
	{
		if ((SelfFlightHandler == null) || !SelfFlightHandler.IsCurrentPlane || (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame))
		{
			return;
		}

		if (!IsSpraying)
		{
			// Refill resting on water
			if (FlightManager.Instance.IsOverWater && FlightManager.Instance.IsOnGround && (WaterLevel < 1.0f))
			{
				WaterLevel = Mathf.Min(WaterLevel + Time.deltaTime / RefillDuration, 1.0f);
				if (WaterLevel >= 1.0f)
				{
					HasLoggedOutOfWater = false;
					MessageLogManager.Instance.AddMessage("Water tank refilled!", MessageLogManager.MessageType.Success, true);
				}
			}
			return;
		}

		WaterLevel = Mathf.Max(WaterLevel - Time.deltaTime / SprayDuration, 0.0f);

		// Put out the fires under the spray
		if (FireManager.Instance != null)
		{
			Vector3 PlanePosition = transform.position;
			for (int i = 0; i < FireManager.Instance.FireList.Count; i++)
			{
				GameObject Fire = FireManager.Instance.FireList[i];
				if ((Fire == null) || !Fire.activeInHierarchy)
				{
					continue;
				}

				Vector3 Offset = PlanePosition - Fire.transform.position;
				float Height = Offset.y;
				Offset.y = 0.0f;
				if ((Offset.magnitude <= SprayRadius) && (Height >= 0.0f) && (Height <= SprayHeight))
				{
					FireManager.Instance.FirePutOut(i);
				}
			}
		}

		if (WaterLevel <= 0.0f)
		{
			SetWaterSpray(false);
			LogOutOfWater();
		}
	}

	void LogOutOfWater()
	{
		if (HasLoggedOutOfWater)
		{
			return;
		}
		HasLoggedOutOfWater = true;
		MessageLogManager.Instance.AddMessage("Out of water! Land on the ocean to refill!", MessageLogManager.MessageType.Warning);
	}
}
