using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The flying plane: one a plane, listed in FlightManager.FlightHandlerList by plane ID. Each fixed
/// step it turns the input and the engine into the rigidbody's velocity and rotation; the physics only
/// moves it and reports its contacts and triggers.
/// Units: speeds in units a second, angles in degrees. The PlaneConfig values are read as:
/// top speed = Sqrt(MaxSpeed); the plane flies (full lift) from LiftSpeedFraction of top speed times
/// UpliftFactor (below it the plane sinks, up to MaxSinkSpeed; in the air an idle engine still glides
/// at GlideFraction of that speed); acceleration = Accel* rate * ForwardForce / 50 a second; EnginePercent moves
/// AccelerationSpeed a fixed step; pitch and roll turn at most *PitchSpeed / *RollSpeed * 100 degrees a
/// second, yaw *YawSpeed * 50; the *Decay values smooth the turn rates and the sideways velocity each
/// fixed step; the auto reset speeds of GlobalPlaneConfig level the nose and wings at that speed * 20
/// degrees a second when there is no input.
/// Crash: a touchdown's hit force is mass * (speed into the surface)^2, and it crashes the plane above
/// GroundHitForceForGroundCrash * BreakForceMultiplier / 75 (Normal 75 keeps the limit as set; Hard 50
/// lowers it, Easy 150 doubles it). With mass 100 that is 10 units a second on Normal.
/// </summary>
public class FlightHandler : MonoBehaviour
{
	public Rigidbody SelfRigidbody;
	public PlanePartHandler SelfPlanePartHandler;
	public ParticleSystem EngineMalfunctionFire;

	// Special button toggles (true) or acts while held (false)
	public bool SpecialIsToggle;

	// Engine power 0..1 (negative in reverse), and where the throttle wants it
	public float EnginePercent { get; set; }
	public float EngineTarget { get; set; }

	// Speed over ground and air, units a second
	public float PlaneSpeed { get; private set; }

	// Each trigger tag the plane is inside, with a count
	public List<CollisionTagData> PartCollisions = new List<CollisionTagData>();

	// Fraction of top speed that gives full lift, and the sink speed with no lift
	public float LiftSpeedFraction = 0.35f;
	public float MaxSinkSpeed = 20.0f;

	// In the air an idle engine still leaves a glide at this share of the lift speed
	public float GlideFraction = 0.8f;

	// Input below this counts as none
	private const float DeadZone = 0.05f;

	// Flight state
	private float ForwardSpeed;
	private float SinkSpeed;
	private float Pitch, Roll, Yaw;
	private float PitchRate, RollRate, YawRate;
	private int GroundContacts;
	private bool IsEngineSoundPlaying;
	private float AlertCooldown;

	public bool IsCurrentPlane
	{
		get
		{
			int Current = PlaneManager.Instance.CurrentPlane;
			return Current >= 0 && Current < FlightManager.Instance.FlightHandlerList.Count && FlightManager.Instance.FlightHandlerList[Current] == this;
		}
	}

	float TopSpeed
	{
		get { return Mathf.Sqrt(FlightManager.Instance.GetActivePlaneConfig().MaxSpeed); }
	}

	// Place the plane on its spawn point and let it fly
	public void StartLevel()
	{
		gameObject.SetActive(true);
		SelfRigidbody.transform.position = FlightManager.Instance.GetStartingPosition();
		SelfRigidbody.transform.rotation = FlightManager.Instance.GetStartingRotation();

		Vector3 Angles = SelfRigidbody.transform.eulerAngles;
		Pitch = -FlightManager.Instance.GetFixedDegrees(Angles.x);
		Yaw = FlightManager.Instance.GetFixedDegrees(Angles.y);
		Roll = 0.0f;
		PitchRate = RollRate = YawRate = 0.0f;
		SinkSpeed = 0.0f;
		GroundContacts = 0;

		// A level that starts in the air starts at the engine's speed
		ForwardSpeed = FlightManager.Instance.IsOnGround ? 0.0f : Mathf.Max(EnginePercent, 0.0f) * TopSpeed;
		SelfRigidbody.velocity = SelfRigidbody.transform.forward * ForwardSpeed;
		SelfRigidbody.angularVelocity = Vector3.zero;
		PlaneSpeed = ForwardSpeed;

		UpdateEngineSFXState();
	}

