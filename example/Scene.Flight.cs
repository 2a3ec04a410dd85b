using System.Collections.Generic;
using UnityEngine;

// The flight part of scene_menu: the main map (ground, sea, airports, fires), the 12 flyable planes, the
// flight managers, the in-game HUD and the level prefabs lev_0 ... lev_40. Placeholder data.
// The airports stand in a row along the z axis, one runway each, heading +z; a level flies from one to
// the next, forwards (Normal, from the runway's forward spawn) or backwards (Reverse), so the destination
// lies straight along the spawn runway's heading.
public static partial class GameScenes
{
	public static GameObject MainMap;
	public static List<FlightHandler> FlightPlanes = new List<FlightHandler> ();
	public static List<RunwayData> Runways = new List<RunwayData> ();
	public static List<GameObject> LevelPrefabs = new List<GameObject> ();

	// Airport spacing and runway length along z, sea to the east
	public const float AirportSpacing = 6000f;
	public const float RunwayLength = 2000f;
	public const int TotalAirports = 7;

	public static ThrottleStateHandler Throttle;
	public static MinimapManager Minimap;
	public static MessageLogManager MessageLog;
	public static TimerManager LevelTimer;

	static int GroundLayer;

	static partial void BuildFlight ()
	{
		GroundLayer = LayerMask.NameToLayer ("Ground");
		FlightPlanes.Clear ();
		Runways.Clear ();
		LevelPrefabs.Clear ();

		BuildMainMap ();
		BuildFlightManagers ();
		BuildFlyablePlanes ();
		BuildIngameHud ();
		BuildLevelPrefabs ();
	}

	// Ground, sea and airports; shown while a level is flown
	static void BuildMainMap ()
	{
		MainMap = Obj (World, "MainMap", false);
		Screens.MainMap = MainMap;

		GameObject Ground = Obj (MainMap, "Ground");
		Ground.layer = GroundLayer;
		BoxCollider GroundBox = Ground.AddComponent<BoxCollider> ();
		GroundBox.center = new Vector3 (0f, -50f, 0f);
		GroundBox.size = new Vector3 (100000f, 100f, 100000f);

		// The sea east of the airports, its surface just above the ground
		GameObject Sea = Obj (MainMap, "Sea");
		Sea.layer = GroundLayer;
		BoxCollider SeaBox = Sea.AddComponent<BoxCollider> ();
		SeaBox.center = new Vector3 (15000f, -4.5f, 0f);
		SeaBox.size = new Vector3 (12000f, 10f, 60000f);
		SeaBox.isTrigger = true;
		MainMap.AddComponent<WaterReferences> ().WaterColliders.Add (SeaBox);

		for (int i = 0; i < TotalAirports; i++)
		{
			Runways.Add (BuildAirport ((char)('A' + i), new Vector3 (0f, 0f, -18000f + AirportSpacing * i)));
		}

		// Fires of level 7, ahead of airport D's runway
		FireManager Fires = Add<FireManager> (Managers, "FireManager");
		Vector3[] FirePlaces = { new Vector3 (0f, 0f, 1800f), new Vector3 (150f, 0f, 3000f), new Vector3 (-150f, 0f, 4200f) };
		for (int i = 0; i < FirePlaces.Length; i++)
		{
			GameObject Fire = Obj (MainMap, "Fire_" + i);
			Fire.transform.position = FirePlaces[i];
			Fire.AddComponent<ParticleSystem> ();
			Fires.FireList.Add (Fire);
		}
	}

	// One airport with one runway: landing zone in the middle, spawns at both ends, six lights
	static RunwayData BuildAirport (char Letter, Vector3 Position)
	{
		GameObject Airport = Obj (MainMap, "Airport_" + Letter);
		Airport.transform.position = Position;

		// Off until a level uses it
		GameObject Runway = Obj (Airport, "Runway_" + Letter, false);
		RunwayData Data = Runway.AddComponent<RunwayData> ();
		RunwayLightFlash Flash = Runway.AddComponent<RunwayLightFlash> ();

		GameObject Landing = Obj (Runway, "Runway_" + Letter + "_Landing");
		Landing.tag = "Landing Zone";
		BoxCollider Zone = Landing.AddComponent<BoxCollider> ();
		Zone.isTrigger = true;
		Zone.center = new Vector3 (0f, 20f, 0f);
		Zone.size = new Vector3 (120f, 40f, RunwayLength - 200f);
		Data.RunwayPos = Landing.transform;

		Data.SpawnPosFwd = Obj (Runway, "Runway_" + Letter + "_SpawnFwd").transform;
		Data.SpawnPosFwd.localPosition = new Vector3 (0f, 0f, -RunwayLength / 2f + 100f);
		Data.SpawnPosBkwd = Obj (Runway, "Runway_" + Letter + "_SpawnBkwd").transform;
		Data.SpawnPosBkwd.localPosition = new Vector3 (0f, 0f, RunwayLength / 2f - 100f);
		Data.SpawnPosBkwd.localRotation = Quaternion.Euler (0f, 180f, 0f);

		for (int i = 0; i < 6; i++)
		{
			GameObject Light = Obj (Runway, "Runway_" + Letter + "_Light_" + i);
			Light.transform.localPosition = new Vector3 (40f, 0f, -RunwayLength / 2f + i * RunwayLength / 5f);
			Light.AddComponent<Renderer> ();
			Flash.Lights.Add (Light.AddComponent<LightHandler> ());
		}
		return Data;
	}

