using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This class will interact with the save data manager and take care of changing levels. 
public class LevelManager : MonoBehaviour {
	// Static instance of this class
	public static LevelManager Instance;
	
	// The player can only be in the following states.
	// Each of these states should have their own set of objects in the GUI to display.
	public enum PlayerLevelStates {
		Menu,
		PlaneSelection,
		Loading,
		Ingame,
		Win,
		Fail
	} // End of enum PlayerLevelStates
	
	public enum FailureReason {
		Unknown,
		Crashed,
		TimeUp,
		OutOfBounds,
		JeepMissed,
		ShotDown
	} // End of enum FailureReason
	
	public enum TimeOfDay {
		Morning,
		Midday,
		Afternoon,
		Dusk,
		Night
	} // End of enum TimeOfDay
	
	public enum WeatherStates {
		Sunny,
		Clear,
		Cloudy,
		MinRain,
		MidRain,
		HeavyRain,
		ThunderStorms
	} // End of enum WeatherStates
	
	// Reference to all the levels created in the editor
	public List<LevelData> Levels = new List<LevelData>();
	
	// List of names of individual levels to make the page names in menu
	public List<string> PageNames = new List<string>();
	
	// Total levels to have per screen
	// Must be between 1 and 4, will set total screens to totallevels / screenlevels automatically
	public int LevelsPerPage = 4;
	
	// Keep track of what level we're playing
	// This value will likely be set by the level selection buttons
	private int _ActiveLevelID = -1;
	
	public int ActiveLevelID {
		get {
			return _ActiveLevelID;
		}
		private set {
			_ActiveLevelID = value;
		}
	}
	
	// Keep track of what state the player is in.
	// Depending on this state different objects will be displayed in the GUI.
	public PlayerLevelStates ActiveLevelState { get; private set; }
	
	// List to keep the generated pages in	
	private List<LevelSelectionPageHandler> GeneratedPageHandlers = new List<LevelSelectionPageHandler>();
	
	// Prefix of the level prefabs in the resources
	public string LevelResourcePrefix = "lev_";
	
	// Reference to the level selection container to add grid to.
	public GameObject LevelSelectContainer = null;
	
	// Prefab for each page in the level selection menu.
	public GameObject LevelSelectPageTemplate = null;
	
	// Debug check that can be used to unlock all the levels
	public bool DebugUnlockAllLevels = false;
	
	// Debug check to show stats on the level selection
	public bool DebugLevelSelectShowStats = false;

	// Debug to see if distance framehelper works
	public int DistanceFromDebug = 0;

	// Reference to the data for the current generated level
	public GameObject IngameMapData { get; set; }

	public ProFlareBatch PrimaryProFlaresBatch = null;

	public ProFlareBatch MinimapProFlaresBatch = null;

	public int LastBriefLevel { get; set; }

	public bool LevelSelectGenerated { get; private set; }

	public LevelDataHandler CurLevelDataHandler { get; private set; }
	
	// Current stage of a multi-stage mission
	public int ActiveLevelStage { get; set; }
	
	// Reference to the last destination airport ID on a multi-stage mission.
	public int LastDestinationAirportID { get; set; }
	
	// Reference to the selected spawn airport on a multi-stage mission
	public int SelectedSpawnAirportID { get; set; }
	
	// Make sure all the rings are accessible
	public List<Vector3> CollectableRingPositions = new List<Vector3>();

	// Ring prefab to check for collection
	public GameObject CollectableRing = null;
	
	// List of collectable ring pointers on the scene.
	public List<GameObject> CollectableRings = new List<GameObject>();
	
	// List of collectable rings that spawn with the plane
	public List<GameObject> StartingCollectableRings = new List<GameObject>();
	
	// Layers to check collision rings are on.
	public LayerMask RingCollisionLayers = -1;
	
	// Debug list of rings currently in the scene
	public List<GameObject> DebugRingsInScene = new List<GameObject>();
	
	// Parent object for the rings to spawn in
	private GameObject RingContainer = null;

	// Used for checking if a plane should submerge or not
	public bool DifficultyChangedDuringLevel { get; set; }
	
	// Awake() is called when this object is initialized
	void Awake () {
		Instance = this;
		LastBriefLevel = -1;
	} // End of Awake()

	public int WantedLoadPageFromMemory { get; set; }

	public bool HasLoadPageBeenSet { get; set; }
	
	public void OnEnterLevelSelection() {
		WantedLoadPageFromMemory = SaveDataManager.Instance.PlayerSettings.LevelSelectPageID;
		HasLoadPageBeenSet = false;
		if(DebugUnlockAllLevels) {
			MessagePopupHandler.Instance.SetValues("Debug mode!", "All levels are unlocked in this build for testing!", "Tap to continue!", false);
		}
	} // End of OnEnterLevelSelection()
	
	// Method used to generate the level list inside of the scroller
	public void GenerateLevelList() {
		for(int PageCount = 0; PageCount < GetTotalPages(); PageCount++) {
			// Create a new node to add to the grid
			GameObject PageNode = NGUITools.AddChild(LevelSelectContainer, LevelSelectPageTemplate);
			
			// Get the page script from the node
			LevelSelectionPageHandler LevelPageHandler = PageNode.GetComponent<LevelSelectionPageHandler>();
			
			// Add the current page to our list of pages generated
			GeneratedPageHandlers.Add(LevelPageHandler);

			// Calculate level page info
			CalculateLevelPageInfo(PageCount, GeneratedPageHandlers[PageCount]);

			// Get all icons from the grid
			List<GameObject> IconList = LevelPageHandler.GetIcons();			
			
			// Now iterate through the icons and calculate their info.
			for(int IconCount = 1; IconCount <= IconList.Count; IconCount++) {
				// Icons are numbered from 1, so level IDs on a page start at PageID *
				// LevelsPerPage + 1. With 4 per page, page 0 shows levels 1-4 and page 1 shows
				// levels 5-8. Level 0 is the training mission and never gets an icon.
				CalculateLevelIconInfo((IconCount + (PageCount * LevelsPerPage)), IconList[IconCount - 1]);
			} // End of iconList iteration
		} // End of pageCount iteration
		LevelSelectGenerated = true;
	} // End of GenerateLevelList()
	
	public int GetTotalPages() {
		// This is integer division, so any remainder levels get no page. With Levels.Count of 41
		// and 4 per page, the result is 10 pages. The 41 entries are training level 0 plus levels
		// 1-40.
		return Mathf.FloorToInt((Levels.Count / LevelsPerPage));
	} // End of GetTotalPages()
	