	// Stop and hide the plane until it is flown again
	public void ResetPlane()
	{
		EnginePercent = 0.0f;
		EngineTarget = 0.0f;
		ForwardSpeed = 0.0f;
		SinkSpeed = 0.0f;
		PlaneSpeed = 0.0f;
		Pitch = Roll = Yaw = 0.0f;
		PitchRate = RollRate = YawRate = 0.0f;
		GroundContacts = 0;
		AlertCooldown = 0.0f;
		PartCollisions.Clear();

		if (SelfRigidbody != null)
		{
			SelfRigidbody.velocity = Vector3.zero;
			SelfRigidbody.angularVelocity = Vector3.zero;
		}

		if ((EngineMalfunctionFire != null) && EngineMalfunctionFire.isPlaying)
		{
			EngineMalfunctionFire.Stop(true);
		}

		UpdateEngineSFXState();
		gameObject.SetActive(false);
	}

	// The engine sound runs while this plane's engine runs
	public void UpdateEngineSFXState()
	{
		bool WantSound = FlightManager.Instance.IsEngineStarted && IsCurrentPlane && gameObject.activeInHierarchy;

		if (WantSound && !IsEngineSoundPlaying)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundList.Engine, 1.0f, 1.0f, true);
		}
		else if (!WantSound && IsEngineSoundPlaying)
		{
			SoundManager.Instance.StopSound(SoundManager.SoundList.Engine);
		}

		IsEngineSoundPlaying = WantSound;
	}

	// Forget a trigger tag, as when its object is switched off under the plane
	public void PartActiveCollisionRemove(string TagName, List<CollisionTagData> CollisionList)
	{
		CollisionList.RemoveAll(Data => Data.TagName == TagName);
	}

	void FixedUpdate()
	{
		if (!IsCurrentPlane || (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame))
		{
			return;
		}

		FlightManager Flight = FlightManager.Instance;
		PlaneConfig Config = Flight.GetActivePlaneConfig();
		float DeltaTime = Time.fixedDeltaTime;

		UpdateEngine(Config);

		// Crashed or finished: the physics alone moves the plane
		if (!Flight.IsControllable)
		{
			SelfRigidbody.useGravity = true;
			UpdateReadouts();
			return;
		}

		Vector2 Stick = GetInput();
		bool HasInput = Stick.magnitude > DeadZone;
		bool Grounded = Flight.IsOnGround;
		float Lift = Mathf.Clamp01(ForwardSpeed * Config.UpliftFactor / (TopSpeed * LiftSpeedFraction));

		// Pitch: the stick sets the wanted nose angle, no input levels it
		float WantedPitch = Stick.y * Config.MaxPitchAngle;
		if (Flight.GetPublicAltitude() >= Flight.PlaneSettings.MaxLimitAltitude)
		{
			WantedPitch = Mathf.Min(WantedPitch, 0.0f);
			ShowAlert("Maximum altitude reached!", MessageLogManager.MessageType.Warning);
		}
		if (Grounded)
		{
			// The nose only lifts at flying speed, and never dips into the ground
			WantedPitch = (Lift >= 1.0f) ? Mathf.Max(WantedPitch, 0.0f) : 0.0f;
		}
		float PitchLimit = (HasInput ? GetPitchSpeed() * 100.0f : Flight.PlaneSettings.PitchAutoResetSpeed * 20.0f);
		float WantedPitchRate = Mathf.Clamp((WantedPitch - Pitch) * 4.0f, -PitchLimit, PitchLimit);

		// Roll: banks toward the stick in the air, within MaxRoll
		float WantedRoll = Grounded ? 0.0f : Stick.x * Config.MaxRoll;
		float RollLimit = (HasInput && !Grounded) ? GetRollSpeed() * 100.0f : Flight.PlaneSettings.RollAutoResetSpeed * Config.RollResetSpeedMultiplier * 20.0f;
		float WantedRollRate = Mathf.Clamp((WantedRoll - Roll) * 4.0f, -RollLimit, RollLimit);
		if ((WantedRollRate > 0.0f && !Flight.IsValidRoll(Roll, 1)) || (WantedRollRate < 0.0f && !Flight.IsValidRoll(Roll, -1)))
		{
			WantedRollRate = 0.0f;
		}

		// Yaw: on the ground the wheels steer (gear down, while rolling); in the air the stick and the bank turn
		float WantedYawRate;
		if (Grounded)
		{
			WantedYawRate = Flight.IsLandingGearDown ? Stick.x * GetYawSpeed() * 50.0f * Mathf.Clamp01(Mathf.Abs(ForwardSpeed) / 10.0f) * Mathf.Sign(ForwardSpeed) : 0.0f;
		}
		else
		{
			float BankTurn = Flight.GetRollPercent(Roll, 1) - Flight.GetRollPercent(Roll, -1);
			WantedYawRate = GetYawSpeed() * 50.0f * (Stick.x * 0.5f + BankTurn * 0.5f);
		}

		// Smooth the turn rates with the plane's decays
		float AngDecay = Grounded ? (HasInput ? Config.GroundAngVeloControlDecay : Config.GroundAngVeloNoControlDecay) : (HasInput ? Config.FlightAngVeloControlDecay : Config.FlightAngVeloNoControlDecay);
		PitchRate = PitchRate * AngDecay + WantedPitchRate * (1.0f - AngDecay);
		RollRate = RollRate * AngDecay + WantedRollRate * (1.0f - AngDecay);
		YawRate = YawRate * AngDecay + WantedYawRate * (1.0f - AngDecay);

		Pitch = Mathf.Clamp(Pitch + PitchRate * DeltaTime, -Config.MaxPitchAngle, Config.MaxPitchAngle);
		Roll = Mathf.Clamp(Roll + RollRate * DeltaTime, -Config.MaxRoll, Config.MaxRoll);
		Yaw = Flight.GetFixedDegrees(Yaw + YawRate * DeltaTime);
		if (Grounded)
		{
			Pitch = Mathf.Max(Pitch, 0.0f);
		}

		// Speed: toward the engine's share of top speed at the rate of its throttle band
		UpdateSpeed(Config, Grounded, DeltaTime);


		// Climbing costs speed, diving gains it
		if (!Grounded)
		{
			ForwardSpeed -= 9.81f * Mathf.Sin(Pitch * Mathf.Deg2Rad) * DeltaTime;
		}
		ForwardSpeed = Mathf.Min(ForwardSpeed, TopSpeed * 1.2f);

		// Without enough speed the plane sinks
		float VeloDecay = Grounded ? (HasInput ? Config.GroundVeloControlDecay : Config.GroundVeloNoControlDecay) : (HasInput ? Config.FlightVeloControlDecay : Config.FlightVeloNoControlDecay);
		float WantedSink = Grounded ? 0.0f : -(1.0f - Lift) * MaxSinkSpeed;
		SinkSpeed = SinkSpeed * VeloDecay + WantedSink * (1.0f - VeloDecay);

		Quaternion Heading = Quaternion.Euler(-Pitch, Yaw, -Roll);
		SelfRigidbody.transform.rotation = Heading;
		Vector3 NoseVelocity = Quaternion.Euler(-Pitch, Yaw, 0.0f) * Vector3.forward * ForwardSpeed;
		Vector3 Velocity = NoseVelocity + Vector3.up * SinkSpeed;
		if (Grounded && Velocity.y < 0.0f)
		{
			// Gravity keeps the wheels on the ground
			Velocity.y = 0.0f;
		}
		SelfRigidbody.velocity = Velocity;
		SelfRigidbody.angularVelocity = Vector3.zero;

		// The model sinks the plane in the air; on the ground gravity keeps it pressed down
		SelfRigidbody.useGravity = Grounded;

		UpdateReadouts();
		UpdateAlerts(DeltaTime);
	}

	// EnginePercent follows EngineTarget while the engine runs and falls to 0 when off
	void UpdateEngine(PlaneConfig Config)
	{
		FlightManager Flight = FlightManager.Instance;
		float Target = Flight.IsEngineStarted ? EngineTarget : 0.0f;

		// A failing engine gives half its power
		if (Flight.IsMalfunctionActive)
		{
			Target *= 0.5f;
			if ((EngineMalfunctionFire != null) && !EngineMalfunctionFire.isPlaying)
			{
				EngineMalfunctionFire.Play(true);
			}
		}

		// Reverse only pushes on the ground
		if (!Flight.IsOnGround)
		{
			Target = Mathf.Max(Target, 0.0f);
		}

		EnginePercent = Mathf.MoveTowards(EnginePercent, Target, Config.AccelerationSpeed);
	}

	void UpdateSpeed(PlaneConfig Config, bool Grounded, float DeltaTime)
	{
		float Rate;
		float WantedSpeed;

		if (EnginePercent < 0.0f)
		{
			// Reverse: slowly backwards, on the ground only
			WantedSpeed = EnginePercent * TopSpeed * 0.1f;
			Rate = (ForwardSpeed > WantedSpeed) ? Config.AccelSpeedUpReverseGrounded : Config.AccelSlowDownReverseGrounded;
			if (ForwardSpeed > 0.0f)
			{
				Rate = Config.AccelSlowDownReverseGrounded;
			}
		}
		else
		{
			WantedSpeed = Grounded ? EnginePercent * TopSpeed : Mathf.Max(EnginePercent * TopSpeed, TopSpeed * LiftSpeedFraction * GlideFraction);
			bool SpeedingUp = ForwardSpeed < WantedSpeed;

			if (EnginePercent >= 0.75f)
			{
				Rate = SpeedingUp ? (Grounded ? Config.AccelSpeedUpMaxGrounded : Config.AccelSpeedUpMax) : (Grounded ? Config.AccelSlowDownMaxGrounded : Config.AccelSlowDownMax);
			}
			else if (EnginePercent >= 0.5f)
			{
				Rate = SpeedingUp ? (Grounded ? Config.AccelSpeedUpMidHighGrounded : Config.AccelSpeedUpMidHigh) : (Grounded ? Config.AccelSlowDownMidHighGrounded : Config.AccelSlowDownMidHigh);
			}
			else if (EnginePercent >= 0.25f)
			{
				Rate = SpeedingUp ? (Grounded ? Config.AccelSpeedUpMidLowGrounded : Config.AccelSpeedUpMidLow) : (Grounded ? Config.AccelSlowDownMidLowGrounded : Config.AccelSlowDownMidLow);
			}
			else
			{
				Rate = SpeedingUp ? (Grounded ? Config.AccelSpeedUpMinGrounded : Config.AccelSpeedUpMin) : (Grounded ? Config.AccelSlowDownMinGrounded : Config.AccelSlowDownMin);
			}
		}

		ForwardSpeed = Mathf.MoveTowards(ForwardSpeed, WantedSpeed, Rate * Config.ForwardForce / 50.0f * DeltaTime);
	}

	// Speed and height for the displays and the rules
	void UpdateReadouts()
	{
		FlightManager Flight = FlightManager.Instance;

		PlaneSpeed = SelfRigidbody.velocity.magnitude;
		Flight.FlightSpeed = PlaneSpeed;

		// Height above whatever ground is below, else above sea level
		Vector3 Position = SelfRigidbody.transform.position;
		RaycastHit Hit;
		Flight.PrevAltitude = Flight.Altitude;
		if (Physics.Raycast(Position + Vector3.up * 0.5f, Vector3.down, out Hit, 100000.0f, Flight.GroundLayerMask, QueryTriggerInteraction.Ignore))
		{
			Flight.Altitude = Mathf.Max(Hit.distance - 0.5f, 0.0f);
		}
		else
		{
			Flight.Altitude = Mathf.Max(Position.y, 0.0f);
		}
	}

	// Low and high altitude warnings, not more often than the alert cooldown
	void UpdateAlerts(float DeltaTime)
	{
		FlightManager Flight = FlightManager.Instance;
		AlertCooldown -= DeltaTime;

		bool Diving = !Flight.IsOnGround && (Flight.GetPublicAltitude() < Flight.PlaneSettings.MinLimitAltitude) && (SelfRigidbody.velocity.y < -GetCrashSpeed());
		if (Diving && !Flight.IsLowAltitudeAlertActive)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundList.PullUpWarn);
			ShowAlert("Pull up!", MessageLogManager.MessageType.Critical);
		}
		else if (!Diving && Flight.IsLowAltitudeAlertActive)
		{
			SoundManager.Instance.StopSound(SoundManager.SoundList.PullUpWarn);
		}
		Flight.IsLowAltitudeAlertActive = Diving;
	}

	void ShowAlert(string Text, MessageLogManager.MessageType Type)
	{
		if (AlertCooldown > 0.0f)
		{
			return;
		}
		AlertCooldown = FlightManager.Instance.PlaneSettings.AlertCooldownTime;
		MessageLogManager.Instance.AddMessage(Text, Type);
	}

	// Joystick in Buttons mode, device tilt otherwise; x rolls right, y lifts the nose. Split throttles turn the plane too.
	Vector2 GetInput()
	{
		Vector2 Stick = Vector2.zero;

		if (GameManager.Instance.ActiveControlMode == GameManager.ControlModes.Accelerometer)
		{
			if (AccelerometerManager.Instance != null)
			{
				Stick = AccelerometerManager.Instance.TiltInput;
			}
		}
		else if ((FlightJoystick.Instance != null) && FlightJoystick.Instance.isActiveAndEnabled)
		{
			Stick = FlightJoystick.Instance.JoystickInput;
		}

		if ((ThrottleStateHandler.Instance != null) && !ThrottleStateHandler.Instance.IsThrottleJoint)
		{
			Stick.x += ThrottleStateHandler.Instance.LeftThrottle - ThrottleStateHandler.Instance.RightThrottle;
		}

		return new Vector2(Mathf.Clamp(Stick.x, -1.0f, 1.0f), Mathf.Clamp(Stick.y, -1.0f, 1.0f));
	}

	bool IsTiltMode
	{
		get { return GameManager.Instance.ActiveControlMode == GameManager.ControlModes.Accelerometer; }
	}

	float GetPitchSpeed()
	{
		PlaneConfig Config = FlightManager.Instance.GetActivePlaneConfig();
		return IsTiltMode ? Config.AccelerometerPitchSpeed : Config.ButtonPitchSpeed;
	}

	float GetRollSpeed()
	{
		PlaneConfig Config = FlightManager.Instance.GetActivePlaneConfig();
		return IsTiltMode ? Config.AccelerometerRollSpeed : Config.ButtonRollSpeed;
	}

	float GetYawSpeed()
	{
		PlaneConfig Config = FlightManager.Instance.GetActivePlaneConfig();
		return IsTiltMode ? Config.AccelerometerYawSpeed : Config.ButtonYawSpeed;
	}

	// Speed into a surface above which a touchdown wrecks the plane, at this difficulty
	float GetCrashSpeed()
	{
		float CrashForce = FlightManager.Instance.PlaneSettings.GroundHitForceForGroundCrash * FlightManager.Instance.BreakForceMultiplier / 75.0f;
		return Mathf.Sqrt(CrashForce / Mathf.Max(SelfRigidbody.mass, 0.0001f));
	}

	void OnCollisionEnter(Collision Col)
	{
		if (!IsCurrentPlane || !IsGround(Col.collider))
		{
			return;
		}

		FlightManager Flight = FlightManager.Instance;
		GroundContacts++;

		// Hit force from the speed into the surface
		Vector3 Normal = (Col.contacts != null && Col.contacts.Length > 0) ? Col.contacts[0].normal : Vector3.up;
		float ImpactSpeed = Mathf.Abs(Vector3.Dot(Col.relativeVelocity, Normal));
		float HitForce = SelfRigidbody.mass * ImpactSpeed * ImpactSpeed;
		Flight.GroundHitForce = HitForce;

		if (IsWater(Col.collider))
		{
			Flight.IsOverWater = true;
		}

		if (HitForce > Flight.PlaneSettings.GroundHitForceForGroundCrash * Flight.BreakForceMultiplier / 75.0f)
		{
			Flight.OnCrashed(IsWater(Col.collider) ? FlightManager.CrashTypes.Water : FlightManager.CrashTypes.Other);
			return;
		}

		if (!Flight.IsOnGround && Flight.IsControllable)
		{
			SinkSpeed = 0.0f;
			Flight.OnPlaneGrounded();
		}
	}

	void OnCollisionExit(Collision Col)
	{
		if (!IsCurrentPlane || !IsGround(Col.collider))
		{
			return;
		}

		GroundContacts = Mathf.Max(GroundContacts - 1, 0);

		if (IsWater(Col.collider))
		{
			FlightManager.Instance.IsOverWater = false;
		}

		if ((GroundContacts == 0) && FlightManager.Instance.IsOnGround && FlightManager.Instance.IsControllable)
		{
			FlightManager.Instance.HasLeftGround = true;
			FlightManager.Instance.OnPlaneLiftOff();
		}
	}

	void OnTriggerEnter(Collider Other)
	{
		if (!IsCurrentPlane)
		{
			return;
		}

		// Water that isn't solid for this plane wrecks it
		if (IsWater(Other))
		{
			FlightManager.Instance.OnCrashed(FlightManager.CrashTypes.Water);
			return;
		}

		CollisionTagData Data = PartCollisions.Find(Entry => Entry.TagName == Other.tag);
		if (Data != null)
		{
			Data.TotalActive++;
		}
		else
		{
			PartCollisions.Add(new CollisionTagData(Other.tag));
		}

		if (Other.CompareTag("Landing Zone"))
		{
			FlightManager.Instance.IsInLandingZone = true;
		}
	}

	void OnTriggerExit(Collider Other)
	{
		if (!IsCurrentPlane)
		{
			return;
		}

		CollisionTagData Data = PartCollisions.Find(Entry => Entry.TagName == Other.tag);
		if (Data == null)
		{
			return;
		}

		Data.TotalActive--;
		if (Data.TotalActive <= 0)
		{
			PartCollisions.Remove(Data);
			if (Other.CompareTag("Landing Zone"))
			{
				FlightManager.Instance.IsInLandingZone = false;
			}
		}
	}

	// Solid ground or water the plane can stand on
	bool IsGround(Collider Other)
	{
		return !Other.isTrigger && ((FlightManager.Instance.GroundLayerMask.value & (1 << Other.gameObject.layer)) != 0);
	}

	bool IsWater(Collider Other)
	{
		GameObject MainMap = MenuScreenManager.Instance.MainMap;
		WaterReferences Water = (MainMap != null) ? MainMap.GetComponent<WaterReferences>() : null;
		return (Water != null) && (Other is BoxCollider) && Water.WaterColliders.Contains((BoxCollider)Other);
	}
}