	// FlightManager's fields and the flight managers, each on its own object
	static void BuildFlightManagers ()
	{
		GameObject FireEffect = new GameObject ("FireEffect");
		FireEffect.AddComponent<ParticleSystem> ();
		EngineHost.RegisterResource ("FireEffect", FireEffect);
		Flight.FireEffect = FireEffect;
		Flight.FakeWheelPhysicsMaterial = new PhysicMaterial ("FakeWheel");
		Flight.PlaneSettings = new GlobalPlaneConfig ();
		Flight.GroundLayerMask = 1 << GroundLayer;

		Throttle = Add<ThrottleStateHandler> (Managers, "ThrottleStateHandler");
		Add<AccelerometerManager> (Managers, "AccelerometerManager");
		Minimap = Add<MinimapManager> (Managers, "MinimapManager");
		MessageLog = Add<MessageLogManager> (Managers, "MessageLogManager");
		LevelTimer = Add<TimerManager> (Managers, "TimerManager");
		SkyboxManager Sky = Add<SkyboxManager> (Managers, "SkyboxManager");
		Sky.SunTransform = Obj (World, "Sun").transform;

		// The cargo of the drop plane
		GameObject Jeep = new GameObject ("Jeep");
		Jeep.AddComponent<Rigidbody> ().mass = 20f;
		BoxCollider JeepBox = Jeep.AddComponent<BoxCollider> ();
		JeepBox.center = new Vector3 (0f, 1f, 0f);
		JeepBox.size = new Vector3 (3f, 2f, 5f);
		EngineHost.RegisterResource ("Jeep", Jeep);
		Add<JeepDropManager> (Managers, "JeepDropManager").JeepPrefab = Jeep;

		// The camera rig following the plane, its camera on one of three dock points
		CameraFollow Rig = Add<CameraFollow> (World, "CameraRig");
		GameObject CameraObject = Obj (Rig.gameObject, "FlightCamera");
		Rig.FollowCamera = CameraObject.AddComponent<Camera> ();
		Rig.CameraDock = CameraObject.AddComponent<DockToCameraPoint> ();
		Vector3[] Docks = { new Vector3 (0f, 8f, -30f), new Vector3 (0f, 2.5f, 4f), new Vector3 (30f, 6f, 0f) };
		string[] DockNames = { "Dock_Chase", "Dock_Cockpit", "Dock_Side" };
		for (int i = 0; i < Docks.Length; i++)
		{
			Transform Dock = Obj (Rig.gameObject, DockNames[i]).transform;
			Dock.localPosition = Docks[i];
			Rig.CameraDock.CameraDockPoints.Add (Dock);
		}
		Levels.PrimaryProFlaresBatch = CameraObject.AddComponent<ProFlareBatch> ();
	}

	// The flyable planes, one a plane ID, hidden until flown
	static void BuildFlyablePlanes ()
	{
		GameObject Hangar = Obj (World, "FlyablePlanes");
		for (int i = 0; i < PlaneTable.Length; i++)
		{
			GameObject Plane = Obj (Hangar, "Plane_" + i, false);
			Rigidbody Body = Plane.AddComponent<Rigidbody> ();
			Body.mass = 100f;
			BoxCollider Box = Plane.AddComponent<BoxCollider> ();
			Box.center = new Vector3 (0f, 1.5f, 0f);
			Box.size = new Vector3 (12f, 3f, 14f);
			Box.material = Flight.FakeWheelPhysicsMaterial;

			PlanePartHandler Parts = Plane.AddComponent<PlanePartHandler> ();
			Parts.LandingGear.Add (Obj (Plane, "Plane_" + i + "_Gear"));

			FlightHandler Handler = Plane.AddComponent<FlightHandler> ();
			Handler.SelfRigidbody = Body;
			Handler.SelfPlanePartHandler = Parts;
			Handler.EngineMalfunctionFire = Add<ParticleSystem> (Plane, "Plane_" + i + "_EngineFire");
			// The drop plane's button drops at once; the water bomber sprays while it is held
			Handler.SpecialIsToggle = i == 9;

			if (i == 7)
			{
				WaterSprayerManager Sprayer = Plane.AddComponent<WaterSprayerManager> ();
				Sprayer.SprayEffect = Add<ParticleSystem> (Plane, "Plane_7_Spray");
			}

			Flight.FlightHandlerList.Add (Handler);
			FlightPlanes.Add (Handler);
		}
	}