	// Method used to update the level list icons
	public void UpdateLevelList() {
		for(int PageCount = 0; PageCount < GeneratedPageHandlers.Count; PageCount++) {
			
			// Calculate level page info
			CalculateLevelPageInfo(PageCount, GeneratedPageHandlers[PageCount]);
			
			// Get all icons from the grid
			List<GameObject> IconList = GeneratedPageHandlers[PageCount].GetIcons();			
			
			// Now iterate through the icons and calculate their info.
			for(int IconCount = 1; IconCount <= IconList.Count; IconCount++) {
				CalculateLevelIconInfo((IconCount + (PageCount * LevelsPerPage)), IconList[IconCount - 1]);
			} // End of iconList iteration
		} // End of pageCount iteration
	} // End of UpdateLevelList()

	public void CalculateLevelPageInfo(int PageID, LevelSelectionPageHandler LevelPageHandler) {
		string PageName = PageNames.Count > PageID ? PageNames[PageID] : "Unknown";
		
		int TotalStars = 0;
		float TotalTime = 0;
		int TotalCash = 0;
		int TotalAttempts = 0;
		
		// This sums levels PageID*LevelsPerPage+1 through (PageID+1)*LevelsPerPage, the same range
		// the page's icons show. LevelInfo must hold at least that many entries or the index
		// throws.
		for(int iterate = 1; iterate <= LevelsPerPage; iterate++) {
			TotalStars += SaveDataManager.Instance.LevelInfo[PageID * LevelsPerPage + iterate].StarsUnlocked;
			TotalTime += SaveDataManager.Instance.LevelInfo[PageID * LevelsPerPage + iterate].TotalTimePlayed;
			TotalCash += SaveDataManager.Instance.LevelInfo[PageID * LevelsPerPage + iterate].TotalMoneyEarned;
			TotalAttempts += SaveDataManager.Instance.LevelInfo[PageID * LevelsPerPage + iterate].TotalAttempts;
		}
		
		// TotalTime is in seconds. For 7384 seconds, that is 123 whole minutes, shown as 2 hours
		// and 3 minutes.
		int MinutesPlayed = (Mathf.FloorToInt(TotalTime/60) % 60);
		int HoursPlayed = (Mathf.FloorToInt(Mathf.FloorToInt(TotalTime/60) / 60));
		
		// The maximum stars passed is (LevelsPerPage - 1) * 3, which is 9 for a page of 4. This
		// means 3 stars for each level except the one free flight level.
		LevelPageHandler.SetValues(PageID, PageName, IsPageLocked(PageID), LevelSelectContainer, ((LevelsPerPage - 1) * 3), TotalStars, HoursPlayed, MinutesPlayed, TotalCash, TotalAttempts);
	}
	
	public void CalculateLevelIconInfo(int LevelID, GameObject LevelSelectIcon) {
		// Get the sprites locally
		string IconSprite = Levels[LevelID].Icon;
		
		// Calculate the name of the level based on debug state
		string LevelName;
		if(Instance.DebugLevelSelectShowStats) {
			LevelName = "Completed: " + SaveDataManager.Instance.LevelInfo[LevelID].HasCompleted + "\n";
			LevelName += "Attempts: " + SaveDataManager.Instance.LevelInfo[LevelID].TotalAttempts + "\n";
			LevelName += "Money Earned: " + SaveDataManager.Instance.LevelInfo[LevelID].TotalMoneyEarned + "\n";
			LevelName += "Time Played: " + SaveDataManager.Instance.LevelInfo[LevelID].TotalTimePlayed;
			
		} else {
			LevelName = Levels[LevelID].LevelName;
		}
		
		int StarUnlocked = SaveDataManager.Instance.LevelInfo[LevelID].StarsUnlocked;
		int StarsRequired = GetStarsRequiredToUnlock(LevelID);
		
		int LevelReward = Levels[LevelID].BaseReward;
		bool LevelLocked = IsLevelLocked(LevelID);
		
		bool LevelIsFreeFlight = IsLevelFreeFlight(LevelID);
		bool LevelIsBoss = IsLevelBossLevel(LevelID);
		bool LevelIsNew = (SaveDataManager.Instance.LevelInfo[LevelID].TotalAttempts <= 0);
		
		float TotalTimePlayed = SaveDataManager.Instance.LevelInfo[LevelID].TotalTimePlayed;
		
		LevelSelectIcon.GetComponent<LevelSelectIconDataHandler>().SetValues(IconSprite, LevelName, StarUnlocked, StarsRequired, LevelReward, LevelLocked,
		LevelIsFreeFlight, LevelIsBoss, LevelIsNew, TotalTimePlayed);
		LevelSelectIcon.GetComponent<MenuLevelButtonHandler>().LevelID = LevelID;
	}
	
	// Method used to change the active level
	public void SetActiveLevelID(int LevelID) {
		ActiveLevelID = LevelID;
	} // End of SetActiveLevelID()
	
	// Callback from objects that require this level change
	public void SetLevelState(PlayerLevelStates NewLevelState) {
		if(NewLevelState == PlayerLevelStates.Ingame) {
			GoogleAnalytics.Instance.LogScreen("Ingame");
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		} else {
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
		}
		ActiveLevelState = NewLevelState;
	} // End of SetLevelState()
	
	public float GetTotalTimeInAllFreeFlights() {
		float TotalTime = 0;

		for(int LevelID = 0; LevelID < Levels.Count; LevelID++) {
			if(IsLevelFreeFlight(LevelID)) {
				TotalTime += SaveDataManager.Instance.LevelInfo[LevelID].TotalTimePlayed;
			}
		}
		
		return TotalTime;
	}
	
	public bool IsLevelFreeFlight(int LevelID){
		// The modulo test is 0 only for the last slot on a page. With 4 per page, the free flight
		// levels are 4, 8, 12 and so on. The check LevelID > 0 keeps training level 0 out.
		return (LevelID > 0) ? (((LevelID) % LevelsPerPage) == ((LevelsPerPage == 4) ? 0 : 4)) : false;
	} // End of IsLevelFreeFlight()

	public bool IsLevelBossLevel(int LevelID){
		// With 4 per page, the boss levels are 3, 7, 11 and so on, the slot just before each free
		// flight level.
		return (LevelID > 0) ? (((LevelID) % LevelsPerPage) == ((LevelsPerPage == 3) ? 0 : 3)) : false;
	} // End of IsLevelBossLevel()

	public bool IsFirstLevelOfScreen(int LevelID){
		// With 4 per page, the first levels of each screen are 1, 5, 9 and so on.
		return (LevelID > 0) ? (((LevelID) % LevelsPerPage) == ((LevelsPerPage == 1) ? 0 : 1)) : false;
	} // End of IsFirstLevelOfScreen()
	
	// Method used to check if the level has already been completed
	public bool IsLevelCompleted(int LevelID) {
		if(DebugUnlockAllLevels) {
			return true;
		}
		if(LevelID < SaveDataManager.Instance.LevelInfo.Count && LevelID >= 0) {
			return SaveDataManager.Instance.LevelInfo[LevelID].HasCompleted;
		} else {
			Debug.Log(LevelID + " does not exist in the LevelInfo!");
			return false;
		}
		
	} // End of IsLevelCompleted()
	
