/*
 * Runs app startup and holds global settings, pause and performance state. Start launches one
 * coroutine that initialises save data, map chunks, notifications, purchases and planes in a fixed
 * order, one frame apart. It then applies saved settings, logs launch analytics and opens the
 * intro screen. HasFinishedStartupProcedure marks the end of that sequence and gates saving on
 * focus loss and on quit. The settings setters write into the cached save data, apply the change
 * and save the settings record. Push notification data is parsed into plane discounts or coin
 * rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; other scripts reach this manager through it.
	/// </summary>
	public static GameManager Instance;
	public string MoreGamesURL;
	public GameObject InvalidSaveScreen, JoystickObject, TopBarObject, LoadingMenus;
	/// <summary>
	/// Cached during startup once save data is initialised, so the settings setters need startup to
	/// have passed that point.
	/// </summary>
	SaveDataManager SDMRef;
	public enum DifficultyLevels
	{
		Hard,
		Normal,
		Easy
	};
	public enum QualityLevels
	{
		Low,
		Mid,
		High
	};
	public enum ControlModes
	{
		Buttons,
		Accelerometer,
		MindControl
	};
	public enum LeverDirection
	{
		Horizontally,
		Vertically
	};
	/// <summary>
	/// Flipped only by TogglePause, which zeroes and restores Time.timeScale.
	/// </summary>
	public bool IsPaused{get; private set;}
	/// <summary>
	/// Time scale in effect when the game was paused, put back on unpause.
	/// </summary>
	public float TimeScalePrePause{get; set;}
	/// <summary>
	/// Unix epoch in UTC; discount end times are stored as whole seconds since it.
	/// </summary>
	public System.DateTime EpochStart{get; private set;}
	public TotalStarsHandler TotalStarsHandler;
	/// <summary>
	/// Stars summed over every level by CalculateLoadedStars, including levels that add nothing to
	/// TotalStarsPossible.
	/// </summary>
	public int TotalStarsEarned{get; private set;}
	public int TotalStarsPossible{get; private set;}
	public TotalRingsHandler TotalRingsHandler;
	public ControlModes ActiveControlMode{get; private set;}
	/// <summary>
	/// Set once the intro feedback popup has been dealt with, so it is not offered again this run.
	/// </summary>
	bool HasEnteredIntroThisSession;
	public Camera PrimaryCamera, PlaneCamera;
	/// <summary>
	/// Shown at Mid and High quality and hidden at Low by SetQualityLevel.
	/// </summary>
	public List<GameObject> MidHighQualityOnly = new List<GameObject> ();
	/// <summary>
	/// Shown only at High quality.
	/// </summary>
	public List<GameObject> HighQualityOnly = new List<GameObject> ();
	public bool InterstitialWanted {get;set;}
	public List<IAB_PriceHandler> PriceHandlers = new List<IAB_PriceHandler> ();
	/// <summary>
	/// Seconds of consecutive slow frames; reset by any frame faster than 15 fps.
	/// </summary>
	float LowFPSTimer;
	/// <summary>
	/// Once set, the frame rate check stops for the rest of the run.
	/// </summary>
	bool HasLowFPSActivated;
	/// <summary>
	/// Tracked by OnApplicationFocus; the frame rate check is skipped while unfocused.
	/// </summary>
	bool HasGameFocus = true;
	
	void Awake ()
	{
		Instance = this;
		// Basis for every timestamp this class computes.
		EpochStart = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// Keeps the screen awake during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		InterstitialWanted = true;
	}
	
	/// <summary>
	/// Moves the "Planes" layer between the two cameras, so exactly one of them draws it. The shift
	/// is masked to 0–31 so it stays inside the 32-bit culling mask.
	/// </summary>
	public void SetPrimaryRenderPlane (bool PrimaryDrawsPlanes)
	{
		int PlanesLayer = LayerMask.NameToLayer ("Planes");
		int WaterLayer = LayerMask.NameToLayer ("Water");
		int GroundLayer = LayerMask.NameToLayer ("Ground");
		if (PrimaryDrawsPlanes)
		{
			PrimaryCamera.cullingMask |= (1 << (PlanesLayer & 31));
			PlaneCamera.cullingMask &= ~(1 << (PlanesLayer & 31));
		}
		else
		{
			PrimaryCamera.cullingMask &= ~(1 << (PlanesLayer & 31));
			PlaneCamera.cullingMask |= (1 << (PlanesLayer & 31));
		}
	}
	
	/// <summary>
	/// Shows the intro feedback message once across launches, because the flag is saved. If another
	/// popup is already open, the message is skipped for this session, but the saved flag stays
	/// false, so a later launch shows it.
	/// </summary>
	public void OnEnterIntroScreen ()
	{
		if (!HasEnteredIntroThisSession)
		{
			if (!SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroFeedbackMessage)
			{
				if (!MessagePopupHandler.Instance.MessageContainer.activeInHierarchy)
				{
					MessagePopupHandler.Instance.SetValues ("Mega Quality!", "[c][FF3333]Download the free HD map at any time from the options menu![-][/c]\n\nFind bugs or have any suggestions? Tap the [c][FF3333]give feedback[-][/c] button to let us know!", "Tap to continue!", false);
					SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroFeedbackMessage = true;
					SaveDataManager.Instance.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Analytics);
				}
				HasEnteredIntroThisSession = true;
			}
		}
	}
	
	/// <summary>
	/// Clears expired plane discounts and then always saves the plane record.
	/// </summary>
	public void UpdateDiscountPercentages ()
	{
		for (int PlaneCounter = 0; PlaneCounter < PlaneManager.Instance.Planes.Count; PlaneCounter++)
		{
			if (SaveDataManager.Instance.PlaneInfo[PlaneCounter].DiscountPercentage > 0)
			{
				// A session-only discount is cleared whenever this runs before startup finishes,
				// so a discount granted in one session is gone at the next launch. A timed
				// discount is cleared once its end timestamp, in Unix seconds, is at or before
				// now.
				if (SaveDataManager.Instance.PlaneInfo[PlaneCounter].DiscountThisSessionOnly ? !HasFinishedStartupProcedure : SaveDataManager.Instance.PlaneInfo[PlaneCounter].DiscountEndTimestamp <= (long) (System.DateTime.UtcNow - EpochStart).TotalSeconds)
				{
					SaveDataManager.Instance.PlaneInfo[PlaneCounter].DiscountPercentage = 0;
				}
			}
		}
		SaveDataManager.Instance.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Plane);
	}
	
	void Start ()
	{
		StartCoroutine (GameStartupProcedure ());
	}
	
	public bool HasFinishedStartupProcedure{get; private set;}
	
	/// <summary>
	/// Each step waits a frame, so startup work is spread out rather than done in one frame. Save
	/// data comes first because later steps read it.
	/// </summary>
	IEnumerator GameStartupProcedure ()
	{
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (0.2f);
		SaveDataManager.Instance.Init ();
		SDMRef = SaveDataManager.Instance;
		
		yield return new WaitForEndOfFrame ();
		MapChunkManager.Instance.Init ();
		
		yield return new WaitForEndOfFrame ();
		OneSignal.Init ("ONESIGNAL_APP_ID", "GOOGLE_PROJECT_NUMBER", HandleNotification);
		
		yield return new WaitForEndOfFrame ();
		
		// Makes sure the first plane is always owned.
		if (SaveDataManager.Instance.PlaneInfo.Count > 0)
		{
			if (!SaveDataManager.Instance.PlaneInfo[0].IsOwned)
			{
				PlaneManager.Instance.SilentPurchaseMarkUsedPlane (0);
			}
		}
		
		yield return new WaitForEndOfFrame ();
		IAB_Manager.Instance.Init ();
		
		yield return new WaitForEndOfFrame ();
		IAB_Manager.Instance.UpdateIABPrices ();
		
		yield return new WaitForEndOfFrame ();
		PlaneManager.Instance.Init ();
		
		yield return new WaitForEndOfFrame ();
		// Runs while HasFinishedStartupProcedure is still false, so it drops last session's
		// session-only discounts.
		UpdateDiscountPercentages ();

		yield return new WaitForEndOfFrame ();
		ApplyLoadedSettings ();

		// Waits on a flag owned by LevelManager; GenerateLevelList is called from
		// ApplyLoadedSettings just above.
		while (!LevelManager.Instance.LevelSelectGenerated)
		{
			yield return null;
		}
		
		// Counts this launch; with 3 launches the event action starts with "3rd Launch".
		SaveDataManager.Instance.PlayerAnalytics.TotalLaunches ++;
		string EventAction = GetOrdinal (SaveDataManager.Instance.PlayerAnalytics.TotalLaunches) + " Launch - PID: CLIENT_ID";
		
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "Last Used Plane: " + SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID, 0);
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "Levels Complete: " + SaveDataManager.Instance.PlayerAnalytics.TotalCompleted, 0);
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "Levels Failed: " + SaveDataManager.Instance.PlayerAnalytics.TotalFails, 0);
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "Total Level Plays: " + SaveDataManager.Instance.PlayerAnalytics.TotalLevelPlays, 0);
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "In-App Money Purchased: " + SaveDataManager.Instance.PlayerAnalytics.TotalMoneyPurchased, 0);
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "Planes Unlocked: " + SaveDataManager.Instance.PlayerAnalytics.TotalPlanesUnlocked, 0);
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "Total Play Time: " + SaveDataManager.Instance.PlayerAnalytics.TotalPlayTime, 0);
		GoogleAnalytics.Instance.LogEvent ("App Launch Info", EventAction, "Total Rings Collected: " + SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected, 0);
		SaveDataManager.Instance.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Analytics);
		
		yield return new WaitForEndOfFrame ();
		OneSignal.SendTag ("App Version", GoogleAnalytics.Instance.AppVersion);

		yield return new WaitForEndOfFrame ();
		LevelManager.Instance.SetLevelState (LevelManager.PlayerLevelStates.Menu);

		yield return new WaitForEndOfFrame ();
		MenuScreenManager.Instance.ForceCloseAllScreens ();
		LoadingMenus.SetActive (false);

		yield return new WaitForEndOfFrame ();
		SetTopBarState (true);
		
		yield return new WaitForEndOfFrame ();
		MenuScreenManager.Instance.OpenScreen (MenuScreenManager.ScreenNames.Intro, true);

		// Set last, so saves on focus loss or on quit only happen after all data is loaded.
		HasFinishedStartupProcedure = true;
	}
	
	/// <summary>
	/// Returns N with its English ordinal suffix. Zero and negatives come back bare, so 0 gives
	/// "0".
	/// </summary>
	public string GetOrdinal (int N)
	{
		if (N <= 0) return N.ToString();
		// 11 to 13 and their hundreds take "th", so 112 gives "112th" while 21 gives "21st" and
		// 102 gives "102nd".
		switch (N % 100)
		{
		case 11:
		case 12:
		case 13:
		return N + "th";
		}
		switch (N % 10)
		{
		case 1: return N + "st";
		case 2: return N + "nd";
		case 3: return N + "rd";
		default: return N + "th";
		}
	}
	
	void OnEnable ()
	{
		Application.logMessageReceived += OnLogSent;
	}
	
	void OnDisable ()
	{
		Application.logMessageReceived -= OnLogSent;
	}
	
	/// <summary>
	/// Forwards only log entries of type Error to analytics; warnings, asserts and exceptions are
	/// ignored here.
	/// </summary>
	void OnLogSent (string LogEntry, string StackTrace, LogType LogType)
	{
		switch (LogType) 
		{
			case LogType.Error: GoogleAnalytics.Instance.LogError (LogEntry, true); break;
		}
	}
	
	void Update ()
	{
		FrameRateMonitor ();
		// Uses scaled time, so time spent paused at timeScale 0 adds nothing.
		SaveDataManager.Instance.PlayerAnalytics.TotalPlayTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Syncs the option buttons to the loaded settings, reapplies the volumes (which also re-saves
	/// settings), then refreshes stars, rings, coins and the level list.
	/// </summary>
	void ApplyLoadedSettings ()
	{
		// Menu Option Buttons
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleNotifications, SDMRef.PlayerSettings.NotificationsEnabled, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleNotificationsVibration, SDMRef.PlayerSettings.NotificationVibrationEnabled, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleNotificationsSound, SDMRef.PlayerSettings.NotificationSoundEnable, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleSound, SDMRef.PlayerSettings.SoundEnabled, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleSoundMusic, SDMRef.PlayerSettings.SoundMusicEnabled, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleSoundEffects, SDMRef.PlayerSettings.SoundEffectsEnabled, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleBatterySave, SDMRef.PlayerSettings.BatterySaveEnabled, ScriptAction:true);
		SetSoundMusicVolume (SDMRef.PlayerSettings.SoundMusicVolume);
		SetSoundEffectsVolume (SDMRef.PlayerSettings.SoundEffectsVolume);
		
		// Exactly one quality button is set on, matching the stored level.
		bool IsHighQuality = SDMRef.PlayerSettings.QualityLevel == QualityLevels.High;
		bool IsMidQuality = SDMRef.PlayerSettings.QualityLevel == QualityLevels.Mid;
		bool IsLowQuality = SDMRef.PlayerSettings.QualityLevel == QualityLevels.Low;
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetQualityHigh, IsHighQuality, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetQualityMedium, IsMidQuality, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetQualityLow, IsLowQuality, ScriptAction:true);
		
		bool IsStandardDifficulty = SDMRef.PlayerSettings.DifficultyLevel == DifficultyLevels.Normal;
		bool IsAssistedDifficulty = SDMRef.PlayerSettings.DifficultyLevel == DifficultyLevels.Easy;
		bool IsRealisticDifficulty = SDMRef.PlayerSettings.DifficultyLevel == DifficultyLevels.Hard;
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetDifficultyHard, IsRealisticDifficulty, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetDifficultyNormal, IsStandardDifficulty, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetDifficultyEasy, IsAssistedDifficulty, ScriptAction:true);
		
		// Only two control buttons exist, so a stored MindControl mode leaves both off.
		bool IsButtonControls = SDMRef.PlayerSettings.ControlMethod == ControlModes.Buttons;
		bool IsTiltControls = SDMRef.PlayerSettings.ControlMethod == ControlModes.Accelerometer;
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetButtonControls, IsButtonControls, ScriptAction:true);
		OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetTiltControls, IsTiltControls, ScriptAction:true);
		
		CalculateLoadedStars ();
		UpdateCurrentRings ();
		CoinsManager.Instance.OnCoinValueChanged (true);
		
		LevelManager.Instance.GenerateLevelList ();
	}
	
	/// <summary>
	/// Each level adds its unlocked stars. Level 0 and free-flight levels add no maximum; every
	/// other level adds 3, so 20 levels with one free-flight level besides level 0 give 18 × 3 = 54
	/// possible.
	/// </summary>
	public void CalculateLoadedStars ()
	{
		int StarsEarned = 0;
		int MaxStars = 0;
		for (int LevelCounter = 0; LevelCounter < SaveDataManager.Instance.LevelInfo.Count; LevelCounter++)
		{
			StarsEarned += SaveDataManager.Instance.LevelInfo[LevelCounter].StarsUnlocked;
			// The training mission and free flight levels add no stars to the maximum; every other level is worth 3.
			MaxStars += (LevelCounter == 0 || LevelManager.Instance.IsLevelFreeFlight (LevelCounter)) ? 0 : 3;
		}
		TotalStarsEarned = StarsEarned;
		TotalStarsPossible = MaxStars;
		TotalStarsHandler.UpdateTotalStarsLabel ();
		
		// Granting plane index 4 makes it owned, so the popup and the analytics event only fire
		// the first time the 55-star threshold is found reached.
		if (TotalStarsEarned >= 55)
		{
			if (!SaveDataManager.Instance.PlaneInfo[4].IsOwned)
			{
				MessagePopupHandler.Instance.SetValues ("Plane Unlocked!", "You've earned 55 stars and unlocked the Boing 747!", "Tap to continue!", false);
				PlaneManager.Instance.SilentPurchaseMarkUsedPlane (4);
				
				GoogleAnalytics.Instance.LogEvent ("Star Collection Milestones", "55 stars collected", "Time: " + SaveDataManager.Instance.PlayerAnalytics.TotalPlayTime + " - PID: CLIENT_ID", 0);
			}
		}
	}
	
	public void GetDeviceStorageSpace ()
	{
	}
	
	public void UpdateCurrentRings ()
	{
		TotalRingsHandler.UpdateTotalRingsLabel ();
	}
	
	/// <summary>
	/// Stores and saves the mode, then reapplies in-game controls and tells the tutorial.
	/// </summary>
	public void SetControlMethod (ControlModes SelectedMode)
	{
		ActiveControlMode = SelectedMode;
		SDMRef.PlayerSettings.ControlMethod = ActiveControlMode;
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
		UpdateControlsIngame ();
		TutorialManager.Instance.OnChangeControls ();
	}
	
	public void SetTopBarState (bool Active)
	{
		TopBarObject.SetActive (Active);
	}
	
	/// <summary>
	/// Outside gameplay both landscape rotations are allowed and the joystick is hidden.
	/// </summary>
	public void UpdateControlsIngame ()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
		{
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			JoystickObject.SetActive (false);
		}
		else
		{
			switch (ActiveControlMode)
			{
			case ControlModes.Accelerometer:
				// With tilt controls, autorotation is locked to the current landscape side, so
				// tilting the device doesn't flip the screen. In a portrait orientation both flags
				// end up false.
				Screen.autorotateToLandscapeLeft = Screen.orientation == ScreenOrientation.LandscapeLeft;
				Screen.autorotateToLandscapeRight = Screen.orientation == ScreenOrientation.LandscapeRight;
				JoystickObject.SetActive (false);
				break;
			// Buttons, and any other mode through default, show the on-screen joystick.
			case ControlModes.Buttons:
			default:
				Screen.autorotateToLandscapeLeft = true;
				Screen.autorotateToLandscapeRight = true;
				JoystickObject.SetActive (true);
				break;
			}
		}
	}
	
	/// <summary>
	/// Notification data either holds a "stacked_notifications" list of dictionaries, each handled
	/// key by key, or is handled directly as one set of key/value pairs. Null data does nothing.
	/// </summary>
	void HandleNotification (string Message, Dictionary<string, object> AdditionalData, bool AppRunning)
	{
		if (AdditionalData != null)
		{
			if (AdditionalData.ContainsKey ("stacked_notifications"))
			{
				List<object> StackedNotification = (List<object>)AdditionalData["stacked_notifications"];
				foreach (Dictionary<string, object> GeneratedNotification in StackedNotification)
				{
					foreach (KeyValuePair<string, object> ExtractedData in GeneratedNotification)
					{
						NotificationActions (ExtractedData.Key, ExtractedData.Value.ToString ());
					}
				}
			}
			else
			{
				foreach (KeyValuePair<string, object> ExtractedData in AdditionalData)
				{
					NotificationActions (ExtractedData.Key, ExtractedData.Value.ToString ());
				}
			}
		}
	}
	
	/// <summary>
	/// Keys are matched case-insensitively; unknown keys are ignored.
	/// </summary>
	void NotificationActions (string Key, string Value)
	{
		switch (Key.ToLower ())
		{
		case "discount":
			// A discount value has the form percent:plane:hours, e.g. "20:3:48" gives 20% off
			// plane 3 for 48 hours. Fewer than three parts is ignored.
			string[] DataSet = Value.ToString ().Split (":".ToCharArray ());
			if (DataSet.Length < 3)
			{
				break;
			}
			// A field that fails to parse is left at 0 by TryParse, so a bad hours field makes the
			// discount session-only.
			int DiscountPercent, PlaneReward, Length = 0;
			int.TryParse (DataSet[0], out DiscountPercent);
			int.TryParse (DataSet[1], out PlaneReward);
			int.TryParse (DataSet[2], out Length);
			
			// Plane index must be valid for both the save data and the plane list.
			if (PlaneReward < 0 || PlaneReward >= SaveDataManager.Instance.PlaneInfo.Count || PlaneReward >= PlaneManager.Instance.Planes.Count)
			{
				break;
			}
			
			if (Length > 0)
			{
				// End time is now plus Length hours, in Unix seconds; UpdateDiscountPercentages
				// clears the discount once that passes.
				SaveDataManager.Instance.PlaneInfo[PlaneReward].DiscountEndTimestamp = (long) (System.DateTime.UtcNow.AddHours (Length) - EpochStart).TotalSeconds;
				SaveDataManager.Instance.PlaneInfo[PlaneReward].DiscountThisSessionOnly = false;
			}
			else
			{
				// Session-only discounts are cleared by the next startup.
				SaveDataManager.Instance.PlaneInfo[PlaneReward].DiscountThisSessionOnly = true;
			}
			RewardNotifyManager.Instance.SetValues (RewardNotifyManager.RewardType.Discount, "-" + DiscountPercent + "% off the\n[FFCA28]" + PlaneManager.Instance.Planes[PlaneReward].PlaneName.ToLower () + "[-]\n\n" + (Length > 0 ? "for the next\n[FFCA28]" + Length  + " hours![-]" : "[FFCA28]this session only![-]"), PlaneManager.Instance.Planes[PlaneReward].IconSpriteName, "-" + DiscountPercent + "%");
			SaveDataManager.Instance.PlaneInfo[PlaneReward].DiscountPercentage = DiscountPercent;
			SaveDataManager.Instance.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Plane);
			PlaneManager.Instance.UpdatePlaneList ();
			break;
			
		case "reward":
			// An unparsable reward is shown and given as 0 coins.
			int CoinsReward = 0;
			int.TryParse (Value, out CoinsReward);
			RewardNotifyManager.Instance.SetValues (RewardNotifyManager.RewardType.Coins, "[459F49]$[-] [FFCA28]" + CoinsReward + "[-]\nhas been added to your total coins!", string.Empty, string.Empty);
			CoinsManager.Instance.GiveCoins (CoinsReward);
			break;
		}
	}
	
	/// <summary>
	/// Pausing saves the current time scale and sets it to 0, shows the top bar and mutes sound.
	/// Unpausing restores that scale, e.g. 0.5 for slow motion, and shows the top bar only outside
	/// gameplay.
	/// </summary>
	public void TogglePause ()
	{
		if (!IsPaused)
		{
			TimeScalePrePause = Time.timeScale;
			Time.timeScale = 0;
			SetTopBarState (true);
			SoundManager.Instance.TempMuteSound ();
		}
		else
		{
			Time.timeScale = TimeScalePrePause;
			SetTopBarState (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame);
			SoundManager.Instance.TempUnmuteSound ();
		}
		IsPaused = !IsPaused;
	}
	
	/// <summary>
	/// Toggles only when the current state differs from ForcedState, so it sets the pause state to
	/// ForcedState and does nothing if it already matches.
	/// </summary>
	public void TogglePause (bool ForcedState)
	{
		if ((IsPaused && !ForcedState) || (!IsPaused && ForcedState))
		{
			TogglePause ();
		}
	}
	
	/// <summary>
	/// This and the setters below share one pattern: write the setting, apply it, save the settings
	/// record.
	/// </summary>
	public void SetNotifications (bool Enabled)
	{
		SDMRef.PlayerSettings.NotificationsEnabled = Enabled;
		OneSignal.SetSubscription (SDMRef.PlayerSettings.NotificationsEnabled);
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetNotificationsVibration (bool Enabled)
	{
		SDMRef.PlayerSettings.NotificationVibrationEnabled = Enabled;
		OneSignal.EnableVibrate (SDMRef.PlayerSettings.NotificationVibrationEnabled);
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetNotificationsSound (bool Enabled)
	{
		SDMRef.PlayerSettings.NotificationSoundEnable = Enabled;
		OneSignal.EnableSound (SDMRef.PlayerSettings.NotificationSoundEnable);
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetSound (bool Enabled)
	{
		SDMRef.PlayerSettings.SoundEnabled = Enabled;
		SoundManager.Instance.UpdateSettings ();
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetBatterySave (bool Enabled)
	{
		SDMRef.PlayerSettings.BatterySaveEnabled = Enabled;
		// 30 caps the frame rate; -1 leaves it to the platform default.
		Application.targetFrameRate = Enabled ? 30 : -1;
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetSoundMusic (bool Enabled)
	{
		SDMRef.PlayerSettings.SoundMusicEnabled = Enabled;
		SoundManager.Instance.UpdateSettings ();
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetSoundEffects (bool Enabled)
	{
		SDMRef.PlayerSettings.SoundEffectsEnabled = Enabled;
		SoundManager.Instance.UpdateSettings ();
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetSoundMusicVolume (float Volume)
	{
		SDMRef.PlayerSettings.SoundMusicVolume = Volume;
		SoundManager.Instance.UpdateSettings ();
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	public void SetSoundEffectsVolume (float Volume)
	{
		SDMRef.PlayerSettings.SoundEffectsVolume = Volume;
		SoundManager.Instance.UpdateSettings ();
		SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
	}
	
	/// <summary>
	/// Losing focus after startup saves everything.
	/// </summary>
	void OnApplicationFocus (bool HasFocus)
	{
		HasGameFocus = HasFocus;
		if (!HasFocus && HasFinishedStartupProcedure)
		{
			SaveDataManager.Instance.SaveData ();
		}
	}
	
	/// <summary>
	/// Quitting before startup finished skips the save.
	/// </summary>
	void OnApplicationQuit ()
	{
		if (HasFinishedStartupProcedure)
		{
			SaveDataManager.Instance.SaveData ();
		}
	}
	
	/// <summary>
	/// Offers to switch to low quality after 15 seconds of frames at or below 15 fps, counted
	/// without a break. It runs at most once a run and never while Low quality is set.
	/// </summary>
	void FrameRateMonitor ()
	{
		if (HasLowFPSActivated || !HasGameFocus)
		{
			return;
		}
		if (SaveDataManager.Instance.PlayerSettings.QualityLevel == QualityLevels.Low)
		{
			HasLowFPSActivated = true;
			return;
		}
		
		// A frame of 0.0667 s or longer is 15 fps or less.
		if (1f/Time.unscaledDeltaTime <= 15f)
		{
			// Each frame adds at most Time.maximumDeltaTime, so one long stall can't reach 15
			// seconds at once.
			LowFPSTimer += Mathf.Clamp (Time.unscaledDeltaTime, 0f, Time.maximumDeltaTime);
			if (LowFPSTimer >= 15f)
			{
				HasLowFPSActivated = true;
				GoogleAnalytics.Instance.LogEvent ("Poor Performance", "Message Displayed", string.Empty, 0);
				QuestionPopupManager.Instance.SetValues ("Poor Performance!", "Your deivce seems to be running slow!\nWould you like to switch to low quality mode? (Can be changed back via options)", QuestionPopupManager.QuestionTypes.AskPoorPerformance, "Yes", "No");
			}
		}
		else
		{
			LowFPSTimer = 0;
		}
	}
	
	/// <summary>
	/// Compares against the saved difficulty, so the level flag is set even when SaveChange is
	/// false. The change itself is only saved in memory here; this method never writes the settings
	/// record.
	/// </summary>
	public void SetDifficultyLevel (DifficultyLevels ChosenDifficultyLevel, bool SaveChange = true)
	{
		if (SDMRef.PlayerSettings.DifficultyLevel != ChosenDifficultyLevel)
		{
			LevelManager.Instance.DifficultyChangedDuringLevel = true;
		}
	
			
		if (SaveChange)
		{
			SDMRef.PlayerSettings.DifficultyLevel = ChosenDifficultyLevel;
		}
		
		// Hard uses 50, Easy 150, and Normal or any other value 75.
		switch (ChosenDifficultyLevel)
		{
		case DifficultyLevels.Hard:
			FlightManager.Instance.BreakForceMultiplier = 50;
			break;
			
		case DifficultyLevels.Easy:
			FlightManager.Instance.BreakForceMultiplier = 150;
			break;
			
		default:
			FlightManager.Instance.BreakForceMultiplier = 75;
			break;
		}
	}
	
	/// <summary>
	/// Applies a quality level, optionally storing and saving it. Low hides both lists, Mid shows
	/// only MidHighQualityOnly, and High shows both. Null entries are logged and skipped.
	/// </summary>
	public void SetQualityLevel (QualityLevels ChosenQualityLevel, bool SaveChange = true)
	{
		if (SaveChange)
		{
			SDMRef.PlayerSettings.QualityLevel = ChosenQualityLevel;
		}
		
		// The enum order Low=0, Mid=1, High=2 is used directly as the QualitySettings index.
		QualitySettings.SetQualityLevel ((int)ChosenQualityLevel);
		switch (ChosenQualityLevel)
		{
		case QualityLevels.Low:
			foreach (GameObject GameObj in MidHighQualityOnly)
			{
				if (GameObj != null)
				{
					GameObj.SetActive (false);
				}
				else
				{
					Debug.LogWarning ("Null object in MidHighQualityOnly list (May have been deleted from scene)");
				}
			}
			
			foreach (GameObject GameObj in HighQualityOnly)
			{
				if (GameObj != null)
				{
					GameObj.SetActive (false);
				}
				else
				{
					Debug.LogWarning ("Null object in HighQualityOnly list (May have been deleted from scene)");
				}
			}
			break;
			
		case QualityLevels.Mid:
			foreach (GameObject GameObj in MidHighQualityOnly)
			{
				if (GameObj != null)
				{
					GameObj.SetActive (true);
				}
				else
				{
					Debug.LogWarning ("Null object in MidHighQualityOnly list (May have been deleted from scene)");
				}
			}
			
			foreach (GameObject GameObj in HighQualityOnly)
			{
				if (GameObj != null)
				{
					GameObj.SetActive (false);
				}
				else
				{
					Debug.LogWarning ("Null object in HighQualityOnly list (May have been deleted from scene)");
				}
			}
			break;
			
		case QualityLevels.High:
			foreach (GameObject GameObj in MidHighQualityOnly)
			{
				if (GameObj != null)
				{
					GameObj.SetActive (true);
				}
				else
				{
					Debug.LogWarning ("Null object in MidHighQualityOnly list (May have been deleted from scene)");
				}
			}
			
			foreach (GameObject GameObj in HighQualityOnly)
			{
				if (GameObj != null)
				{
					GameObj.SetActive (true);
				}
				else
				{
					Debug.LogWarning ("Null object in HighQualityOnly list (May have been deleted from scene)");
				}
			}
			break;
		}
		
		if (SaveChange)
		{
			SDMRef.SaveSingle (SaveDataManager.SaveDataTypes.SavedData_Settings);
		}
		// FlightManager is told after every call, whether or not the change was saved.
		FlightManager.Instance.QualitySettingsChanged ();
	}
	
	public void DisplayInvalidSaveScreen ()
	{
		InvalidSaveScreen.SetActive (true);
	}
	
	public void HideInvalidSaveScreen ()
	{
		InvalidSaveScreen.SetActive (false);
	}
}