	// Throttle levers, joystick, speed digits, message log, timer, minimap and the respawn button
	static void BuildIngameHud ()
	{
		GameObject Ingame = Screen (MenuScreenManager.ScreenNames.Ingame);
		Throttle.MiddleLever = Lever (Ingame, "Lever_Throttle");
		Throttle.LeftLever = Lever (Ingame, "Lever_Throttle_Left");
		Throttle.RightLever = Lever (Ingame, "Lever_Throttle_Right");

		// Shown by GameManager while flying with the joystick
		UISprite Stick = Sprite (Ingame, "Joystick", "joystick_base");
		FlightJoystick Joystick = Stick.gameObject.AddComponent<FlightJoystick> ();
		Joystick.Thumb = Sprite (Stick.gameObject, "Joystick_Thumb", "joystick_thumb").transform;
		Stick.gameObject.SetActive (false);
		Game.JoystickObject = Stick.gameObject;

		GameObject Speedometer = Obj (Ingame, "Speedometer");
		for (int i = 0; i < 3; i++)
		{
			UILabel Digit = Label (Speedometer, "Speed_" + (i + 1), "0");
			Digit.gameObject.AddComponent<DisplaySpeed> ().SelfDigit = (DisplaySpeed.SpeedLabelDigit)i;
		}

		MessageLog.MessageLabel = Label (Ingame, "MessageLog");
		LevelTimer.TimerLabel = Label (Ingame, "Timer");

		UIWidget MinimapWidget = Add<UIWidget> (Ingame, "Minimap");
		Minimap.MarkerContainer = MinimapWidget.gameObject;
		Levels.MinimapProFlaresBatch = MinimapWidget.gameObject.AddComponent<ProFlareBatch> ();

		// Outside the screens, so it stays over the fail screen after a crash
		UISprite Respawn = Sprite (UiRoot, "Btn_Respawn", "button");
		RespawnButtonManager RespawnManager = Respawn.gameObject.AddComponent<RespawnButtonManager> ();
		RespawnManager.ButtonVisuals = Obj (Respawn.gameObject, "Btn_Respawn_Visuals");
		Label (RespawnManager.ButtonVisuals, "Btn_Respawn_Label", "Respawn");
	}

	static Lever_2DNGUI Lever (GameObject Parent, string Name)
	{
		Lever_2DNGUI NewLever = Sprite (Parent, Name, "lever_track").gameObject.AddComponent<Lever_2DNGUI> ();
		NewLever.LeverObject = Sprite (NewLever.gameObject, Name + "_Handle", "lever_handle").gameObject;
		return NewLever;
	}

