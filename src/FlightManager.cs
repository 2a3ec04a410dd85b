/*
 * Runs the flight state of the player's plane as a scene singleton. It holds the flags and timers
 * that other components read and write. Each in-game frame it sets gravity and wheel friction,
 * tracks the distance to the target, runs the out-of-bounds countdown and random radio chatter,
 * and handles progress on slow stops in a landing zone. StartLevel calls ResetPlane to clear most
 * flags, timers and controls, then applies level-specific starting conditions and starts the
 * plane's FlightHandler, which is always looked up as FlightHandlerList at
 * PlaneManager.Instance.CurrentPlane. OnCrashed guards against repeat crashes, turns the engine
 * off and fails the level from a coroutine at the end of the frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable so Unity can show and save these values as a nested group on the FlightManager
/// inspector through the PlaneSettings field.
/// </summary>
[Serializable]
public class GlobalPlaneConfig
{
	[Header("Simple settings")]
	public float GroundHitForceForGroundCrash = 10000.0f; // if hit ground with force greater than this, crash!
	public float MinLimitAltitude = 2000.0f;
	public float MaxLimitAltitude = 10000.0f;
	[Header("Cooldown before showing a new alert after a previous one")]
	public float AlertCooldownTime = 5.0f;
	public float PitchAutoResetSpeed = 1.0f;
	public float RollAutoResetSpeed = 1.0f;
}

public class FlightManager : MonoBehaviour
{
	// Static singleton instance
	public static FlightManager Instance;

	/// <summary>
	/// Set from the level's first goal in StartLevel; UpdateDistanceFromDest measures from the
	/// plane to this point.
	/// </summary>
	public Vector3 CurrentTargetDestination { get; set; }
	public bool IsCrashed { get; set; }
	public bool IsControllable { get; set; }
	public bool IsInNoFlyZone { get; set; }
	public bool IsOverWater { get; set; }
	public bool IsOnGround { get; set; }
	public bool IsEngineStarted { get; set; }
	public bool IsLowAltitudeAlertActive { get; set; }
	public bool IsInLandingZone { get; set; }
	public int CurFlightStage { get; set; }
	public bool IsDoorLocked { get; set; }
	public bool IsComsActive { get; set; }
	public bool IsSeatbeltActive { get; set; }
	public bool IsElectricEnabled { get; set; }
	public bool IsElectricLocked { get; set; }
	public bool IsBacklightEnabled { get; set; }
	public bool IsLandingGearDown { get; set; }
	public bool IsDrivingGearForward { get; set; }
	public bool HasLeftGround { get; set; }
	public bool HasTouchedJoystick { get; set; }
	public float FlightSpeed { get; set; }
	public float GroundHitForce { get; set; }
	public bool BonusStarCollected { get; set; }
	public float Altitude { get; set; }
	public float PrevAltitude { get; set; }
	public float FixedAltitude { get; set; }
	public float PrevFixedAltitude { get; set; }
	/// <summary>
	/// Recomputed only on in-game frames, so outside a level it keeps its last value.
	/// </summary>
	public float DistanceFromDest { get; private set; }
	/// <summary>
	/// Grows in Update while the plane is controllable and off the ground, and is zeroed only by
	/// ResetPlane, so it sums all airborne time in a level.
	/// </summary>
	public float TimeOffGround { get; set; }
	/// <summary>
	/// Counted with unscaled time, so double speed does not make it grow faster, unlike the no-fly
	/// and off-ground timers which use scaled time.
	/// </summary>
	public float TotalTimeInLevel { get; private set; }
	/// <summary>
	/// Zeroed when the plane comes back inside the boundary, so each exit starts a fresh countdown.
	/// </summary>
	public float TimeInNoFlyZone { get; private set; }
	/// <summary>
	/// Set only while in a landing zone on the ground with the gear down; cleared by ResetPlane and
	/// on each stage change.
	/// </summary>
	public bool HasMadeValidLandingTouchDown { get; private set; }
	public int TotalChainedCrashes { get; set; }
	public bool IsMalfunctionActive { get; set; }
	public LevelDataHandler LoadedLevelPrefab { get; set; }

	// Pooling systems
	public List<GameObject> ActiveSplashEffects { get; set; }
	public int CurExplosionPoolID { get; set; }
	/// <summary>
	/// Filled in Awake with stopped fire effects; on failure every entry is unparented but kept.
	/// </summary>
	public List<GameObject> ExplosionPool { get; set; }

	// Public assigned vars
	public LayerMask GroundLayerMask;
	public Material ActiveWaypointMaterial;
	public Material InactiveWaypointMaterial;
	public Material CollectedWaypointMaterial;
	public GlobalPlaneConfig PlaneSettings;
	public GameObject SplashEffect;
	public GameObject FireEffect;

	// Public vars
	public float BreakForceMultiplier = 1.0f;
	/// <summary>
	/// Seconds allowed outside the boundary before the level fails as out of bounds.
	/// </summary>
	public float NoFlyZoneTime = 10.0f;

	// Local vars
	private float Angle;
	/// <summary>
	/// Read only when Awake builds the pool, so changing it later does not resize ExplosionPool.
	/// </summary>
	private int MaxExplosionPool = 5;

	// Register all planes when map is loaded
	public List<FlightHandler> FlightHandlerList = new List<FlightHandler>();

	// Called when FAB button is pressed
	public MenuButtonHandler SpecialButtonHandler;

	// The physics material to use on idle planes
	public PhysicMaterial FakeWheelPhysicsMaterial;

	// Auto stabilization variables
	float TimeRemaningToGetAltitude = 0f;
	float TargetAltitude;

	/// <summary>
	/// Requested state; Time.timeScale follows it only through UpdateTimescaleDoubleSpeed.
	/// </summary>
	public bool IsDoubleSpeedActive { get; set; }
	
	//Timer for when your plane is going backwards for too long
	private float BackHoldTime = 0;

	void Awake()
	{
		// Must be set before CreatePooledExplosions, which reads FireEffect through Instance.
		Instance = this; // Set for static singleton

		// Both lists must exist before CreatePooledExplosions adds to ExplosionPool and before
		// DelayedFailLevel iterates them.
		ActiveSplashEffects = new List<GameObject>();
		ExplosionPool = new List<GameObject>();

		CreatePooledExplosions();
	}

	void CreatePooledExplosions()
	{
		for (int i= 0; i < MaxExplosionPool; i++)
		{
			GameObject NewExplosionEffect = Instantiate(Instance.FireEffect, Vector3.zero, Quaternion.identity);
			// Stopped right after creation so the pooled effects, spawned at the world origin, do
			// not play there.
			NewExplosionEffect.GetComponent<ParticleSystem>().Stop(true);
			ExplosionPool.Add(NewExplosionEffect);
		}
	}
	
	/// <summary>
	/// Seconds since the last chatter and the randomly drawn wait before the next; Update compares
	/// the two.
	/// </summary>
	float TimeSinceLastChatter;
	float RandChatterDelay;

	public void UpdateDistanceFromDest()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame) // Don't run logic if not in game
			return;

		// Indexes FlightHandlerList with CurrentPlane, so it needs a selected plane whose handler
		// is registered.
		DistanceFromDest = Vector3.Distance(FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position, CurrentTargetDestination);
	}


	public int GetPublicFixedAltitude()
	{
		// Scales raw altitude by 4 and rounds to the nearest integer; e.g. 12.6 gives 50.4,
		// returned as 50.
		return Mathf.RoundToInt((Altitude * 4));
	}

	/// <summary>
	/// Same result as GetPublicFixedAltitude: 4 times Altitude, rounded.
	/// </summary>
	public int GetPublicAltitude()
	{
		return Mathf.RoundToInt((Altitude * 4));
	}

	public PlaneConfig GetActivePlaneConfig()
	{
		// Config of the plane at CurrentPlane in PlaneManager.Planes; the roll checks below read
		// MaxRoll from it on every call.
		return PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].PlaneSettings;
	}

	/// <summary>
	/// Sets rather than flips the flag, which is how ResetPlane turns double speed off.
	/// </summary>
	public void ToggleDoubleSpeed(bool Force)
	{
		IsDoubleSpeedActive = Force;
		UpdateTimescaleDoubleSpeed();
	}
	
	public void ToggleDoubleSpeed()
	{
		IsDoubleSpeedActive = !IsDoubleSpeedActive;
		UpdateTimescaleDoubleSpeed();
	}

	/// <summary>
	/// Leaves Time.timeScale alone when it is below 1, e.g. 0 while paused, so then only the flag
	/// changes; at 1 or above it becomes 2 when active and 1 when not.
	/// </summary>
	public void UpdateTimescaleDoubleSpeed()
	{
		// Only update if normal speed
		if (Time.timeScale >= 1.0f)
		{
			// Toggle speed
			Time.timeScale = IsDoubleSpeedActive ? 2.0f : 1.0f;
		}
	}

	void Update()
	{
		// Don't run logic if not in game
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
			return;

		// Update the plane physics handling
		if (IsControllable)
		{
			// Normal planes gravity settings
			Physics.gravity = new Vector3(0.0f, -9.81f, 0.0f);
			// Physics.gravity is global and the material is shared, so these settings apply to
			// every body using them; without control, gravity doubles and wheel friction rises
			// from 0 to 0.5.
			FakeWheelPhysicsMaterial.dynamicFriction = 0.0f;
		}
		else
		{
			// Non-flyable planes gravity settings
			Physics.gravity = new Vector3(0.0f, -9.81f * 2.0f, 0.0f);
			FakeWheelPhysicsMaterial.dynamicFriction = 0.5f;
		}

		// Update the distance from the destination text
		UpdateDistanceFromDest();

		// The self marker follows the plane only when a plane index is selected.
		if (PlaneManager.Instance.CurrentPlane >= 0)
		{
			MinimapManager.Instance.SetMarkerLocation(MinimapManager.MarkerType.SelfMarker, 0, FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position);
		}

		// Is plane still controllable?
		if (IsControllable == true)
		{
			// Runs only while controllable, so a crashed or finished plane never enters or leaves
			// the no-fly state.
			CheckInNoFlyZone();

			// Random Chatter
			TimeSinceLastChatter += Time.deltaTime;

			if (TimeSinceLastChatter >= RandChatterDelay)
			{
				// RandChatterDelay is 0 after ResetPlane, so the first pass only draws a delay
				// without playing chatter; later passes play a clip and draw a new wait of 10 to
				// 40 seconds.
				if (RandChatterDelay > 0.0000f)
				{
					SoundManager.Instance.PlayChatter();
				}

				RandChatterDelay = UnityEngine.Random.Range(10.0f, 40.0f);
				TimeSinceLastChatter = 0.0f;
			}

			TotalTimeInLevel += Time.unscaledDeltaTime;

			// Increment no fly timer
			if (IsInNoFlyZone == true)
			{
				// Uses scaled time, so double speed halves the real countdown; with the default of
				// 10, after 3.4 s the message shows RoundToInt(6.6) = 7.
				TimeInNoFlyZone += Time.deltaTime;
				MessageLogManager.Instance.AddMessage("You're leaving the map! Failure in (" + Mathf.RoundToInt(NoFlyZoneTime - TimeInNoFlyZone).ToString() + ")", MessageLogManager.MessageType.Critical);

				// The level fails once: clearing IsControllable stops this whole branch on later
				// frames.
				if (TimeInNoFlyZone >= NoFlyZoneTime)
				{
					LevelManager.Instance.LevelFailed(LevelManager.FailureReason.OutOfBounds, true);
					IsControllable = false;
				}
			}

			// Has landed in landing zone and landing gear is down?
			if ((IsInLandingZone == true) && (IsOnGround == true))
			{
				// Check if landing gear is down before unlocking stage toggler to give player a chance to redo
				if (IsLandingGearDown == true)
				{
					// Stays true even if the gear is raised afterwards, until a stage change or
					// ResetPlane clears it.
					HasMadeValidLandingTouchDown = true;
				}

				// If player is moving slowly in landing zone
				if (FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed <= 1.0f)
				{
					// Levels 11 and 39 loop between airports: each slow stop in the zone picks a
					// new destination airport instead of completing the level.
					if ((LevelManager.Instance.ActiveLevelID == 11) || (LevelManager.Instance.ActiveLevelID == 39))
					{
						// Parent of the airport just reached, used below to reject destinations
						// that share it.
						Transform OldAirport = LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[LevelManager.Instance.LastDestinationAirportID].Obj.transform.parent;

						// Hide landing zone indicator
						IsInLandingZone = false;
						// Clearing IsInLandingZone and the Landing Zone collision keeps the next
						// frame from re-running this block while the plane is still stopped here.
						FlightHandlerList[PlaneManager.Instance.CurrentPlane].PartActiveCollisionRemove("Landing Zone", FlightHandlerList[PlaneManager.Instance.CurrentPlane].PartCollisions);
						HasMadeValidLandingTouchDown = false;
						
						// Deactivate old runway
						if (LevelManager.Instance.ActiveLevelStage == 0)
						{
							// At stage 0 the plane left from a spawn airport, at later stages from
							// a former destination; both lists are indexed with
							// SelectedSpawnAirportID.
							LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].SpawnAirports[LevelManager.Instance.SelectedSpawnAirportID].Obj.SetActive(false);
						}
						else
						{
							LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[LevelManager.Instance.SelectedSpawnAirportID].Obj.SetActive(false);
						}

						// Remove old runway marker
						LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[LevelManager.Instance.LastDestinationAirportID].Obj.GetComponent<RunwayData>().RunwayPos.gameObject.SetActive(false);

						
						// Write to variables
						int maximum = LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport.Count;
						// Starting at -1 forces at least one draw; the int Random.Range excludes
						// maximum, so picks run 0 to Count-1 until one's parent differs from
						// OldAirport.
						int randomnumber = -1;

						// As long as a number is not found in other airport parent, set it as the destination
						while ((randomnumber < 0) || (LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[randomnumber].Obj.transform.parent == OldAirport))
							randomnumber = UnityEngine.Random.Range(0, maximum);

						// The reached airport becomes the next departure and the new pick becomes
						// the next destination.
						LevelManager.Instance.SelectedSpawnAirportID = LevelManager.Instance.LastDestinationAirportID;
						LevelManager.Instance.LastDestinationAirportID = randomnumber;

						// Increment player
						TimerManager.Instance.AddTime(UnityEngine.Random.Range(Mathf.Clamp(100 - (LevelManager.Instance.ActiveLevelStage * 5), 20, 100),150), true /* true = DontLogToMessageLog */);
						// The bonus above draws an integer from a floor of 100 minus 5 per stage,
						// clamped to 20..100, up to 149: stage 0 gives 100 to 149, stage 4 gives
						// 80 to 149, stage 16 or later 20 to 149. Stage rises only after, so the
						// bonus uses the old stage.
						LevelManager.Instance.ActiveLevelStage++;
						MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.LandingZone);
						
						// The new destination and its runway marker are shown and given a minimap
						// marker, then both flare batches are refreshed for the changed objects.
						LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[randomnumber].Obj.SetActive(true);
						LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[randomnumber].Obj.GetComponent<RunwayData>().RunwayPos.gameObject.SetActive(true);
						MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[randomnumber].Obj.transform.position, new Vector3(1.75f, 1.75f, 1.75f), new Color(1, 1, 1, 0.8f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
						LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
						LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
					}
					else
					{
						// Not enough goals, mark as complete
						if ((LevelManager.Instance.CurLevelDataHandler.GoalPositions.Count <= 1) || (LevelManager.Instance.CurLevelDataHandler.GoalPositions.Count - 1 <= LevelManager.Instance.ActiveLevelStage))
						{
							// Level complete!
							LevelManager.Instance.LevelComplete();
							// Completion comes when GoalPositions has one entry or none, or when
							// the stage has reached its last index; e.g. with 3 goals, landings at
							// stages 0 and 1 advance and the landing at stage 2 completes.
							IsControllable = false;
						}
						else // More goals besides current one, update goal
						{
							// Updating
							if (LevelManager.Instance.ActiveLevelStage == 0)
							{
								// At stage 0 the spawn point is hidden; at later stages the
								// current goal's parent, which is also hidden after the message.
								LevelManager.Instance.CurLevelDataHandler.SpawnPoints[LevelManager.Instance.SelectedSpawnAirportID].gameObject.SetActive(false);
							}
							else
							{
								LevelManager.Instance.CurLevelDataHandler.GoalPositions[LevelManager.Instance.ActiveLevelStage].parent.gameObject.SetActive(false);
							}

							// Notify player
							MessageLogManager.Instance.AddMessage("GPS updated with next destination!", MessageLogManager.MessageType.Success);

							// Deactivate old waypoint
							LevelManager.Instance.CurLevelDataHandler.GoalPositions[LevelManager.Instance.ActiveLevelStage].parent.gameObject.SetActive(false);

							// Increment
							LevelManager.Instance.ActiveLevelStage++;

							// Hide landing zone indicator
							IsInLandingZone = false;
							// Same reset as in the airport loop, so the next frame does not
							// advance again while the plane is still stopped.
							FlightHandlerList[PlaneManager.Instance.CurrentPlane].PartActiveCollisionRemove("Landing Zone", FlightHandlerList[PlaneManager.Instance.CurrentPlane].PartCollisions);
							HasMadeValidLandingTouchDown = false;

							MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.LandingZone);
							// The stage now indexes the goal after the one just reached; its
							// parent is shown and marked on the minimap.
							LevelManager.Instance.CurLevelDataHandler.GoalPositions[LevelManager.Instance.ActiveLevelStage].parent.gameObject.SetActive(true);
							MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, LevelManager.Instance.CurLevelDataHandler.GoalPositions[LevelManager.Instance.ActiveLevelStage].position, new Vector3(1.75f, 1.75f, 1.75f), new Color(1, 1, 1, 0.8f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
							LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
							LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
						}
					}
				}
			}
		
			// Update the game clock and vars
			if (IsOnGround == false)
			{
				TimeOffGround += Time.deltaTime;
			}

			// Check if we have a mad plane
			switch (LevelManager.Instance.ActiveLevelID)
			{
				case 31: // Engine Malfunction
					// Fires once after 15 seconds of total airborne time; IsMalfunctionActive then
					// stays true until ResetPlane.
					if ((TimeOffGround >= 15.0f) && (IsMalfunctionActive == false))
					{
						IsMalfunctionActive = true;
						MessageLogManager.Instance.AddMessage("Critical engine failure!", MessageLogManager.MessageType.Critical);

						// Update plane smoke
						if (FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire != null)
						{
							// Starts the malfunction fire only if it is not already playing.
							if ((IsMalfunctionActive == true) && (FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.isPlaying == false))
							{
								FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.Play(true);
							}
							else if ((IsMalfunctionActive == false) && (FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.isPlaying == true))
							{
								FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.Stop(true);
							}
						}
					}
					break;
			}
		}
		// Plane no longer controllable, stop moving it
		else if (IsCrashed == true)
		{
			// Nothing to do as no movement is performed by code
		}
	}

	public void StartLevel()
	{
		// Update analytics
		SaveDataManager.Instance.PlayerAnalytics.TotalLevelPlays++;
		// The raised play count is saved at once, before any level setup runs.
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		// End

		ResetPlane();
		// ResetPlane leaves IsControllable false, so the flags below must come after it to give
		// control back.
		LevelManager.Instance.SetLevelState(LevelManager.PlayerLevelStates.Ingame);
		GameManager.Instance.UpdateControlsIngame();
		GameManager.Instance.SetTopBarState(false);
		AccelerometerManager.Instance.SetCalibrationAngle();

		IsOnGround = true;
		IsLandingGearDown = true;
		IsControllable = true;
		IsEngineStarted = false;
		IsDoorLocked = false;
		IsDrivingGearForward = true;
		TargetAltitude = 0.0f;
		
		switch (LevelManager.Instance.ActiveLevelID)
		{
			case 7: // Flying Enforcer

				FireManager.Instance.Reset();
				FireManager.Instance.SetNextDestination();
				break;
			case 19: // The Folly Way In...
				// Level 19 starts in the air: engine on without a message, middle throttle and
				// engine at full, gear raised silently and the malfunction fire lit from the
				// start.
				IsOnGround = false;

				SetEngine(true, false);
				ThrottleStateHandler.Instance.SetThrottle(1, ThrottleStateHandler.ThrottleType.Middle);

				// IsLandingGearDown was just set true, so this raise request is not skipped as a
				// same-state call.
				SetLandingGearState(false, false);

				FlightHandlerList[PlaneManager.Instance.CurrentPlane].EnginePercent = 1.0f;
				FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget = 1.0f;

				IsMalfunctionActive = true;
				if (FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire != null)
				{
					if ((IsMalfunctionActive == true) && (FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.isPlaying == false))
					{
						FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.Play(true);
					}
					else if ((IsMalfunctionActive == false) && (FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.isPlaying == true))
					{
						FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineMalfunctionFire.Stop(true);
					}
				}

				// Only a level with at least one goal sets a target; otherwise
				// CurrentTargetDestination keeps its previous value.
				if (LoadedLevelPrefab.GoalPositions.Count > 0)
				{
					CurrentTargetDestination = LoadedLevelPrefab.GoalPositions[0].position;
				}
				break;
			default:
				if (LoadedLevelPrefab.GoalPositions.Count > 0)
				{
					CurrentTargetDestination = LoadedLevelPrefab.GoalPositions[0].position;
				}
				break;
		}

		FlightHandlerList[PlaneManager.Instance.CurrentPlane].StartLevel();

		// Update minimap
		MinimapManager.Instance.PlayerTransform = FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform;
		MinimapManager.Instance.UpdatingEnabled = true;

		CameraFollow.Instance.ResetCamera();

		// Spawn the jeep for the jeep plane
		if (PlaneManager.Instance.CurrentPlane == 9)
		{
			JeepDropManager.Instance.SpawnJeep();
		}

		MenuScreenManager.Instance.UpdateButtonStateHandlers();
	}

	public void ResetPlane()
	{
		GameManager.Instance.SetPrimaryRenderPlane(false);
		PlaneManager.Instance.ResetPlanePositions();

		// Puts flags, timers and controls back to a grounded, stopped state; StartLevel calls this
		// and then returns control.
		IsCrashed = false;
		IsControllable = false;
		IsInNoFlyZone = false;
		IsOverWater = false;
		IsOnGround = false;
		IsInLandingZone = false;
		HasLeftGround = false;
		HasTouchedJoystick = false;
		HasMadeValidLandingTouchDown = false;
		IsMalfunctionActive = false;
		IsElectricLocked = false;
		IsElectricEnabled = true;
		IsBacklightEnabled = false;
		BonusStarCollected = false;
		CurFlightStage = 0;

		// Zero makes the next chatter check in Update draw a delay without playing a clip.
		RandChatterDelay = 0.0f;

		Angle = 110.0f;



		// Forced off rather than toggled, so each level starts at normal speed unless the time
		// scale is below 1.
		ToggleDoubleSpeed(false);

		SoundManager.Instance.StopChatter();

		// Resets the FAB water
		if (WaterSprayerManager.Instance != null)
		{
			// Spray off and tank full, but only when a WaterSprayerManager exists in the scene.
			WaterSprayerManager.Instance.SetWaterSpray(false);
			WaterSprayerManager.Instance.WaterLevel = 1.0f;
			WaterSprayerManager.Instance.HasLoggedOutOfWater = false;
		}
		
		FlightSpeed = 0.0f;
		GroundHitForce = 0.0f;
		
		Altitude = 0.0f;
		PrevAltitude = 0.0f;
		FixedAltitude = 0.0f;
		PrevFixedAltitude = 0.0f;
		TimeOffGround = 0.0f;
		TotalTimeInLevel = 0.0f;
		TimeInNoFlyZone = 0.0f;
		
		SetComsState(false);

		SetDoorState(false, false);
		// IsOnGround was cleared above, so this forces forward gear without logging a message.
		SetDrivingGearState(true);
		// Manual false keeps these calls from logging or playing gear sounds; for SetEngine it
		// also skips the IsControllable check, which is false here.
		SetLandingGearState(true, false);
		SetSeatbeltState(false, false);
		SetEngine(false, false);

		if (ThrottleStateHandler.Instance != null)
		{
			// All three throttles are zeroed only when a ThrottleStateHandler exists.
			ThrottleStateHandler.Instance.SetThrottle(0, ThrottleStateHandler.ThrottleType.Left);
			ThrottleStateHandler.Instance.SetThrottle(0, ThrottleStateHandler.ThrottleType.Right);
			ThrottleStateHandler.Instance.SetThrottle(0, ThrottleStateHandler.ThrottleType.Middle);
		}

		if (PlaneManager.Instance.CurrentPlane >= 0)
		{
			FlightHandlerList[PlaneManager.Instance.CurrentPlane].ResetPlane();
			
			MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.SelfMarker, FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position, Vector3.one, Color.white, true /*AllowRotation*/, false /* Animate */, false, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.SelfMarker, MinimapManager.MarkerSprites.SelfMarker);

			// Setup
			if (FlightHandlerList[PlaneManager.Instance.CurrentPlane].SpecialIsToggle == true)
			{
				SpecialButtonHandler.SendAgainOnRelease = false;
			}
			else
			{
				SpecialButtonHandler.SendAgainOnRelease = true;
			}
			
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
		}

		RespawnButtonManager.Instance.SetRespawnButtonActive(false);
	}
	
	public Vector3 GetStartingPosition()
	{
		// Delegates to the loaded level prefab, so LoadedLevelPrefab must be set first.
		return LoadedLevelPrefab.GetStartingPosition();
	}
	
	public Quaternion GetStartingRotation()
	{
		return LoadedLevelPrefab.GetStartingRotation();
	}

	public void GivePlayerControl()
	{
		// Only sets the flag; unlike StartLevel it changes no other state.
		IsControllable = true;
	}

	public enum CrashTypes
	{
		Water,
		OutOfTime,
		ShotDown,
		Other
	}

	public void QualitySettingsChanged()
	{
		// A quality value not listed leaves the far clip range unchanged.
		switch (SaveDataManager.Instance.PlayerSettings.QualityLevel)
		{
			case GameManager.QualityLevels.Low:
				CameraFollow.Instance.SetFarClipRange(10000.0f);
				break;
			case GameManager.QualityLevels.Mid:
				CameraFollow.Instance.SetFarClipRange(17500.0f);
				break;
			case GameManager.QualityLevels.High:
				CameraFollow.Instance.SetFarClipRange(50000.0f);
				break;
		}
	}

	public void OnCrashed(CrashTypes CrashReason = CrashTypes.Other)
	{
		// Runs once per crash: a crashed or uncontrollable plane is ignored, so later collisions
		// do nothing.
		if ((IsCrashed == false) && (IsControllable == true))
		{
			// Passing true forces the engine off regardless of control.
			ToggleEngine(true);
			LevelManager.Instance.SetWaterTriggerMode(true);
			GameManager.Instance.SetPrimaryRenderPlane(true);

			GoogleAnalytics.Instance.LogScreen("Crash Popup");

			RespawnButtonManager.Instance.SetRespawnButtonActive(true);
			
			LevelManager.Instance.SetWaterTriggerMode(true);
			MessageLogManager.Instance.AddMessage("Major collision! Plane wrecked!", MessageLogManager.MessageType.Critical);

			// Set before the coroutine starts, so any call before it finishes is rejected by the
			// guard above.
			IsCrashed = true;
			IsControllable = false;
			StartCoroutine(DelayedFailLevel(CrashReason));
		}
	}

	/// <summary>
	/// Plays a sound for time-out and water crashes, waits until the end of the current frame,
	/// restores normal time scale, clears effects and fails the level with a reason mapped from
	/// CrashReason.
	/// </summary>
	public IEnumerator DelayedFailLevel(CrashTypes CrashReason)
	{
		float RealtimeDelay = 0.0f;

		// Decide which sound to play
		int RandVal = UnityEngine.Random.Range(0, 3);
		switch (CrashReason)
		{
			case CrashTypes.Other:
				break;
			case CrashTypes.OutOfTime:
				SoundManager.Instance.PlaySound(SoundManager.SoundList.ClockAlarm);
				break;
			case CrashTypes.Water:
				SoundManager.Instance.PlaySound(SoundManager.SoundList.WaterCrash);
				break;
			case CrashTypes.ShotDown:
				break;
		}

		yield return new WaitForEndOfFrame();

		// Stop cutscene
		Time.timeScale = 1.0f;
		GameManager.Instance.TimeScalePrePause = 1.0f;

		// Destroy any splash effects assigned
		foreach (GameObject CurSplashEffect in ActiveSplashEffects)
		{
			Destroy(CurSplashEffect);
		}

		foreach (GameObject CurExplosionEffect in ExplosionPool)
		{
			// Pooled explosions are only detached from their parents, not destroyed, so the pool
			// keeps its entries.
			CurExplosionEffect.transform.parent = null;
		}

		// Cleared after the loop, since removing items inside a foreach over a List throws; the
		// entries would only point at destroyed objects.
		ActiveSplashEffects.Clear();

		// Crash the player
		switch (CrashReason)
		{
			// Water and Other both map to the Crashed failure reason.
			case CrashTypes.Other:
				LevelManager.Instance.LevelFailed(LevelManager.FailureReason.Crashed);
				break;
			case CrashTypes.OutOfTime:
				LevelManager.Instance.LevelFailed(LevelManager.FailureReason.TimeUp);
				break;
			case CrashTypes.Water:
				LevelManager.Instance.LevelFailed(LevelManager.FailureReason.Crashed);
				break;
			case CrashTypes.ShotDown:
				LevelManager.Instance.LevelFailed(LevelManager.FailureReason.ShotDown);
				break;
		}
	}

	void CheckInNoFlyZone()
	{
		// The boundary is a sphere of radius 42000 around the world origin; OnEnterNoFlyZone runs
		// on every frame outside it.
		if (Vector3.Distance(Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position, Vector3.zero) >= 42000.0f)
		{
			OnEnterNoFlyZone();
		}
		else if (IsInNoFlyZone == true)
		{
			// Leaving resets the timer, so re-entering starts the full countdown again.
			OnExitNoFlyZone();
		}
	}

	public void OnEnterNoFlyZone()
	{
		IsInNoFlyZone = true;
	}

	public void OnExitNoFlyZone()
	{
		IsInNoFlyZone = false;
		TimeInNoFlyZone = 0.0f;
	}

	public void OnPlaneGrounded()
	{
		IsOnGround = true;

		// The gear state picks the landing sound, and a gear-up touchdown also logs a warning.
		SoundManager.Instance.PlaySound(IsLandingGearDown ? SoundManager.SoundList.Landing : SoundManager.SoundList.GroundHitSpeed);

		if (IsLandingGearDown == false)
		{
			MessageLogManager.Instance.AddMessage("Landed without lowering landing gear! Lower landing gear to allow ground turning!", MessageLogManager.MessageType.Warning);
		}
		
		MenuScreenManager.Instance.UpdateButtonStateHandlers();
	}

	public void OnPlaneLiftOff()
	{
		IsOnGround = false;
		
		MenuScreenManager.Instance.UpdateButtonStateHandlers();
	}
	
	/// <summary>
	/// With ForceStoppedByScript true the engine always ends off and the control check is skipped;
	/// otherwise it flips, but only while controllable, and the new state is always logged.
	/// </summary>
	public void ToggleEngine(bool ForceStoppedByScript = false)
	{
		if ((ForceStoppedByScript == false) && (IsControllable == false))
		{
			return;
		}

		IsEngineStarted = (ForceStoppedByScript == true) ? false : !IsEngineStarted;
		MessageLogManager.Instance.AddMessage(IsEngineStarted ? "Engine started" : "Engine stopped", MessageLogManager.MessageType.Normal, true);
		FlightHandlerList[PlaneManager.Instance.CurrentPlane].UpdateEngineSFXState();
	}
	
	public void SetEngine(bool State, bool Manual)
	{
		if ((Manual == true) && (IsControllable == false))
		{
			return;
		}

		IsEngineStarted = State;
		
		if (Manual == true)
		{
			MessageLogManager.Instance.AddMessage(IsEngineStarted ? "Engine started" : "Engine stopped", MessageLogManager.MessageType.Normal, true);
		}

		if (PlaneManager.Instance.CurrentPlane >= 0)
		{
			FlightHandlerList[PlaneManager.Instance.CurrentPlane].UpdateEngineSFXState();
		}
	}
	
	public void SetDoorState(bool State, bool Manual)
	{
		IsDoorLocked = State;
	}
	
	public void SetComsState(bool State)
	{
		IsComsActive = State;
	}
	
	public void SetSeatbeltState(bool State, bool Manual)
	{
		IsSeatbeltActive = State;
	}

	public void SetDrivingGearState(bool State)
	{
		// Reverse can be chosen only on the ground; in the air any request leaves the gear forward
		// and logs nothing.
		IsDrivingGearForward = IsOnGround ? State : true;

		if (IsOnGround == true)
		{
			MessageLogManager.Instance.AddMessage(State ? "Forward gear set" : "Reverse gear set", MessageLogManager.MessageType.Normal, true);
		}
	}

	public void SetLandingGearState(bool State, bool Manual = true)
	{
		// Avoid toggling with button press
		if (IsLandingGearDown == State)
		{
			// A request matching the current state returns before any message or sound, so
			// repeated presses replay neither.
			return;
		}

		bool HasLandingGear = PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].HasLandingGear;

		if (HasLandingGear == true)
		{
			if (Manual == true)
			{
				MessageLogManager.Instance.AddMessage(State ? "Landing gear lowered" : "Landing gear raised", MessageLogManager.MessageType.Normal, true);
			}

			if (Manual == true)
			{
				SoundManager.Instance.PlaySound(State ? SoundManager.SoundList.GearDown : SoundManager.SoundList.GearUp);
			}
		}
		else
		{
			if (Manual == true)
			{
				MessageLogManager.Instance.AddMessage("The landing gear of this plane cannot be raised!", MessageLogManager.MessageType.Warning);
			}
		}

		// Planes without landing gear always keep it down: with HasLandingGear false, the part and
		// the flag both get true whatever State is, so a raise request only logs the warning.
		FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfPlanePartHandler.SetLandingGear(!HasLandingGear || State);

		IsLandingGearDown = !HasLandingGear || State;
	}

	public void SetElectricState(bool State, bool Locked = false)
	{
		// Once a call locks the electrics, every later call is ignored until ResetPlane clears
		// IsElectricLocked.
		if (IsElectricLocked == true)
		{
			return;
		}

		IsElectricLocked = Locked;
		IsElectricEnabled = State;
	}

	public void SetBacklightState(bool State)
	{
		IsBacklightEnabled = State;
	}
	
	public float GetFixedDegrees(float Angle)
	{
		// Brings any angle into (-180, 180]: 370 becomes 10, -190 becomes 170, 270 becomes -90,
		// and 360 passes the loops and then maps to 0.
		while (Angle < 0f)
		{
			Angle += 360;
		}
		while (Angle > 360f)
		{
			Angle -= 360;
		}
		if (Angle > 180f) Angle -= 360f;
		return Angle;
	}

	public bool IsValidPitch(float XRotation)
	{
		// Every pitch is accepted.
		return true;
	}

	public bool IsValidYaw(float YRotation)
	{
		// Rejects only angles that normalize to exactly 180, e.g. 180, -180 or 540.
		return Mathf.Abs(GetFixedDegrees(YRotation)) < 180f;
	}
	
	public bool IsValidRoll(float ZRotation, int Direction)
	{
		// Direction 1 tests the angle against +MaxRoll, any other value against -MaxRoll; e.g.
		// with MaxRoll 60, a Z of 330 normalizes to -30 and is valid either way.
		return Direction == 1 ? GetFixedDegrees (ZRotation) < GetActivePlaneConfig().MaxRoll : GetFixedDegrees (ZRotation) > -GetActivePlaneConfig().MaxRoll;
	}
	
	public float GetRollPercent(float ZRotation, int Direction)
	{
		// Fraction of MaxRoll reached on the asked side, clamped to 0..1: with MaxRoll 60, a Z of
		// 330 is -30, giving 0.5 for direction -1 and 0 for direction 1.
		return Mathf.Clamp(Direction == 1 ? GetFixedDegrees (ZRotation) / GetActivePlaneConfig().MaxRoll : GetFixedDegrees (ZRotation) / -GetActivePlaneConfig().MaxRoll, 0, 1);
	}
}
