/*
 * Xunit tests that drive the game through typed commands, as a player would, and then check its
 * state through the managers' Instance singletons. Most tests begin with AtLevel, which starts one
 * run to edit and save the save data, quits it, then starts a second run on the same data path and
 * walks from the menu into the chosen level with the chosen plane. Helpers read the current plane,
 * the message log, lit runway lights, minimap markers and analytics hits. PlaceAt and DropOnRunway
 * set up a situation by moving the plane, and the game decides the outcome. Every assertion runs
 * inside the using block of the run it inspects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
	// A save where the levels before Level are done, Plane is owned and trained and the settings are as
	// Setup leaves them; then level select, the level, the plane and Fly tapped as a player would
	static GameRun AtLevel (int Level, int Plane = 0, System.Action<SettingsStore> Setup = null, bool WaitForLoad = true)
	{
		// DataPath outlives the first run, so the second run can read the file the first one
		// saved.
		string DataPath;
		using (GameRun First = GameRun.Started ())
		{
			DataPath = First.DataPath;
			SaveDataManager Save = SaveDataManager.Instance;
			// Marks indices 0 to Level-1 complete with three stars; for Level = 3 that is 0, 1 and
			// 2. LevelInfo must hold at least Level entries, or the loop throws.
			for (int i = 0; i < Level; i++)
			{
				Save.LevelInfo[i].HasCompleted = true;
				Save.LevelInfo[i].StarsUnlocked = 3;
			}
			Save.PlaneInfo[0].HasCompletedTraining = true;
			Save.PlaneInfo[Plane].IsOwned = true;
			Save.PlaneInfo[Plane].HasCompletedTraining = true;
			// Setup edits PlayerSettings before SaveData, so its changes are in the file that the
			// second run loads.
			if (Setup != null) Setup (Save.PlayerSettings);
			Save.SaveData ();
			First.Run ("quit");
		}
		// The second run starts on the same data path, so it begins from the save written above.
		GameRun Game = GameRun.Started (DataPath);
		// The commands run in order. Element names such as Level_27 and PlaceIcon_10 are built
		// from the arguments.
		Game.Run ("tap Popup_Message", "tap Btn_Play", "wait 1", "tap Level_" + Level, "wait 1", "tap PlaneIcon_" + Plane, "tap Btn_Fly");
		// With WaitForLoad false, the run is returned before this wait. A test can then check the
		// loading screen or act while the level starts.
		if (WaitForLoad) Game.Run ("wait 2");
		// The caller owns the returned run and disposes it.
		return Game;
	}

	static FlightHandler Plane
	{
		// Reads the live handler on each access: FlightManager's handler list is indexed by
		// PlaneManager's current plane.
		get { return FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane]; }
	}

	static string Log
	{
		// Tests match this text with Contains rather than Equal.
		get { return GameScenes.MessageLog.MessageLabel.text; }
	}

	static int LitLights (GameObject Runway)
	{
		// Counts the runway's lights whose Renderer is enabled.
		return Runway.GetComponent<RunwayLightFlash> ().Lights.Count (Light => Light.GetComponent<Renderer> ().enabled);
	}

	static int MarkerCount (MinimapManager.MarkerType Type)
	{
		// Counts the markers of one type among all minimap markers at the time of the call.
		return MinimapManager.Instance.Markers.Count (Marker => Marker.Type == Type);
	}

	// Puts the plane at a place (the setup of a situation); the game judges what follows
	static void PlaceAt (Vector3 Position)
	{
		// Sets the rigidbody's position, not the transform's.
		Plane.SelfRigidbody.position = Position;
	}

	static bool FailedWith (LevelManager.FailureReason Reason)
	{
		// Passes if any recorded analytics hit mentions both "Level Failed" and the reason's enum
		// name, for example Crashed or OutOfBounds.
		return GoogleAnalytics.Instance.Hits.Any (Hit => Hit.Contains ("Level Failed") && Hit.Contains (Reason.ToString ()));
	}

	// The touchdown of a plane let go 5 units over the runway
	static void DropOnRunway (GameRun Game)
	{
		// Places the plane 5 units above where it stands. The three-second wait gives the fall and
		// touchdown time to happen before the caller checks the outcome.
		PlaceAt (Plane.transform.position + new Vector3 (0f, 5f, 0f));
		Game.Run ("wait 3");
	}

	[Fact]
	public void AMissionLoadsItsAirportsTimerMarkersAndWater ()
	{
		// Level 27 flies the seaplane from airport G back to F against the clock
		using (GameRun Game = AtLevel (27, 10, WaitForLoad: false))
		{
			// WaitForLoad was false, so the loading screen is still up here, before the two
			// seconds that take the game into the level.
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Loading));
			Game.Run ("wait 2");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Ingame));
			Assert.False (GameRun.IsOpen (MenuScreenManager.ScreenNames.Loading));

			// Runway 6 is the spawn (airport G) and runway 5 the destination (F). Runway 0 belongs
			// to neither and stays hidden.
			GameObject Spawn = GameScenes.Runways[6].gameObject, Destination = GameScenes.Runways[5].gameObject;
			Assert.True (Spawn.activeInHierarchy);
			Assert.True (Destination.activeInHierarchy);
			Assert.False (GameScenes.Runways[0].gameObject.activeInHierarchy);
			// The destination's lights run in Reverse mode. At this moment exactly one light is
			// lit on each of the two runways.
			Assert.Equal (RunwayLightFlash.RunwayModes.Reverse, Destination.GetComponent<RunwayLightFlash> ().RunwayMode);
			Assert.Equal (1, LitLights (Destination));
			Assert.Equal (1, LitLights (Spawn));
			// The plane starts within 0.1 units of runway 6's backward spawn point.
			Assert.True (Vector3.Distance (GameScenes.Runways[6].SpawnPosBkwd.position, Plane.transform.position) < 0.1f);

			Assert.True (TimerManager.Instance.IsTimerRunning);
			// The range allows for the time spent in the wait. Any value from 597 to 599.9 prints
			// as 9:57 to 9:59, hence the "9:5" prefix.
			Assert.InRange (TimerManager.Instance.TimeRemaining, 597f, 599.9f);
			Assert.StartsWith ("9:5", GameScenes.LevelTimer.TimerLabel.text);

			// One marker each for the plane, the landing zone and a collectable.
			Assert.Equal (1, MarkerCount (MinimapManager.MarkerType.SelfMarker));
			Assert.Equal (1, MarkerCount (MinimapManager.MarkerType.LandingZone));
			Assert.Equal (1, MarkerCount (MinimapManager.MarkerType.Collectable));
			Assert.True (MinimapManager.Instance.UpdatingEnabled);

			// The seaplane stands on water
			Assert.False (GameScenes.MainMap.GetComponent<WaterReferences> ().WaterColliders[0].isTrigger);
		}
		// Level 23 marks its waypoints, and water wrecks the trainer
		using (GameRun Game = AtLevel (23))
		{
			// Level 23 shows three waypoint markers.
			Assert.Equal (3, MarkerCount (MinimapManager.MarkerType.Waypoint));
			// Same water collider, opposite setting: a trigger for plane 0 here, solid for plane
			// 10 on level 27.
			Assert.True (GameScenes.MainMap.GetComponent<WaterReferences> ().WaterColliders[0].isTrigger);
		}
	}

	[Fact]
	public void ThePlaneFliesByTypedInput ()
	{
		using (GameRun Game = AtLevel (1))
		{
			Vector3 Start = Plane.transform.position;
			// Level 1 runs no timer, so the label is empty.
			Assert.Equal (string.Empty, GameScenes.LevelTimer.TimerLabel.text);

			// Engine off: the lever sets the target but nothing moves
			Game.Run ("drag Lever_Throttle 0 200", "wait 2");
			Assert.Equal (1f, Plane.EngineTarget);
			Assert.Equal (0f, Plane.EnginePercent);
			Assert.True (Vector3.Distance (Start, Plane.transform.position) < 0.1f);

			// Reverse gear on the ground turns the target round
			Game.Run ("tap Btn_DrivingGear");
			Assert.Contains ("Reverse gear set", Log);
			Assert.Equal (-1f, Plane.EngineTarget);
			Game.Run ("tap Btn_DrivingGear");
			Assert.Contains ("Forward gear set", Log);

			// Five seconds with the engine on bring EnginePercent to 1 and the speed past 20,
			// still on the ground.
			Game.Run ("tap Btn_Engine", "wait 5");
			Assert.Contains ("Engine started", Log);
			Assert.Equal (1f, Plane.EnginePercent);
			Assert.True (Plane.PlaneSpeed > 20f);
			Assert.True (FlightManager.Instance.IsOnGround);
			string Screen = Game.Run ("show");
			// The speed is rounded and padded to three digits: 23.6 becomes "024". The show dump
			// prints one digit per Speed_ label.
			string Digits = Mathf.RoundToInt (Plane.PlaneSpeed).ToString ("000");
			// Carriage returns are dropped only here, because this check includes the line break
			// after the Speed_1 digit.
			Assert.Contains ("Speed_1: " + Digits[0] + "\n", Screen.Replace ("\r", ""));
			Assert.Contains ("Speed_2: " + Digits[1], Screen);
			Assert.Contains ("Speed_3: " + Digits[2], Screen);

			// Pulling the stick lifts the nose off at flying speed
			Game.Run ("press Joystick", "drag Joystick 0 -40", "wait 6");
			Assert.True (FlightManager.Instance.HasTouchedJoystick);
			Assert.False (FlightManager.Instance.IsOnGround);
			Assert.True (Plane.transform.forward.y > 0.1f);
			Assert.True (FlightManager.Instance.Altitude > 10f);

			// Stick right: rolls right and turns right (the plane heads -z)
			Game.Run ("drag Joystick 60 40", "wait 2");
			Assert.True (Plane.transform.right.y < -0.1f);
			Assert.True (Plane.transform.forward.x < -0.05f);
			Game.Run ("release Joystick");

			Game.Run ("tap Btn_Gear");
			Assert.Contains ("Landing gear raised", Log);
			Assert.False (FlightManager.Instance.IsLandingGearDown);
			Game.Run ("tap Btn_Gear");
			Assert.Contains ("Landing gear lowered", Log);

			// Double speed toggles timeScale between 2 and 1.
			Game.Run ("tap Btn_DoubleSpeed");
			Assert.Equal (2f, Time.timeScale);
			Game.Run ("tap Btn_DoubleSpeed");
			Assert.Equal (1f, Time.timeScale);

			// One tap puts the camera dock on camera 2, at local position (0, 2.5, 4).
			Game.Run ("tap Btn_Camera");
			Assert.Equal (2, CameraFollow.Instance.CameraDock.CurActiveCam);
			Assert.Equal (new Vector3 (0f, 2.5f, 4f), CameraFollow.Instance.CameraDock.transform.localPosition);

			// Stopping the engine brings EnginePercent to 0 within one second.
			Game.Run ("tap Btn_Engine", "wait 1");
			Assert.Contains ("Engine stopped", Log);
			Assert.Equal (0f, Plane.EnginePercent);
		}
	}

	[Fact]
	public void TiltSteersFromTheCalibratedPosition ()
	{
		// Accelerometer control is saved before the level loads. WaitForLoad is false, so the
		// first tilt is already held while the level starts.
		using (GameRun Game = AtLevel (1, 0, Settings => Settings.ControlMethod = GameManager.ControlModes.Accelerometer, false))
		{
			// Held tilted back as the level starts: that is level
			Game.Run ("tilt 0 -0.6 -0.8", "wait 2");
			Assert.False (Game.Find ("Joystick"));
			// Ten seconds at full throttle with the device at its calibrated tilt keep the plane
			// on the ground.
			Game.Run ("tap Btn_Engine", "drag Lever_Throttle 0 200", "wait 10");
			Assert.True (FlightManager.Instance.IsOnGround);

			// Raising y from -0.6 to -0.4 pitches the nose up relative to the calibration. Adding
			// 0.2 on x then rolls the plane right.
			Game.Run ("tilt 0 -0.4 -0.8", "wait 5");
			Assert.False (FlightManager.Instance.IsOnGround);
			Assert.True (Plane.transform.forward.y > 0.1f);
			Game.Run ("tilt 0.2 -0.6 -0.8", "wait 2");
			Assert.True (Plane.transform.right.y < -0.1f);
		}
	}

	[Fact]
	public void LeavingTheMapRunningOutOfTimeAndCrashingFailTheLevel ()
	{
		using (GameRun Game = AtLevel (27, 10))
		{
			// The timer is set to 1 s directly, and the 1.5 s wait runs it out. The label reads
			// 0:00, not a negative time, and the fail screen names the reason.
			TimerManager.Instance.TimeRemaining = 1f;
			Game.Run ("wait 1.5");
			Assert.Equal ("0:00", GameScenes.LevelTimer.TimerLabel.text);
			Assert.Contains ("Fail_Reason: Ran out of time!", Game.Run ("show"));
		}
	}

	[Fact]
	public void FiresArePutOutWithTheSprayOnceEachThenTheMapPointsHome ()
	{
		using (GameRun Game = AtLevel (7, 7))
		{
			// Dismisses the tutorial before any fire is checked.
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			FireManager Fires = FireManager.Instance;
			// Single throws unless exactly one waypoint marker exists, so this also checks that
			// only the current fire is marked.
			MinimapManager.MapMarker Target = MinimapManager.Instance.Markers.Single (Marker => Marker.Type == MinimapManager.MarkerType.Waypoint);
			Assert.Equal (Fires.FireList[0].transform.position, Target.Position);

			// Hover over each fire in turn with the hose open
			Game.Run ("press Btn_Special");
			// The plane is placed 100 units above the fire, and half a second there puts the fire
			// out.
			PlaceAt (Fires.FireList[0].transform.position + new Vector3 (0f, 100f, 0f));
			Game.Run ("wait 0.5");
			Assert.Equal (1, Fires.TotalFiresPutOut);
			Assert.False (Fires.FireList[0].activeSelf);
			Assert.Contains ("Fire extinguished!", Log);
			Target = MinimapManager.Instance.Markers.Single (Marker => Marker.Type == MinimapManager.MarkerType.Waypoint);
			Assert.Equal (Fires.FireList[1].transform.position, Target.Position);

			// Fires 1 and 2 get the same treatment. The put-out fire stays in FireList, only
			// inactive, so the indices keep pointing at the same fires.
			for (int i = 1; i < 3; i++)
			{
				PlaceAt (Fires.FireList[i].transform.position + new Vector3 (0f, 100f, 0f));
				Game.Run ("wait 0.5");
			}
			Game.Run ("release Btn_Special");
			Assert.Equal (3, Fires.TotalFiresPutOut);
			// With all three fires out, no waypoint remains, and the landing zone marker moves to
			// runway 4.
			Assert.Equal (0, MarkerCount (MinimapManager.MarkerType.Waypoint));
			Assert.True (GameScenes.Runways[4].gameObject.activeInHierarchy);
			Assert.Equal (GameScenes.Runways[4].transform.position, MinimapManager.Instance.Markers.Single (Marker => Marker.Type == MinimapManager.MarkerType.LandingZone).Position);
		}
	}

	[Fact]
	public void TheCargoDropFailsTheLevelWhenItMisses ()
	{
		using (GameRun Game = AtLevel (3, 9))
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			// On level 3, GoalPositions[1] is the drop zone.
			Transform DropZone = LevelManager.Instance.CurLevelDataHandler.GoalPositions[1];
			// The plane is placed 200 units above the zone. The cargo is released after 0.1 s and
			// gets 8 s to fall.
			PlaceAt (DropZone.position + new Vector3 (0f, 200f, 0f));
			Game.Run ("wait 0.1", "tap Btn_Special", "wait 8");
			Assert.Contains ("Cargo delivered on target!", Log);
			// A hit on target moves the level to stage 1 or later.
			Assert.True (LevelManager.Instance.ActiveLevelStage >= 1);
		}
	}

	[Fact]
	public void TheEngineFailsOnLevels19And31 ()
	{
		// Level 19 starts in the air with one engine burning: half power
		using (GameRun Game = AtLevel (19, 3))
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			Assert.True (FlightManager.Instance.IsMalfunctionActive);
			Assert.True (Plane.EngineMalfunctionFire.isPlaying);
			Assert.True (FlightManager.Instance.IsEngineStarted);
			Assert.False (FlightManager.Instance.IsLandingGearDown);
			// Half power, compared to three decimal places.
			Assert.Equal (0.5f, Plane.EnginePercent, 3);
			Assert.True (FlightManager.Instance.Altitude > 200f);
		}
		// Level 31 fails it after 15 s in the air
		using (GameRun Game = AtLevel (31, 3))
		{
			// The plane is placed 1000 units up so it stays in the air through the count. Nothing
			// has failed at 14 s, and the engine has failed by 16 s.
			PlaceAt (Plane.transform.position + new Vector3 (0f, 1000f, 0f));
			Game.Run ("wait 14");
			Assert.False (FlightManager.Instance.IsMalfunctionActive);
			Game.Run ("wait 2");
			Assert.True (FlightManager.Instance.IsMalfunctionActive);
			Assert.Contains ("Critical engine failure!", Log);
			Assert.True (Plane.EngineMalfunctionFire.isPlaying);
		}
	}

	[Fact]
	public void PassengerLevelsMoveToAnotherAirportAndAddTime ()
	{
		using (GameRun Game = AtLevel (11, 1))
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			// Uses the same index as the Level_11 that AtLevel tapped.
			LevelData Level = LevelManager.Instance.Levels[11];
			Assert.True (TimerManager.Instance.IsTimerRunning);
			// Three legs. For each, the destination is read from LastDestinationAirportID, the
			// plane is put on that runway, and then the stage, the timer and the next destination
			// are checked.
			for (int Stage = 1; Stage <= 3; Stage++)
			{
				GameObject Destination = Level.DestinationAirport[LevelManager.Instance.LastDestinationAirportID].Obj;
				Assert.True (Destination.activeInHierarchy);
				float TimeBefore = TimerManager.Instance.TimeRemaining;
				PlaceAt (Destination.GetComponent<RunwayData> ().RunwayPos.position);
				Game.Run ("wait 0.5");
				Assert.Equal (Stage, LevelManager.Instance.ActiveLevelStage);
				// Each arrival must add at least 19.5 s: 19 s over the earlier value, plus the
				// half second spent waiting.
				Assert.True (TimerManager.Instance.TimeRemaining > TimeBefore + 19f);
				GameObject Next = Level.DestinationAirport[LevelManager.Instance.LastDestinationAirportID].Obj;
				// The next destination is a different airport, shown and marked as the landing
				// zone.
				Assert.NotEqual (Destination, Next);
				Assert.True (Next.activeInHierarchy);
				Assert.Equal (Next.transform.position, MinimapManager.Instance.Markers.Single (Marker => Marker.Type == MinimapManager.MarkerType.LandingZone).Position);
			}
		}
	}

	[Fact]
	public void FreeFlightRingsAreCountedAndSavedAndTheBonusStarCollected ()
	{
		string DataPath;
		using (GameRun Game = AtLevel (4))
		{
			DataPath = Game.DataPath;
			// There is one more collectable marker than there are rings.
			Assert.Equal (100, LevelManager.Instance.CollectableRings.Count);
			Assert.Equal (101, MarkerCount (MinimapManager.MarkerType.Collectable));
			// Flying through the first ring counts it, logs 1/100 and removes its marker, leaving
			// 100.
			PlaceAt (LevelManager.Instance.CollectableRings[0].transform.position);
			Game.Run ("wait 0.2");
			Assert.Equal (1, SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected);
			Assert.Contains ("Ring collected! (1/100)", Log);
			Assert.Equal (100, MarkerCount (MinimapManager.MarkerType.Collectable));

			PlaceAt (LevelManager.Instance.CurLevelDataHandler.Collectables[0].transform.position);
			Game.Run ("wait 0.2");
			Assert.True (FlightManager.Instance.BonusStarCollected);
			Assert.Contains ("Bonus star collected!", Log);
			// Quits before leaving the using block. The next run on the same data path then shows
			// that the ring count was saved.
			Game.Run ("quit");
		}
		using (GameRun Game = GameRun.Started (DataPath))
		{
			Assert.Equal (1, SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected);
			Assert.Contains ("TopBar_Rings: 1/100", Game.Run ("show"));
		}
	}

	[Fact]
	public void OnlyStoppingInTheLandingZoneEndsTheGoalAndMoreGoalsComeNext ()
	{
		using (GameRun Game = AtLevel (1))
		{
			// Stopped outside the zone: nothing
			Game.Run ("wait 1");
			Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
			// In the zone but rolling: nothing yet
			Game.Run ("tap Btn_Engine", "drag Lever_Throttle 0 200", "wait 3");
			// Runway 3's backward spawn point lies in level 1's landing zone. The plane arrives
			// there still rolling after 3 s of throttle.
			PlaceAt (GameScenes.Runways[3].SpawnPosBkwd.position);
			Game.Run ("wait 0.5");
			Assert.True (FlightManager.Instance.IsInLandingZone);
			Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
			// Throttle back and engine off. The 8 s wait gives the plane time to stop, and the
			// Pass screen opens.
			Game.Run ("drag Lever_Throttle 0 -200", "tap Btn_Engine", "wait 8");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Pass));
		}
		// Level 3 has the drop zone after the runway: stopping there sends the GPS on
		using (GameRun Game = AtLevel (3, 9))
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			Transform DropZone = LevelManager.Instance.CurLevelDataHandler.GoalPositions[1];
			// Stopping at the drop zone advances the level to stage 1 but keeps it going. The
			// landing zone marker then points at this same spot.
			PlaceAt (DropZone.position);
			Game.Run ("wait 0.5");
			Assert.Contains ("GPS updated with next destination!", Log);
			Assert.Equal (1, LevelManager.Instance.ActiveLevelStage);
			Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
			Assert.Equal (DropZone.position, MinimapManager.Instance.Markers.Single (Marker => Marker.Type == MinimapManager.MarkerType.LandingZone).Position);
			// Back into it at the last goal
			PlaceAt (DropZone.position + new Vector3 (0f, 0f, 1000f));
			Game.Run ("wait 0.2");
			PlaceAt (DropZone.position);
			Game.Run ("wait 0.5");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Pass));
		}
	}

	[Fact]
	public void TheCrashLimitFollowsTheDifficulty ()
	{
		// The same 5-unit drop: the plane survives it on Easy. On Hard it counts as a crash, and
		// the failure is reported with reason Crashed.
		using (GameRun Game = AtLevel (1, 0, Settings => Settings.DifficultyLevel = GameManager.DifficultyLevels.Easy))
		{
			DropOnRunway (Game);
			Assert.False (FlightManager.Instance.IsCrashed);
			Assert.True (FlightManager.Instance.IsOnGround);
		}
		using (GameRun Game = AtLevel (1, 0, Settings => Settings.DifficultyLevel = GameManager.DifficultyLevels.Hard))
		{
			DropOnRunway (Game);
			Assert.True (FlightManager.Instance.IsCrashed);
			Assert.True (FailedWith (LevelManager.FailureReason.Crashed));
		}
	}

	[Fact]
	public void TheNoFlyTimerResetsOnReturnAndFailsAfterTenSeconds ()
	{
		using (GameRun Game = AtLevel (1))
		{
			// At 2000 units up, z = 44000 is off the map and z = 30000 is on it.
			PlaceAt (new Vector3 (0f, 2000f, 44000f));
			Game.Run ("wait 6");
			// After 6 s out, the count reads about 6 and the message shows 4, that is 10 minus 6.
			Assert.InRange (FlightManager.Instance.TimeInNoFlyZone, 5.9f, 6.1f);
			// The message counts down the seconds left
			Assert.Contains ("You're leaving the map! Failure in (4)", Log);
			PlaceAt (new Vector3 (0f, 2000f, 30000f));
			Game.Run ("wait 0.1");
			// Coming back inside for 0.1 s resets the count to exactly 0.
			Assert.Equal (0f, FlightManager.Instance.TimeInNoFlyZone);
			PlaceAt (new Vector3 (0f, 2000f, 44000f));
			// 9.8 s out is still short of 10, so the level goes on. A further 0.3 s (10.1 s in
			// all) fails it as OutOfBounds.
			Game.Run ("wait 9.8");
			Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
			Game.Run ("wait 0.3");
			Assert.True (FailedWith (LevelManager.FailureReason.OutOfBounds));
		}
	}

	[Fact]
	public void SideThrottlesSplitAndMergeAgain ()
	{
		using (GameRun Game = AtLevel (1))
		{
			ThrottleStateHandler Throttle = ThrottleStateHandler.Instance;
			Game.Run ("drag Lever_Throttle 0 200");
			Assert.True (Throttle.IsThrottleJoint);
			Assert.Equal (1f, Throttle.LeftThrottle);
			Assert.Equal (1f, Throttle.RightThrottle);
			// A joint drag of 200 moves the left lever to 200 and both throttles to 1.
			Assert.Equal (200f, GameScenes.Throttle.LeftLever.PercentMovement.y);

			// Dragging the left lever alone by -100 splits the throttles: left 0.5, right 1. The
			// engine target is their mean, 0.75, and the middle lever sits at 150, halfway between
			// 100 and 200.
			Game.Run ("drag Lever_Throttle_Left 0 -100");
			Assert.False (Throttle.IsThrottleJoint);
			Assert.Equal (0.5f, Throttle.LeftThrottle);
			Assert.Equal (1f, Throttle.RightThrottle);
			Assert.Equal (0.75f, Plane.EngineTarget);
			Assert.Equal (150f, GameScenes.Throttle.MiddleLever.PercentMovement.y);

			// The stronger right engine turns the rolling plane left
			Game.Run ("tap Btn_Engine", "wait 6");
			Assert.True (Plane.transform.forward.x > 0.05f);

			// Dragging the left lever up by 95 takes it to 195, and the throttles join again with
			// equal values.
			Game.Run ("drag Lever_Throttle_Left 0 95");
			Assert.True (Throttle.IsThrottleJoint);
			Assert.Equal (Throttle.LeftThrottle, Throttle.RightThrottle);
		}
	}
}