	// The 41 level prefabs and each level's airports
	static void BuildLevelPrefabs ()
	{
		// The free flight ring places over the map
		System.Random Dice = new System.Random (7);
		Levels.CollectableRingPositions.Clear ();
		for (int i = 0; i < TotalRingsHandler.TotalRings; i++)
		{
			Levels.CollectableRingPositions.Add (new Vector3 (Dice.Next (-30000, 30000), Dice.Next (100, 2000), Dice.Next (-30000, 30000)));
		}
		GameObject Ring = new GameObject ("CollectableRing");
		BoxCollider RingBox = Ring.AddComponent<BoxCollider> ();
		RingBox.isTrigger = true;
		RingBox.size = new Vector3 (80f, 80f, 20f);
		Ring.AddComponent<CollectableHandler> ();
		EngineHost.RegisterResource ("CollectableRing", Ring);
		Levels.CollectableRing = Ring;

		for (int i = 0; i <= 40; i++)
		{
			LevelData Data = Levels.Levels[i];
			GameObject Prefab = new GameObject ("lev_" + i);
			LevelDataHandler Handler = Prefab.AddComponent<LevelDataHandler> ();
			bool FreeFlight = Levels.IsLevelFreeFlight (i);

			// From airport Spawn to the next along the row, forwards on even IDs, backwards on odd ones
			int Spawn = (i + 2) % (TotalAirports - 1);
			bool Backwards = i % 2 == 1;
			int From = Backwards ? Spawn + 1 : Spawn;
			int To = Backwards ? Spawn : Spawn + 1;
			RunwayLightFlash.RunwayModes Mode = Backwards ? RunwayLightFlash.RunwayModes.Reverse : RunwayLightFlash.RunwayModes.Forward;

			switch (i)
			{
			case 7:
				// The fires lie ahead of airport D, the water bomber lands at E
				From = 3;
				To = 4;
				Mode = RunwayLightFlash.RunwayModes.Forward;
				break;
			case 11:
			case 39:
				// Passengers between the airports, one at random after another
				From = 0;
				Mode = RunwayLightFlash.RunwayModes.Forward;
				break;
			case 19:
				// Starts in the air, short of airport D
				From = -1;
				To = 3;
				Mode = RunwayLightFlash.RunwayModes.Forward;
				Transform AirSpawn = Obj (Obj (Prefab, "Spawn_Air"), "Spawn_Air_Point").transform;
				AirSpawn.position = Runways[3].transform.parent.position + new Vector3 (0f, 300f, -4000f);
				Handler.SpawnPoints.Add (AirSpawn);
				break;
			}

			if (From >= 0)
			{
				Data.SpawnAirports.Add (Airport (From, Mode));
			}
			if (!FreeFlight)
			{
				if (i == 11 || i == 39)
				{
					for (int k = 1; k < TotalAirports; k++)
					{
						Data.DestinationAirport.Add (Airport (k, RunwayLightFlash.RunwayModes.Normal));
					}
				}
				else
				{
					Data.DestinationAirport.Add (Airport (To, Mode));
				}
			}

			Vector3 Start = From >= 0 ? Runways[From].transform.parent.position : Runways[3].transform.parent.position + new Vector3 (0f, 0f, -4000f);
			Vector3 End = Runways[(i == 11 || i == 39) ? 1 : To].transform.parent.position;

			// A bonus star on the way
			if (i > 0)
			{
				GameObject Star = Obj (Prefab, "BonusStar");
				Star.transform.position = (FreeFlight ? Start + new Vector3 (0f, 0f, 3000f) : (Start + End) * 0.5f) + new Vector3 (0f, 80f, 0f);
				BoxCollider StarBox = Star.AddComponent<BoxCollider> ();
				StarBox.isTrigger = true;
				StarBox.size = new Vector3 (120f, 120f, 120f);
				Star.AddComponent<CollectableHandler> ();
				Handler.Collectables.Add (Star);
			}

			switch (i)
			{
			case 3:
				// The drop zone half way, landable too
				Handler.GoalPositions.Add (Goal (Prefab, "HQ", (Start + End) * 0.5f + new Vector3 (400f, 0f, 0f)));
				break;
			case 15:
				// A flare at sea and the boat beside it
				Handler.GoalPositions.Add (Goal (Prefab, "Flare", new Vector3 (12000f, 0.5f, Start.z)));
				Transform Boat = Obj (Handler.GoalPositions[0].parent.gameObject, "Boat").transform;
				Boat.position = new Vector3 (12050f, 0.5f, Start.z);
				Handler.GoalPositions.Add (Boat);
				break;
			case 23:
				for (int k = 1; k <= 3; k++)
				{
					GameObject Waypoint = Obj (Prefab, "Waypoint_" + k);
					Waypoint.transform.position = Vector3.Lerp (Start, End, k / 4f) + new Vector3 (k % 2 == 0 ? 300f : -300f, 150f, 0f);
					Handler.Waypoints.Add (Waypoint);
				}
				break;
			}

			// Gold levels and the passenger runs are timed
			Handler.IsLevelTimed = i == 11 || i == 39 || Levels.IsLevelBossLevel (i);
			Handler.TotalLevelTime = (i == 11 || i == 39) ? 300f : 600f;

			EngineHost.RegisterResource (Levels.LevelResourcePrefix + i, Prefab);
			LevelPrefabs.Add (Prefab);
		}
	}

	static AirportData Airport (int Index, RunwayLightFlash.RunwayModes Mode)
	{
		return new AirportData { Obj = Runways[Index].gameObject, RunwayMode = Mode, RunwayLightColor = Color.white };
	}

	// A goal of the level prefab with its own landing zone, under a parent that switches it
	static Transform Goal (GameObject Prefab, string Name, Vector3 Position)
	{
		GameObject Parent = Obj (Prefab, Name);
		GameObject Point = Obj (Parent, Name + "_Goal");
		Point.transform.position = Position;
		Point.tag = "Landing Zone";
		BoxCollider Zone = Point.AddComponent<BoxCollider> ();
		Zone.isTrigger = true;
		Zone.center = new Vector3 (0f, 20f, 0f);
		Zone.size = new Vector3 (300f, 40f, 300f);
		return Point.transform;
	}
}