	public bool IsPageLocked(int PageID) {
		// Page 0 is always open. Any page beyond the last one is always locked, whatever the save
		// data holds.
		if(PageID <= 0) {
			return false;
		} else if(PageID >= GetTotalPages()) {
			return true;
		}
		// A page opens when the boss level of the previous page is completed. For PageID 2 with 4
		// per page, that is level 3 + 4 = 7. The fixed 3 matches the boss slot only when
		// LevelsPerPage is 4.
		return !IsLevelCompleted(3 + ((PageID - 1) * LevelsPerPage));
	}
	
	public bool IsLevelLocked(int LevelID) {
		if(DebugUnlockAllLevels) {
			return false;
		}
		
		bool LevelLocked = false;
		
		// This is the page of a level ID that starts at 1. For level 8 with 4 per page, (8-1)/4
		// gives page 1.
		int PageID = Mathf.FloorToInt((LevelID - 1) / LevelsPerPage);
		
		if(IsPageLocked(PageID)) {
			LevelLocked = true;
		} else if(IsLevelBossLevel(LevelID)) { // First check if level is boss level, these are ALWAYS unlocked if page is unlocked
			// Unlocked level
			LevelLocked = false;
		} else if(IsLevelFreeFlight(LevelID)) { // Next check if level is free flight, these are always locked no matter what if below unlocking stars
			// Free flight levels unlock from the total stars earned across the game, not from
			// completing the level before them.
			if(GameManager.Instance.TotalStarsEarned >= GetStarsRequiredToUnlock(LevelID)) {
				// Unlocked level
				LevelLocked = false;
			} else {
				LevelLocked = true;
			}
		} else if(IsFirstLevelOfScreen(LevelID)) {
			LevelLocked = false;
		} else if(IsLevelCompleted(LevelID - 1)) {
			// Unlocked level, player has already completed the previous level.
			LevelLocked = false;
		} else {
			LevelLocked = true;
		}
		return LevelLocked;
	} // End of IsLevelLocked()
	
	public int TotalScreensUnlocked() {
		int TotalUnlocked = 0;
		for(int Iterate = 0; Iterate < Levels.Count; Iterate++) {
			// Each completed boss level counts as one unlocked screen.
			if(IsLevelBossLevel(Iterate) && IsLevelCompleted(Iterate)) {
				TotalUnlocked++;
			}
		}
		return TotalUnlocked;
	}
	
	// Method to get the level name from the array.
	public string GetLevelName(int LevelID) {
		return Levels[LevelID].LevelName;
	} // End of GetLevelName()
	
	// Get sprite name from the levels
	public string GetSpriteName(int LevelID) {
		return Levels[LevelID].Icon;
	} // End of GetSpriteName()
	
	// Get the reward per star of specified level
	public int GetRewardPerStar(int LevelID) {
		return Levels[LevelID].RewardPerStar;
	} // End of GetRewardPerStar()
	
	// Get the stars required to unlock specified level
	public int GetStarsRequiredToUnlock(int LevelID) {
		return Levels[LevelID].FreeFlightReqStars;
	} // End of GetStarsRequiredToUnlock()
	
	public void SetWaterTriggerMode(bool IsTrigger) {
		if(!MenuScreenManager.Instance.MainMap) {
			return;
		}

		WaterReferences WaterInfo = MenuScreenManager.Instance.MainMap.GetComponent<WaterReferences>();
		if(WaterInfo != null) {
			foreach(BoxCollider WaterCollider in WaterInfo.WaterColliders) {
				WaterCollider.isTrigger = IsTrigger;
			}
		}
	} // End of SetWaterTriggerMode()
	
	// Method that will be called by the button interaction when quitting this particular level.
	public void QuitLevel() {
		// Save stored level 
		int StoredLevelID = ActiveLevelID;

		// Now check if the levels were new.
		// If so, the level would still be active but we should just return to menu.
		if(StoredLevelID >= 1) {
			SaveDataManager.Instance.LevelInfo[StoredLevelID].TotalTimePlayed += FlightManager.Instance.TotalTimeInLevel;
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Level);
			
			UpdateLevelList();
		}
		
		// This hides the parents of both the added airport spawn points and the ones from the
		// level prefab. Airport objects are shared between levels, so they must be turned off
		// again before the next load.
		for(int SpawnIndex = 0; SpawnIndex < Instance.CurLevelDataHandler.SpawnPoints.Count; SpawnIndex++) {
			if(Instance.CurLevelDataHandler.SpawnPoints[SpawnIndex] != null) {
				Instance.CurLevelDataHandler.SpawnPoints[SpawnIndex].parent.gameObject.SetActive(false);
			}
		}
		
		for(int GoalIndex = 0; GoalIndex < Instance.CurLevelDataHandler.GoalPositions.Count; GoalIndex++) {
			if(Instance.CurLevelDataHandler.GoalPositions[GoalIndex] != null) {
				Instance.CurLevelDataHandler.GoalPositions[GoalIndex].parent.gameObject.SetActive(false);
			}
		}
		
		// Inform the managers how to turn off levels
		Instance.SetLevelState(PlayerLevelStates.Menu);
		
		// Closing the ingame GUI Screen
		MenuScreenManager.Instance.CloseScreen(MenuScreenManager.ScreenNames.Ingame);
		
		GameManager.Instance.UpdateControlsIngame();
		GameManager.Instance.SetTopBarState(true);

		PlaneManager.Instance.HideAllPlaneSelectPlanes();
		
		FlightManager.Instance.ResetPlane();
		
		TutorialManager.Instance.ResetTutorials();
		
		MinimapManager.Instance.ClearAllMarkers();
		
		PlaneManager.Instance.CurrentPlane = -1;
		
		SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuMusic, 1f, 1f, true);
		
		if(MenuScreenManager.Instance.MainMap != null) {
			MenuScreenManager.Instance.MainMap.SetActive(false);
		}
		
		foreach(GameObject CurIngameObj in MenuScreenManager.Instance.IngameOnlyObjects) {
			CurIngameObj.SetActive(false);
		}
		
		// Clean up the rings in the list
		if(CollectableRings.Count > 0) {
			for(int iterate = 0; iterate < CollectableRings.Count; iterate++) {
				if(CollectableRings[iterate] != null) {
					Destroy(CollectableRings[iterate]);
				}
			}
			CollectableRings.Clear();
		}
		CleanupStartingRings();
		JeepDropManager.Instance.CleanupJeep();
		// This destroys the instantiated level prefab. CurLevelDataHandler still points at its
		// component until LoadMission clears it.
		Destroy(Instance.IngameMapData);
		Instance.IngameMapData = null;
		
		GameManager.Instance.TogglePause(false);
		UpdateLevelList();
	} // End of QuitLevel()
	
	public int TotalFailsThisSession { get; set; }
	
	public void RetryLevel(bool CountAsFail = false) {
		// Store locally our level and plane ids
		int StoredPlaneID = PlaneManager.Instance.CurrentPlane;
		int StoredLevelID = ActiveLevelID;

		if(CountAsFail) {
			TotalFailsThisSession++;
			// This sets an interstitial on every third counted fail, such as the 3rd, 6th and 9th.
			if(TotalFailsThisSession > 0 && (TotalFailsThisSession % 3) == 0) { // Failed 3 times, new interstitial wanted.
				GameManager.Instance.InterstitialWanted = true;
			}
		}
		
		if(GameManager.Instance.InterstitialWanted) {
			// Players who have bought money never get the ad. The wanted flag is still cleared for
			// them.
			if(SaveDataManager.Instance.PlayerAnalytics.TotalMoneyPurchased <= 0) {
				AdMob_Manager.Instance.LoadInterstitial(true);
			}
			GameManager.Instance.InterstitialWanted = false;
		}
		
		// Quit so we can make space for the new level
		QuitLevel();
		
		// QuitLevel does not change ActiveLevelID, so the stored ID and ActiveLevelID hold the
		// same value here.
		if(ActiveLevelID <= 0) {
			PrepareTrainingMission(StoredPlaneID);
		} else {
			PrepareMission(StoredPlaneID, StoredLevelID);
		}
		
		// Select plane with retry enabled
		PlaneManager.Instance.SelectPlane(StoredPlaneID, true);
		
		SkyboxManager.Instance.ReSetTime();
		
		SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID = StoredPlaneID;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
	}
	#region DebugLevelSelection Methods
	[ContextMenu ("Add Ring Positions to scene")]
	public void AddRingsToScene() {
		// Only generate empty objects if they don't exist
		if(RingContainer == null) {
			RingContainer = new GameObject("Ring Container");
		}
		
		for(int iterate = 0; iterate < CollectableRingPositions.Count; iterate++) {
			DebugRingsInScene.Add(Instantiate(CollectableRing, CollectableRingPositions[iterate], Quaternion.identity));
			DebugRingsInScene[iterate].transform.parent = RingContainer.transform;
		}
	}
	
	[ContextMenu ("Copy Ring Positions from scene")]
	public void CopyRingsFromScene() {
		if(DebugRingsInScene.Count != CollectableRingPositions.Count) {
			Debug.Log("Ring count does not match debug ring count in scene!");
			return;
		}
		
		for(int iterate = 0; iterate < DebugRingsInScene.Count; iterate++) {
			CollectableRingPositions[iterate] = DebugRingsInScene[iterate].transform.position;
		}
	}
	
	[ContextMenu ("Remove Rings from scene")]
	public void RemoveRingsFromScene() {
		for(int iterate = 0; iterate < DebugRingsInScene.Count; iterate++) {
			// RingContainer is destroyed and set to null on the first pass. Later passes call
			// DestroyImmediate on null.
			DestroyImmediate(RingContainer);
			RingContainer = null;
		}
		DebugRingsInScene.Clear();
		if(RingContainer != null) {
			Destroy(RingContainer);
			RingContainer = null;
		}
	}
	
	[ContextMenu ("Generate Random Ring Positions")]
	public void GenerateRandomRingPositions() {
		CollectableRingPositions.Clear();
		
		// Failed attempts lower the counter, so the loop only ends after 250 positions pass both
		// checks. It never stops if no position can pass.
		for(int AcceptedPositions = 0; AcceptedPositions < 250; AcceptedPositions++) {
			bool GenerationFailed = false;
			
			Vector3 RandomPosition = new Vector3(Random.Range(-30000, 30000), Random.Range(100, 2000), Random.Range(-30000, 30000));
			
			// A position is rejected if it overlaps geometry within 10 units. It is also rejected
			// if nothing on the ring layers lies below it within 100000 units.
			GenerationFailed = Physics.CheckSphere(RandomPosition, 10, RingCollisionLayers, QueryTriggerInteraction.Collide);
			if(!GenerationFailed) {
				GenerationFailed = !Physics.Raycast(RandomPosition, Vector3.down, 100000, RingCollisionLayers, QueryTriggerInteraction.Collide);
			}
			
			if(!GenerationFailed) {
				CollectableRingPositions.Add(RandomPosition);
			}
			
			if(GenerationFailed) {
				AcceptedPositions--;
			}

		}
	}
	
	/// <summary>
	/// This takes LimitSorting random positions without repeats, or all of them when LimitSorting
	/// is negative. Any unpicked positions are thrown away because the list is replaced. The source
	/// list must hold at least LimitSorting entries.
	/// </summary>
	public void RandomizeRingPositions(int LimitSorting = -1) {
		List<Vector3> PickedPositions = new List<Vector3>();
		
		int Limited = CollectableRingPositions.Count;
		if(LimitSorting >= 0) {
			Limited = LimitSorting;
		}
		
		for(int iterate = 0; iterate < Limited; iterate++) {
			int Index = Random.Range(0, CollectableRingPositions.Count);
			PickedPositions.Add(CollectableRingPositions[Index]);
			CollectableRingPositions.RemoveAt(Index);
		}
		
		CollectableRingPositions = PickedPositions;
	}
	
	public void CleanupStartingRings() {
		for(int iterate = 0; iterate < StartingCollectableRings.Count; iterate++) {
			Destroy(StartingCollectableRings[iterate]);
		}
		StartingCollectableRings.Clear();
	}
	#endregion
	
	// Method used to prepare variables for the mission
	public void PrepareMission(int PlaneID, int LevelID) {
		// Save last used plane ID
		PlaneManager.Instance.CurrentPlane = PlaneID;
		GoogleAnalytics.Instance.LogEvent("Mission Enter", "Level " + LevelID, "PlaneID " + PlaneID);
		
		// Set LevelID - Used by other managers to calculate spawns and set GUI objects
		SetActiveLevelID(LevelID);
		
		// Activelevelstage is 0 for missions
		ActiveLevelStage = 0;
		
		// Last destination airport ID is -1
		LastDestinationAirportID = -1;
		
		// Reset all pilot scores
		ScoreJudgement.Instance.ResetAllValues();
		
		// Reset all tutorials so only the ones possible on this level are shown
		TutorialManager.Instance.ResetTutorials();
		
		// Fade out the menu music since we won't be needing it.
		SoundManager.Instance.FadeOutAudio(SoundManager.SoundList.MenuMusic, false);
		
		// Increase the amount of attempts on this level
		SaveDataManager.Instance.LevelInfo[LevelID].TotalAttempts++;

		// Save first free flight level
		if(IsLevelFreeFlight(LevelID) && SaveDataManager.Instance.PlayerAnalytics.FirstFreeFlight < 0) {
			SaveDataManager.Instance.PlayerAnalytics.FirstFreeFlight = LevelID;
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		}
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Level);
		
		// Initialize loading mission
		StartCoroutine(LoadMission());
	} // End of PrepareMission()
	
	// Method used to prepare variables for the training mission
	public void PrepareTrainingMission(int PlaneID) {
		// Save last used plane ID
		PlaneManager.Instance.CurrentPlane = PlaneID;
		GoogleAnalytics.Instance.LogEvent("Mission Enter", "Training", "PlaneID " + PlaneID);
		
		// Set LevelID - Used by other managers to calculate spawns and set GUI objects
		SetActiveLevelID(0);
		
		// Activelevelstage is 0 for missions
		ActiveLevelStage = 0;
		
		// Last destination airport ID is -1
		LastDestinationAirportID = -1;
		
		// Reset all pilot scores
		ScoreJudgement.Instance.ResetAllValues();
		
		// Reset all tutorials so only the ones possible on this level are shown
		TutorialManager.Instance.ResetTutorials();
		
		// Set custom time for training
		SkyboxManager.Instance.SetWantedTime(9f);
		
		// Fade out the menu music since we won't be needing it.
		SoundManager.Instance.FadeOutAudio(SoundManager.SoundList.MenuMusic, false);
		
		// Initialize loading mission
		StartCoroutine(LoadMission());
	} // End of PrepareTrainingMission()
	
	// Coroutine to load the rest of the mission
	IEnumerator LoadMission() {
		#region COMMON OBJECTS
		// The time scale is reset here in case the round before it ended paused or slowed.
		Time.timeScale = 1f;
		yield return new WaitForEndOfFrame();
		CurLevelDataHandler = null;
		DifficultyChangedDuringLevel = false;
		
		// Inform the managers how to set levels
		Instance.SetLevelState(PlayerLevelStates.Loading);
		
		// Open the loading screen as we'll have to load rather big files
		MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Loading, true);
		
		// Wait for the files to be loaded/generate
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForEndOfFrame();
		// An ad wanted from a round before it is shown behind the loading screen, but only if one
		// is already loaded.
		if(GameManager.Instance.InterstitialWanted && AdMob_Manager.Instance.IntIsReady) {
			AdMob_Manager.Instance.LoadInterstitial(true);
			GameManager.Instance.InterstitialWanted = false;
		}
		
		yield return new WaitForEndOfFrame();
		
		// First and foremost set skybox time and vis
		SkyboxManager.Instance.SetTimeAsWanted();
		// Then enable the main map only as this will render the Heightfields.
		MenuScreenManager.Instance.MainMap.SetActive(true);
		
		yield return new WaitForEndOfFrame();
		
		// Now enable world objects and background
		foreach(GameObject CurIngameObj in MenuScreenManager.Instance.IngameOnlyObjects) {
			if(CurIngameObj != null) {
				CurIngameObj.SetActive(true);
			} else {
				Debug.Log("MenuScreenManager has a null object in the IngameObjects list!");
			}
		}
		#endregion
		#region FREE FLIGHT OBJECTS
		// Start spawning free flight objects if the level is a free flight level
		if(IsLevelFreeFlight(ActiveLevelID)) {
			// Randomize ring positions
			RandomizeRingPositions(TotalRingsHandler.TotalRings - SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected);
			
			// Spawn in rings based on loaded positions
			
			// Only generate empty objects if they don't exist
			if(RingContainer == null) {
				RingContainer = new GameObject("Ring Container");
			}
			
			for(int iterate = 0; iterate < (TotalRingsHandler.TotalRings-SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected); iterate++) {
				CollectableRings.Add(Instantiate(CollectableRing, CollectableRingPositions[iterate], Quaternion.identity));
				CollectableRings[iterate].transform.parent = RingContainer.transform;
				// Each ring's ID is its index in the shuffled list, which is the same order the
				// minimap marker pool gets.
				CollectableRings[iterate].GetComponent<CollectableHandler>().RingID = iterate;
			}
			
			// Now create a marker pool of ring indicators for free flight
			MinimapManager.Instance.CreateMarkerPool(MinimapManager.MarkerType.Collectable, (TotalRingsHandler.TotalRings-SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected), CollectableRingPositions, MinimapManager.MarkerSprites.GoldRing);
		} else {
			MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Collectable);
		}
		
		// Now wait for the level to be instantiated from resources
		ResourceRequest LoadLevel = Resources.LoadAsync(LevelResourcePrefix + ActiveLevelID.ToString());
		// The level prefab is loaded by name from prefix + ID, for example "lev_" + 7.
		yield return LoadLevel;
		
		IngameMapData = Instantiate(LoadLevel.asset) as GameObject;
		CurLevelDataHandler = IngameMapData.GetComponent<LevelDataHandler>();
		
		List<Transform> SpawnPositions = new List<Transform>();
		for(int SpawnAirportID = 0; SpawnAirportID < Instance.Levels[Instance.ActiveLevelID].SpawnAirports.Count; SpawnAirportID++) {
			Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].Obj.SetActive(false); // Shutoff all Spawn Airports
			Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayData>().RunwayPos.gameObject.SetActive(false); // Shutoff Positions
			switch(Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].RunwayMode) {
				case RunwayLightFlash.RunwayModes.Reverse:
					// Reverse runways spawn at the backward position. All other runway modes use
					// the forward position.
					SpawnPositions.Add(Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayData>().SpawnPosBkwd);
					break;
				default:
					SpawnPositions.Add(Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayData>().SpawnPosFwd);
					break;
			};
			Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayLightFlash>().SetColor(Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].RunwayLightColor);
			Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayLightFlash>().SetRunwayMode(Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SpawnAirportID].RunwayMode);
		}
		// The airport spawns come first in the combined list, then the prefab's own spawn points.
		// SelectedSpawnAirportID indexes this combined list.
		for(int StandardSpawnID = 0; StandardSpawnID < CurLevelDataHandler.SpawnPoints.Count; StandardSpawnID++) {
			SpawnPositions.Add(CurLevelDataHandler.SpawnPoints[StandardSpawnID]);
		}
		// The prefab's spawn list is replaced, so QuitLevel later hides the airport spawns as
		// well.
		CurLevelDataHandler.SpawnPoints = SpawnPositions;
		CurLevelDataHandler.SelectSpawnPoint();
		
		if(!IsLevelFreeFlight(ActiveLevelID)) {
			List<Transform> DestPositions = new List<Transform>();
			for(int DestAirportID = 0; DestAirportID < Instance.Levels[Instance.ActiveLevelID].DestinationAirport.Count; DestAirportID++) {
				// The spawn airport is skipped so it does not also become a destination. The other
				// destinations are hidden, and only their positions are kept.
				if(Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].Obj != CurLevelDataHandler.SpawnPoints[Instance.SelectedSpawnAirportID].parent.gameObject) {
					Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].Obj.SetActive(false); // Shutoff all Destination Airports
					Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].Obj.GetComponent<RunwayData>().RunwayPos.gameObject.SetActive(true); // Enable Positions
					DestPositions.Add(Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].Obj.GetComponent<RunwayData>().RunwayPos);
					Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].Obj.GetComponent<RunwayLightFlash>().SetColor(Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].RunwayLightColor);
					Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].Obj.GetComponent<RunwayLightFlash>().SetRunwayMode(Instance.Levels[Instance.ActiveLevelID].DestinationAirport[DestAirportID].RunwayMode);
				}
			}
			
			// Level 12 and 40 are hard-coded to choose airports, so do that here
			if(ActiveLevelID == 11 || ActiveLevelID == 39) {
				// Grab the parent of the prev spawn airport
				Transform PreviousRunwayParent = Instance.Levels[Instance.ActiveLevelID].SpawnAirports[SelectedSpawnAirportID].Obj.transform.parent;
				
				// How many destinations are there to choose from
				int TotalDestinations = Instance.Levels[Instance.ActiveLevelID].DestinationAirport.Count;
				
				// Temp value to store where we're going
				int SelectedRunway = -1;
				
				// Do some safety measures to ensure that we don't accidentally select the same spawn runway because
				// the programmer was too lazy to add more destination airports.
				if(Instance.Levels[Instance.ActiveLevelID].DestinationAirport.Count > 3) {
					// This keeps drawing until the destination is under a different parent and is
					// not the spawn airport itself. It only runs when there are more than 3
					// destinations, so it can finish. It can still loop forever if no entry
					// qualifies.
					while(SelectedRunway < 0 || Instance.Levels[Instance.ActiveLevelID].DestinationAirport[SelectedRunway].Obj.transform.parent == PreviousRunwayParent || Instance.Levels[Instance.ActiveLevelID].DestinationAirport[SelectedRunway].Obj == Instance.Levels[Instance.ActiveLevelID].SpawnAirports[Instance.SelectedSpawnAirportID].Obj) {
						SelectedRunway = Random.Range(0, TotalDestinations);
					}
				} else { // We lack destination airports, take precaution by settings this to be on the same runway as our first spawn airport.
					SelectedRunway = 0;
					Debug.Log("Not enough DestinationAirports set to safely select a random airport! Make sure you didn't forget to setup destinations for this mission!");
				}
				
				LastDestinationAirportID = SelectedRunway;
				
				// Enable the hand-selected runway
				Instance.Levels[Instance.ActiveLevelID].DestinationAirport[SelectedRunway].Obj.SetActive(true);
				
				// Set this up in the FlightManager so the drone plane can find its way (if needed)
				FlightManager.Instance.CurrentTargetDestination = Instance.Levels[Instance.ActiveLevelID].DestinationAirport[SelectedRunway].Obj.transform.position;
				
				// Also set a marker for the minimap system to track
				MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, Instance.Levels[ActiveLevelID].DestinationAirport[SelectedRunway].Obj.transform.position,
					new Vector3(1.75f, 1.75f, 1.75f), new Color(1f,1f,1f,0.9f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
			} else {
				LastDestinationAirportID = 0;
				
				// For standard single stage levels, this will always be index 0
				Instance.Levels[Instance.ActiveLevelID].DestinationAirport[0].Obj.SetActive(true);
				FlightManager.Instance.CurrentTargetDestination = Instance.Levels[Instance.ActiveLevelID].DestinationAirport[0].Obj.transform.position;
				
				MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, Instance.Levels[ActiveLevelID].DestinationAirport[0].Obj.transform.position,
					new Vector3(1.75f, 1.75f, 1.75f), new Color(1f,1f,1f,0.9f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
			}
			
			
			for(int StandardDestID = 0; StandardDestID < CurLevelDataHandler.GoalPositions.Count; StandardDestID++) {
				DestPositions.Add(CurLevelDataHandler.GoalPositions[StandardDestID]);
			}
			CurLevelDataHandler.GoalPositions = DestPositions;
		}
		#endregion
		FlightManager.Instance.LoadedLevelPrefab = IngameMapData.GetComponent<LevelDataHandler>();
		
		// The time limit is always copied over, but the timer only runs on timed levels.
		TimerManager.Instance.TimeRemaining = FlightManager.Instance.LoadedLevelPrefab.TotalLevelTime;
		if(FlightManager.Instance.LoadedLevelPrefab.IsLevelTimed) {
			TimerManager.Instance.SetTimerRunning(true);
		} else {
			TimerManager.Instance.SetTimerRunning(false);
		}

		// Water colliders are solid for sea planes, so they can land on water. For all other
		// planes they are triggers.
		Instance.SetWaterTriggerMode(!PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].IsSeaPlane);
		
		// An ad that would appear as the level starts is cancelled and kept for the next break.
		if(AdMob_Manager.Instance.IntWantedVisible) {
			GameManager.Instance.InterstitialWanted = true;
			AdMob_Manager.Instance.CancelInterstitial();
		}

		PrimaryProFlaresBatch.ForceRefresh(true);
		MinimapProFlaresBatch.ForceRefresh(true);
		
		yield return new WaitForEndOfFrame();
		#region FINAL CODE
		// Make sure loading screen is turned off after level has been fully loaded
		MenuScreenManager.Instance.CloseAllScreens(false);
		
		// Now we can spawn the ingame GUI objects for the player to use.
		MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Ingame, true);
		
		FlightManager.Instance.StartLevel();
		
		for(int iterate = 0; iterate < CurLevelDataHandler.Collectables.Count; iterate++) {
			MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Collectable, CurLevelDataHandler.Collectables[iterate].transform.position, new Vector3(1.5f, 1.5f, 1.5f),
				new Color(1f, 1f, 1f, 0.9f), false, false, false, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.Collectable, MinimapManager.MarkerSprites.Collectable);
		}
		
		for(int iterate = 0; iterate < CurLevelDataHandler.Waypoints.Count; iterate++) {
			MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Waypoint, CurLevelDataHandler.Waypoints[iterate].transform.position, new Vector3(1.5f, 1.5f, 1.5f),
				new Color(1f, 0.5f, 0.5f, 0.5f), false, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.Waypoint, MinimapManager.MarkerSprites.DefaultOffScreen);
		}
		
		// The plane at index 0 stands for the whole training state. Until it has finished
		// training, control selection opens and tutorials pause.
		if(!SaveDataManager.Instance.PlaneInfo[0].HasCompletedTraining) {
			MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.ControlSelection, false);
			TutorialManager.Instance.SetTutorialsPaused(true);
		}
		#endregion
	} // End of LoadMission()

	public void OutOfTime() {
		FlightManager.Instance.IsControllable = false;

		if(ActiveLevelID == 11 || ActiveLevelID == 39) {
			// On the multi-stage levels, running out of time counts as a win once stage 3 is
			// reached.
			if(ActiveLevelStage >= 3) {
				LevelComplete();
			} else {
				LevelFailed(FailureReason.TimeUp);
			}
		} else {
			LevelFailed(FailureReason.TimeUp);
		}
	}
	
	// Triggers if a level is completed
	public void LevelComplete() {
		// Cache level ID
		int LevelID = ActiveLevelID;
		
		// Change buttons to the ingame screen ones
		GameManager.Instance.SetTopBarState(true);
		
		// Generate the PilotReport
		float PilotReport = ScoreJudgement.Instance.GeneratePilotReport();
		
		// Var to decide amount of total stars
		int StarsUnlocked = 0;
		
		// Saved data now assumes that the level is complete
		SaveDataManager.Instance.PlayerAnalytics.TotalCompleted++;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		
		GameManager.Instance.InterstitialWanted = true;
		
		// Disable all sounds that we don't need to listen to anymore
		SoundManager.Instance.StopSound(SoundManager.SoundList.PullUpWarn);
		SoundManager.Instance.StopSound(SoundManager.SoundList.FireAlarm);
		SoundManager.Instance.StopSound(SoundManager.SoundList.ClockAlarm);
		SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm1);
		SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm2);
		SoundManager.Instance.StopSound(SoundManager.SoundList.TerrainWarn);

		if(FlightManager.Instance != null) {
			FlightManager.Instance.IsControllable = false;
		}
		// check if the level being completed is NOT the training mission
		if(LevelID > 0) {
			// Stars that will be unlocked after completion
			if(PilotReport >= 0.8f) { // 80% it's 2 stars
				StarsUnlocked = 2;
			} else if(PilotReport >= 0.6f) { // 60% it's 1 star
				StarsUnlocked = 1;
			}
						
			// Special check for 3rd star, granted when the bonus star was collected.
			if(FlightManager.Instance.BonusStarCollected) {
				// Star unlocked!
				StarsUnlocked += 1;
			}
			#region SETTING LEVEL END SCREEN VALUES
			// First and foremost make the GUI unusable and don't let player control level.
			Instance.SetLevelState(PlayerLevelStates.Win);
			// Open the pass screen
			MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Pass, true);

			// This popup shows only on the first completion of level 39. HasCompleted is set to
			// true only after this check.
			if(ActiveLevelID == 39 && !SaveDataManager.Instance.LevelInfo[39].HasCompleted) {
				GoogleAnalytics.Instance.LogEvent("Final Rate Stats", "Popup shown", "CLIENT_ID");
				QuestionPopupManager.Instance.SetValues("Well done!", "You've completed the final mission! Hold onto the game as there's [c][FF3333]more exciting levels coming soon![-][/c]\n\nTo help us get these levels to you sooner don't forget to \n[c][FF3333]rate the game 5 stars![-][/c]",
				                                           QuestionPopupManager.QuestionTypes.FinalRateGame, "Rate now!", "Return to menu");
			}

			// Kept for the analytics label below, which reports completions before this one
			bool HadCompletedBefore = SaveDataManager.Instance.LevelInfo[LevelID].HasCompleted;
			SaveDataManager.Instance.LevelInfo[LevelID].HasCompleted = true;
			if(IsLevelBossLevel(LevelID)) {
				GoogleAnalytics.Instance.LogEvent("Free flight before gold", 
				                                  "Level " + LevelID + " - " + (HasEnteredAnyFreeFlight() ? "Yes" : "No"),
				                                  (HasEnteredAnyFreeFlight() ? "First freeflight: " + SaveDataManager.Instance.PlayerAnalytics.FirstFreeFlight : string.Empty));
			}
			if(!IsLevelFreeFlight(LevelID)) { // Non-freeflight levels grant payouts based on earned stars. Freeflight given free flight reward on all stars
				// Player has completed this level before, StarDifference = 0
				// New level completion or unlocked new star! StarDifference = Star Difference
				int StarDifference = Mathf.Clamp(StarsUnlocked - SaveDataManager.Instance.LevelInfo[LevelID].StarsUnlocked, 0, 3);
				
				// Money rewarded to player
				int CashReward = Mathf.RoundToInt(Levels[LevelID].BaseReward + (StarDifference * Levels[LevelID].RewardPerStar));
				int DifficultyReward = 0;
				if(!DifficultyChangedDuringLevel) {
					switch(SaveDataManager.Instance.PlayerSettings.DifficultyLevel) {
						case GameManager.DifficultyLevels.Hard: // 1/10 of reward on hard
							// This uses integer division before rounding. A reward of 1234 gives
							// 123 on Hard and 61 on Normal. The bonus is not given if the
							// difficulty changed during the level.
							DifficultyReward = Mathf.RoundToInt(CashReward / 10);
							break;
						case GameManager.DifficultyLevels.Normal: // 1/20 of reward on normal
							DifficultyReward = Mathf.RoundToInt(CashReward / 20);
							break;
						case GameManager.DifficultyLevels.Easy: // No reward on easy
						default:
							break;
					}
				} else {
					MessagePopupHandler.Instance.SetValues("No difficulty bonus", "As you changed difficulty during the mission you will not recieve a bonus for this completion!", "Tap to continue!", false);
				}
				CashReward += DifficultyReward;
				
				if(LevelID == 11 || LevelID == 39) {
					// The stage bonus is 1500 per stage on level 11 and 3000 per stage on level
					// 39. For example, 3 stages on level 39 adds 9000.
					int LevelStageReward = ((ActiveLevelStage)*((LevelID == 11) ? 1500 : 3000));
					CashReward += LevelStageReward;
				}
				
				// Analytics call
				GoogleAnalytics.Instance.LogEvent("Level Completed", "(" + ((GameManager.Instance.ActiveControlMode == GameManager.ControlModes.Accelerometer) ? "tilt" : "joystick") + ") Level " + LevelID,
					                                  "(Total Attempts: " + SaveDataManager.Instance.LevelInfo[LevelID].TotalAttempts + ") (Already Completed: " + HadCompletedBefore + ")",
					                                  CashReward);
				
				// Actual coins handover
				CoinsManager.Instance.GiveCoins(CashReward);
				
				// Update stars unlocked
				if(StarsUnlocked > SaveDataManager.Instance.LevelInfo[LevelID].StarsUnlocked) {
					SaveDataManager.Instance.LevelInfo[LevelID].StarsUnlocked = StarsUnlocked;
				}
				
				// Update the level statistic sheets
				SaveDataManager.Instance.LevelInfo[LevelID].TotalMoneyEarned += CashReward;
				
				// Animate the reveal values for money and stars.
				DisplayMoneyEarned.Instance.SetMoneyEarned(CashReward, DifficultyReward);
				DisplayStarsUnlockedLabel.Instance.SetDisplayStarsUnlocked(StarDifference, PilotReport);
				Display5StarsHint.Instance.UpdateMessage(FlightManager.Instance.BonusStarCollected, SaveDataManager.Instance.LevelInfo[LevelID].StarsUnlocked);		
			}
			
			// Save data
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Level);
			
			// Calculate loaded stars because it saves CPU-usage
			GameManager.Instance.CalculateLoadedStars();
			StarAnimationHandler.Instance.UpdateStarAnimation();
			
			// Inform pointers
			UpdateLevelList();
			
			// QuitLevel resets the state to Menu after the Pass screen opens. It also adds play
			// time and saves the level data again.
			QuitLevel();
			#endregion
		} else {
			GoogleAnalytics.Instance.LogEvent("Training Completed", "Plane " + PlaneManager.Instance.CurrentPlane);
			// check if you're in the training mission
			// Note: this mission has been configured to -99% fail threshold so we don't have to worry about that
			MessagePopupHandler.Instance.SetValues("Training complete!", "You've successfully completed training!\nGood luck with your new plane, pilot!", "Tap to continue!", false);
			
			// Save completed training
			SaveDataManager.Instance.PlaneInfo[PlaneManager.Instance.CurrentPlane].HasCompletedTraining = true;
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Plane);
			
			// Quit level
			QuitLevel();
			
			// Inform player that they're about to fly a new plane
			if(Instance.LastBriefLevel > 0) { // We've clicked on a non-training level from the start, return back there.
				Instance.SetLevelState(PlayerLevelStates.PlaneSelection);
				Instance.SetActiveLevelID(Instance.LastBriefLevel);
				MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.PlaneSelect, true);
			} else { // Level was never stored player went to level select menu through a button, return there.
				Instance.SetLevelState(PlayerLevelStates.Menu);
				MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.LevelSelect, true);
			}
		}
	} // End of LevelComplete()

	public bool HasEnteredAnyFreeFlight() {
		for(int iterate = 0; iterate < Levels.Count; iterate++) {
			if(IsLevelFreeFlight(iterate) && SaveDataManager.Instance.LevelInfo[iterate].TotalAttempts > 0) {
				return true;
			}
		}

		return false;
	}
	
	// Triggers if a level has failed for some reason
	public void LevelFailed(FailureReason FailReason = FailureReason.Unknown, bool ShowScreen = true) {
		// Don't show endscreen if already completed the level
		if(Instance.ActiveLevelState != PlayerLevelStates.Ingame) {
			return;
		}
		int LevelID = ActiveLevelID;
		
		// Send out an analytics event
		if(LevelID > 0) {
			GoogleAnalytics.Instance.LogEvent("Level Failed", "(" + ((GameManager.Instance.ActiveControlMode == GameManager.ControlModes.Accelerometer) ? "tilt" : "joystick") + ") (" + (FlightManager.Instance.HasMadeValidLandingTouchDown ? "touchdown true" : "touchdown false") + ") Level " + Instance.ActiveLevelID,
			                                  FailReason.ToString());
		} else {
			GoogleAnalytics.Instance.LogEvent("Training Failed", "Plane " + PlaneManager.Instance.CurrentPlane);
		}

		// Change buttons to editor GUI objects
		if(ShowScreen) {
			GameManager.Instance.SetTopBarState(true);
		}
		
		// Disable all sounds that we don't need to listen to anymore
		SoundManager.Instance.StopSound(SoundManager.SoundList.PullUpWarn);
		SoundManager.Instance.StopSound(SoundManager.SoundList.FireAlarm);
		SoundManager.Instance.StopSound(SoundManager.SoundList.ClockAlarm);
		SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm1);
		SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm2);
		SoundManager.Instance.StopSound(SoundManager.SoundList.TerrainWarn);
		
		if(FlightManager.Instance != null) {
			FlightManager.Instance.IsControllable = false;
		}
		TotalFailsThisSession++;
		SaveDataManager.Instance.PlayerAnalytics.TotalFails++;

		SaveDataManager.Instance.LevelInfo[Instance.ActiveLevelID].TotalFails++;
		// The skip offer appears on boss levels once they reach 5 total fails. It shows again on
		// every fail after that.
		if(IsLevelBossLevel(LevelID) && SaveDataManager.Instance.LevelInfo[Instance.ActiveLevelID].TotalFails >= 5) {
			QuestionPopupManager.Instance.SetValues("Skip this level?", "Having trouble completing this flight? Would you like to skip it?\n\n[c][FF3333](You won't earn stars or money for skipping levels, but you can retry them at any time!)[-][/c]",
			                                           QuestionPopupManager.QuestionTypes.AskSkipLevel, "Skip Level", "Keep Playing");
			GoogleAnalytics.Instance.LogEvent("Skip Level Stats", "Message Displayed", "Level " + LevelID + " (" + SaveDataManager.Instance.PlayerAnalytics.TotalFails + " fails)");
		}
		// This counter is shared with RetryLevel(true). A fail followed by a counted retry adds 2.
		if(TotalFailsThisSession > 0 && (TotalFailsThisSession % 3) == 0) { // Failed 3 times, new interstitial wanted.
			GameManager.Instance.InterstitialWanted = true;
		}
		// Enable the level fail interface
		if(ShowScreen) {
			Instance.SetLevelState(PlayerLevelStates.Fail);
		}
		if(ShowScreen) {
			// The training fail screen is chosen by the training state of the plane in use.
			if(LevelID <= 0 && !SaveDataManager.Instance.PlaneInfo[PlaneManager.Instance.CurrentPlane].HasCompletedTraining) {
				MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.TrainingFail, true);
			} else {
				MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Fail, true);
			}
		}
		
		// Save data
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Level);
		
		if(ShowScreen) {
			// Update GUI Objects such as the failure reasons.
			DisplayShortFailureReason.Instance.SetShortFailReason(FailReason);
			DisplayFailTips.Instance.SetFailTipsReason(FailReason);
		}
		UpdateLevelList();

	} // End of LevelFailed()
	
	public void SkipLevel(int LevelID) {
		// Skipping marks the level as completed, which unlocks the next level and, for boss
		// levels, the next page. It gives no stars or coins.
		SaveDataManager.Instance.LevelInfo[LevelID].HasCompleted = true;

		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Level);
		if(GameManager.Instance.InterstitialWanted) {
			if(SaveDataManager.Instance.PlayerAnalytics.TotalMoneyPurchased <= 0) {
				AdMob_Manager.Instance.LoadInterstitial(true);
			}
			GameManager.Instance.InterstitialWanted = false;
		}
		Instance.QuitLevel();
		Instance.SetLevelState(PlayerLevelStates.Menu);
		MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.LevelSelect, true);
	}
	
}
