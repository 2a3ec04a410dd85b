/*
 * Runs the plane-selection screen and plane ownership. PlaneConfig and PlaneInternalData hold
 * per-plane tuning and catalogue values set in the inspector. PlaneManager builds one icon per
 * plane in Init and refreshes them when selection opens. It shows the chosen plane's model and
 * stats with any live discount applied, and it decides which planes a level allows through a fixed
 * table. Purchases deduct the discounted price through CoinsManager, mark the plane owned in
 * SaveDataManager.PlaneInfo, and save plane and analytics data. Awake must run before Init so
 * TotalPlanes is set, and Init must run before selection, because icons are indexed by plane ID.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Range attributes only bound the inspector sliders; values assigned from code are not clamped.
/// </summary>
[Serializable]
public class PlaneConfig{
	public float UpliftFactor = 1;
	[Header("Simple settings")]
	public float AccelerationSpeed=0.05f;
	public float MaxSpeed=30000;
	public float ForwardForce = 700;

	/// <summary>
	/// Separate decay sets exist for ground versus flight and for with versus without control
	/// input, each limited to 0..1 in the inspector.
	/// </summary>
	[Range(0,1)]
	[Header("Velocity decay rates")]
	public float GroundAngVeloNoControlDecay= 0.84f;
	[Range(0,1)]
	public float GroundVeloNoControlDecay= 0.96f;
	[Range(0,1)]
	public float FlightAngVeloNoControlDecay=0.90f;
	[Range(0,1)]
	public float FlightVeloNoControlDecay = 0.96f;
	
	[Space]
	[Range(0,1)]
	public float GroundAngVeloControlDecay = 0.8f;
	[Range(0,1)]
	public float GroundVeloControlDecay = 0.94f;
	[Range(0,1)]
	public float FlightAngVeloControlDecay = 0.8f;
	[Range(0,1)]
	public float FlightVeloControlDecay=0.95f;	

	[Range(0,2)]
	[Header("Yaw, roll and pitch speeds for different control methods")]
	public float AccelerometerYawSpeed= 0.3f;
	[Range(0,2)]
	public float AccelerometerRollSpeed = 0.15f;
	[Range(0,2)]
	public float AccelerometerPitchSpeed = 0.15f;

	[Space]
	[Range(0,2)]
	public float ButtonYawSpeed = 0.3f;
	[Range(0,2)]
	public float ButtonRollSpeed = 0.03f;
	[Range(0,2)]
	public float ButtonPitchSpeed = 0.2f;

	[Header("Pitch, altitude and roll limits")]
	public float MaxPitchAngle = 35;
	public float MaxRoll = 25;

	[Space]
	public float RollResetSpeedMultiplier = 1;
	public float YawResetSpeedMultiplier = 1;

	/// <summary>
	/// Throttle bands Max, MidHigh, MidLow and Min each have speed-up and slow-down rates for air
	/// and ground; reverse has ground rates only.
	/// </summary>
	[Header("Acceleration rates from X speed to Y speed based on throttle position")]
	public float AccelSpeedUpMaxGrounded = 1;
	public float AccelSpeedUpMax = 1;
	public float AccelSlowDownMaxGrounded = 3;
	public float AccelSlowDownMax = 0.5f;

	[Space]
	public float AccelSpeedUpMidHighGrounded = 0.8f;
	public float AccelSpeedUpMidHigh = 1;
	public float AccelSlowDownMidHighGrounded = 4;
	public float AccelSlowDownMidHigh = 1;

	[Space]
	public float AccelSpeedUpMidLowGrounded = 0.8f;
	public float AccelSpeedUpMidLow = 1;
	public float AccelSlowDownMidLowGrounded = 5;
	public float AccelSlowDownMidLow = 2;

	[Space]
	public float AccelSpeedUpMinGrounded = 0.8f;
	public float AccelSpeedUpMin = 1;
	public float AccelSlowDownMinGrounded = 6.5f;
	public float AccelSlowDownMin = 2.5f;

	[Space]
	public float AccelSpeedUpReverseGrounded = 4;
	public float AccelSlowDownReverseGrounded = 50;
}

/// <summary>
/// A plane's index in PlaneManager.Planes is its plane ID everywhere, including as the index into
/// SaveDataManager.PlaneInfo and the generated icon list.
/// </summary>
[Serializable]
public class PlaneInternalData{
	public string PlaneName, PlaneShortName, IconSpriteName;
	public float Speed, Handling, Weight, Fuel, ZoomDistance;
	public int Seats, Price;
	public int MinRequiredLevel;
	public int TotalEngines;
	public bool IsSeaPlane;
	public bool IsUnlockedViaRewardOnly, HasLandingGear;
	[Multiline]
	public string UnlockViaRewardLockMessage, ShortRewardLockMessage;

	public PlaneConfig PlaneSettings;

	public GameObject PlaneSelectModel;

	/// <summary>
	/// Auto-properties are not serialized by Unity; they are filled by SetOriginalPlanePositions
	/// during Init and read back by ResetPlanePositions.
	/// </summary>
	public Vector3 OriginalPos{ get; set; }
	public Quaternion OriginalRot{ get; set; }

	public PlaneManager.CockpitReferences CockpitRef;
}

public class PlaneManager : MonoBehaviour {
	public enum CockpitReferences{
		Beluga = 0,
		Airbus,
		Cessna,
		Default,
		SeaPlane
	}



	public static PlaneManager Instance;

	public List<PlaneInternalData> Planes = new List<PlaneInternalData>();

	public GameObject PlaneSelectIconContainer, PlaneSelectIconTemplate;
	/// <summary>
	/// Index i holds plane i's icon because GeneratePlaneList adds them in ID order; other methods
	/// index it directly by plane ID.
	/// </summary>
	private List<GameObject> GeneratedPlaneIcons = new List<GameObject>();
	public RightPlaneInfoHandler PlaneSelectRightInfo;

	public AutoScrollUntilTouched AutoScroller;
	public UICenterOnChild PlaneSelectCenterOnChild;

	public UITable PlaneSelectUITable;

	public Camera PlaneReflectionCamera;

	/// <summary>
	/// Copied from Planes.Count in Awake; the loops use it, so planes added to the list afterwards
	/// are not visited.
	/// </summary>
	public int TotalPlanes{get;set;}
	public int CurrentPlane{get;set;}
	/// <summary>
	/// -1 means nothing is selected; it starts at 0 as the int default, so the first
	/// MarkSelectedPlane call clears icon 0's highlight.
	/// </summary>
	public int SelectedPlaneID{get;private set;}

	public bool DebugAllPlanesFree;


	void Awake(){
		Instance = this;

		TotalPlanes = Planes.Count;
	}

	/// <summary>
	/// Original transforms are captured before any model moves, then icons are built, then plane 0
	/// is granted if it is not owned, charging its price unless DebugAllPlanesFree and making it
	/// the last used plane.
	/// </summary>
	public void Init(){
		SetOriginalPlanePositions();


		GeneratePlaneList();

		if(!DoesOwnPlane(0)){
			SilentPurchaseMarkUsedPlane(0);
		}
	}

	/// <summary>
	/// The last used plane is reselected with ManualSelection false, so the list scrolls to it; the
	/// fallback uses the default true and does not centre. With no allowed plane, -1 is passed and
	/// nothing shows.
	/// </summary>
	public void OnEnterPlaneSelection(){
		UpdatePlaneList();

		if(IsPlaneUsable(LevelManager.Instance.ActiveLevelID, SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID)){
			SelectPlane(SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID,false);
		}
		else{
			SelectPlane(GetFirstUsablePlane(LevelManager.Instance.ActiveLevelID));

			if(!CanAffordAnyUsablePlanes(LevelManager.Instance.ActiveLevelID)){
				MessagePopupHandler.Instance.SetValues("Not enough cash!","Can't afford a plane for this mission yet!\nPlay previous missions to get more cash and earn unobtained stars!\n\n"+
				                                       "[c][FF5500]Or tap your cash total to get more now![-][/c]","Tap to continue!");
			}
		}

		if(DebugAllPlanesFree){
			MessagePopupHandler.Instance.SetValues("Debug mode!","All planes are free in this build for testing!","Tap to continue!");
		}
	}

	private void SetOriginalPlanePositions(){
		foreach (PlaneInternalData Plane in Planes) {
			Plane.OriginalPos = Plane.PlaneSelectModel.transform.position;
			Plane.OriginalRot = Plane.PlaneSelectModel.transform.rotation;
		}
	}

	public void ResetPlanePositions(){
		foreach (PlaneInternalData Plane in Planes) {
			Plane.PlaneSelectModel.transform.position = Plane.OriginalPos;
			Plane.PlaneSelectModel.transform.rotation = Plane.OriginalRot;
		}
	}

	/// <summary>
	/// Clears the old icon's highlight, sets the new one, then stores the ID; a value of -1 on
	/// either side skips that icon.
	/// </summary>
	public void MarkSelectedPlane(int PlaneID){
		if(SelectedPlaneID >= 0) GeneratedPlaneIcons[SelectedPlaneID].GetComponent<PlaneSelectIconDataHandler>().SetSelectedState(false);

		if(PlaneID >= 0) GeneratedPlaneIcons[PlaneID].GetComponent<PlaneSelectIconDataHandler>().SetSelectedState(true);

		SelectedPlaneID = PlaneID;
	}

	/// <summary>
	/// Hides every model first, so at most one is visible; a negative or disallowed ID leaves none
	/// shown and clears the selection.
	/// </summary>
	public void SelectPlane(int PlaneID, bool ManualSelection = true){
		HideAllPlaneSelectPlanes();

		if(PlaneID < 0 || !IsPlaneUsable(LevelManager.Instance.ActiveLevelID, PlaneID)){
			MarkSelectedPlane(-1);
			return;
		}

		PlaneInternalData SelectedPlane = Instance.Planes[PlaneID];

		SelectedPlane.PlaneSelectModel.SetActive(true);

		// The stats panel and list scrolling update only in the plane-selection state; the model,
		// reflection and highlight update in any state.
		if(LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.PlaneSelection){
			string InPlaneName = SelectedPlane.PlaneName;
			float InPlaneSpeed = SelectedPlane.Speed, InPlaneHandling = SelectedPlane.Handling;
			float InPlaneWeight = SelectedPlane.Weight, InPlaneFuel = SelectedPlane.Fuel;
			int InPlaneSeats = SelectedPlane.Seats;
			bool InHasPlane = DoesOwnPlane(PlaneID), InHasRequiredPlaneLevel = IsRequiredPlaneLevel(PlaneID);
			bool InRewardedOnly = IsPlaneRewardedOnly(PlaneID);
			bool InHasCompletedTraining = HasCompletedTraining(PlaneID);
			string ShortRewardLockMsg = Planes[PlaneID].ShortRewardLockMessage;
			string RewardedLockMsg = Planes[PlaneID].UnlockViaRewardLockMessage;

			int InPlanePrice = SelectedPlane.Price;
			
			// Seconds since GameManager.EpochStart, compared by subtraction with the stored
			// discount end timestamp.
			long UnixAccurateNow2 = (long)(System.DateTime.UtcNow - GameManager.Instance.EpochStart).TotalSeconds;
			
			// Price example: 1000 at 25% off shows 1000 - 250 = 750. A discount with its end time
			// already passed shows the full price; a session-only one lasts the session.
			if(SaveDataManager.Instance.PlaneInfo[PlaneID].DiscountPercentage > 0){
				if(SaveDataManager.Instance.PlaneInfo[PlaneID].DiscountEndTimestamp - UnixAccurateNow2 > 0 || SaveDataManager.Instance.PlaneInfo[PlaneID].DiscountThisSessionOnly){
					// Mathf.RoundToInt rounds halves to even: price 10 at 25% takes 2.5 → 2 off
					// and shows 8, while 30 at 25% takes 7.5 → 8 off and shows 22.
					InPlanePrice = Planes[PlaneID].Price - Mathf.RoundToInt(SelectedPlane.Price * (SaveDataManager.Instance.PlaneInfo[PlaneID].DiscountPercentage / 100f));
				}
			}
			
			PlaneSelectRightInfo.SetValues(InPlaneName,InPlaneSpeed,InPlaneHandling,InPlaneWeight,InPlaneFuel,InPlaneSeats,InHasPlane,InHasCompletedTraining,
                                           InHasRequiredPlaneLevel,InRewardedOnly,ShortRewardLockMsg,RewardedLockMsg,InPlanePrice);		
			// Both branches call AutoScroller.Touched; an automatic selection also enables
			// centring and centres on the icon now, with FinishedInitialCentering turning centring
			// off and activating the auto-scroller once it ends.
			if(ManualSelection){
				AutoScroller.Touched();
			}
			else{
				AutoScroller.Touched();
				PlaneSelectCenterOnChild.enabled = true;
				PlaneSelectCenterOnChild.Recenter();
				
				PlaneSelectCenterOnChild.CenterOn(GeneratedPlaneIcons[PlaneID].transform);
				// The handler is added once, however many automatic selections there are.
				PlaneSelectCenterOnChild.onFinished -= FinishedInitialCentering;
				PlaneSelectCenterOnChild.onFinished += FinishedInitialCentering;
				
				// Repeats the centring after the current frame has ended.
				StartCoroutine(CenterOnNextFrame(GeneratedPlaneIcons[PlaneID].transform));
			}
		}

		// The reflection camera stays active only until the end of the current frame, then is
		// turned off; at low quality it is not activated.
		if(SaveDataManager.Instance.PlayerSettings.QualityLevel != GameManager.QualityLevels.Low) StartCoroutine(RenderGroundReflection());

		MarkSelectedPlane(PlaneID);
	}

	private IEnumerator RenderGroundReflection(){
		PlaneReflectionCamera.gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();
		PlaneReflectionCamera.gameObject.SetActive(false);
	}

	IEnumerator CenterOnNextFrame(Transform ObjTransform){
		yield return new WaitForEndOfFrame();
		
		PlaneSelectCenterOnChild.CenterOn(ObjTransform);
	}

	public void FinishedInitialCentering(){
		PlaneSelectCenterOnChild.enabled = false;
		AutoScroller.Activate();
	}

	/// <summary>
	/// Icons are added in ID order, then the table repositions once after all of them exist.
	/// </summary>
	void GeneratePlaneList(){
		long UnixAccurateNow2 = (long)(System.DateTime.UtcNow - GameManager.Instance.EpochStart).TotalSeconds;
		
		for (int i = 0; i < TotalPlanes; i++) {
			GameObject PlaneIcon = NGUITools.AddChild(PlaneSelectIconContainer, PlaneSelectIconTemplate);
			GeneratedPlaneIcons.Add(PlaneIcon);
			CalculatePlaneIconInfo(UnixAccurateNow2,i,PlaneIcon);
		}		
		PlaneSelectUITable.Reposition();
	}
	
	/// <summary>
	/// Reuses the icons from GeneratePlaneList by index, so Init must have run first.
	/// </summary>
	public void UpdatePlaneList(){
		long UnixAccurateNow2 = (long)(System.DateTime.UtcNow - GameManager.Instance.EpochStart).TotalSeconds;
		
		for (int i = 0; i < TotalPlanes; i++) {
			CalculatePlaneIconInfo(UnixAccurateNow2,i,GeneratedPlaneIcons[i]);
		}
		
		PlaneSelectUITable.Reposition();
	}

	/// <summary>
	/// Returns the lowest plane ID the level allows, or -1 when none; ownership and price are not
	/// checked.
	/// </summary>
	public int GetFirstUsablePlane(int LevelID){
		for (int i = 0; i < Instance.Planes.Count; i++) {			
			if(IsPlaneUsable(LevelID, i)){
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// True if any allowed plane is owned or affordable at its discounted price; DebugAllPlanesFree
	/// returns true at once.
	/// </summary>
	public bool CanAffordAnyUsablePlanes(int LevelID){
		if(DebugAllPlanesFree) return true;

		for (int i = 0; i < Instance.Planes.Count; i++) {			
			if(IsPlaneUsable(LevelID, i)){
				if(CanAffordPlanePrice(i) || DoesOwnPlane(i)){
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Fixed table by level ID: each listed level allows only the plane IDs named, and levels 39,
	/// 40 and any unlisted ID allow every plane. Example: level 4 allows planes 0 and 9, so
	/// GetFirstUsablePlane(4) returns 0.
	/// </summary>
	public bool IsPlaneUsable(int LevelID, int PlaneID){
		bool Success = false;

		switch (LevelID) {
		case 3: if(PlaneID == 9) Success = true;
			break;
		case 4: if(PlaneID == 0 || PlaneID == 9) Success = true;
			break;
		case 7: if(PlaneID == 7) Success = true;
			break;
		case 8: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9) Success = true;
			break;
		case 11: if(PlaneID == 1) Success = true;
			break;
		case 12: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9 || PlaneID == 1) Success = true;
			break;
		case 15: if(PlaneID == 2) Success = true;
			break;
		case 16: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9 || PlaneID == 1 || PlaneID == 2) Success = true;
			break;
		case 19: if(PlaneID == 3) Success = true;
			break;
		case 20: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9 || PlaneID == 1 || PlaneID == 2 || PlaneID == 11) Success = true;
			break;
		case 23: if(PlaneID == 0 || PlaneID == 11) Success = true;
			break;
		case 24: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9 || PlaneID == 1 || PlaneID == 2 || PlaneID == 11 || PlaneID == 3) Success = true;
			break;
		case 27: if(PlaneID == 10) Success = true;
			break;
		case 28: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9 || PlaneID == 1 || PlaneID == 2 || PlaneID == 11 || PlaneID == 3 || PlaneID == 4) Success = true;
			break;
		case 31: if(PlaneID == 3) Success = true;
			break;
		case 32: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9 || PlaneID == 1 || PlaneID == 2 || PlaneID == 11 || PlaneID == 3 || PlaneID == 4) Success = true;
			break;
		case 35: if(PlaneID == 8 || PlaneID == 6) Success = true;
			break;
		case 36: if(PlaneID == 0 || PlaneID ==  7 || PlaneID == 9 || PlaneID == 1 || PlaneID == 2 || PlaneID == 11 || PlaneID == 3 || PlaneID == 4 || PlaneID == 8 || PlaneID == 6) Success = true;
			break;
		case 39: Success = true;
			break;
		case 40: Success = true;
			break;
		default: Success = true;
			break;
		}

		return Success;
	}

	/// <summary>
	/// Discounts are refreshed through GameManager on every call, once per icon in a full refresh;
	/// an icon gets the tint and percentage only while its stored percentage is above zero, and its
	/// short name is shown lower-cased.
	/// </summary>
	public void CalculatePlaneIconInfo(long Timestamp, int PlaneID, GameObject PlaneSelectIcon){
		Color InDiscountedColor = Color.white;
		
		string InPlaneIconSpriteName = Planes[PlaneID].IconSpriteName;
		string InPlaneShortName = Planes[PlaneID].PlaneShortName.ToLower();
		
		bool InIsDiscounted = false;
		int InDiscountPercentage = 0;
		
		bool IsUsable = IsPlaneUsable(LevelManager.Instance.ActiveLevelID,PlaneID);

		GameManager.Instance.UpdateDiscountPercentages();

		if(SaveDataManager.Instance.PlaneInfo[PlaneID].DiscountPercentage > 0){
			InDiscountedColor = new Color(1,0.784f,0.211f);
			
			InIsDiscounted = true;
			InDiscountPercentage = SaveDataManager.Instance.PlaneInfo[PlaneID].DiscountPercentage;
		}
		else{
			InDiscountedColor = Color.white;
		}
		
		PlaneSelectIcon.GetComponent<PlaneSelectIconDataHandler>().SetValues(PlaneID,InDiscountedColor,InPlaneIconSpriteName,InPlaneShortName,InIsDiscounted,Planes[PlaneID].PlaneSelectModel,IsUsable,InDiscountPercentage);

	}

	public void HideAllPlaneSelectPlanes(){
		for (var i = 0; i < TotalPlanes; i++) {
			Planes[i].PlaneSelectModel.SetActive(false);
		}
	}

	public PlaneInternalData GetPlaneData(int ID){
		return Instance.Planes[ID];
	}

	public bool HasCompletedTraining(int ID){
		return SaveDataManager.Instance.PlaneInfo[ID].HasCompletedTraining;
	}

	/// <summary>
	/// With 3 screens unlocked, a plane needing 3 passes and one needing 4 fails.
	/// </summary>
	public bool IsRequiredPlaneLevel(int ID){
		return LevelManager.Instance.TotalScreensUnlocked() >= Instance.Planes [ID].MinRequiredLevel;
	}

	public bool IsPlaneRewardedOnly(int ID){
		return Instance.Planes[ID].IsUnlockedViaRewardOnly;
	}

	/// <summary>
	/// Uses the stored percentage as refreshed by UpdateDiscountPercentages, with the same rounding
	/// as SelectPlane; the comparison is coins greater than or equal to the discounted price.
	/// </summary>
	public bool CanAffordPlanePrice(int ID){
		if(DebugAllPlanesFree) return true;

		GameManager.Instance.UpdateDiscountPercentages();

		return (SaveDataManager.Instance.CoinInfo >= Planes [ID].Price - Mathf.RoundToInt(Planes [ID].Price * (SaveDataManager.Instance.PlaneInfo[ID].DiscountPercentage / 100f)));
	}

	/// <summary>
	/// All three checks run before the debug bypass; the popup shows the first failing reason in
	/// the order level, reward-only, cost. A purchase needs the level reached, the price affordable
	/// and the plane not reward-only.
	/// </summary>
	public bool CanPurchasePlane(int ID, bool ShowMessage = false){
		bool InMinLevel = IsRequiredPlaneLevel(ID);
		bool InCanAfford = CanAffordPlanePrice(ID);
		bool InIsRewardedOnly = IsPlaneRewardedOnly(ID);

		if(DebugAllPlanesFree) return true;

		if(ShowMessage){
			if(!InMinLevel){
				MessagePopupHandler.Instance.SetValues("Plane locked!","Sorry but you must unlock the " + LevelManager.Instance.PageNames[Planes[ID].MinRequiredLevel]+" to purchase this plane!","Tap to continue!");
			}
			else if(InIsRewardedOnly){
				MessagePopupHandler.Instance.SetValues("Plane locked!",Planes[ID].UnlockViaRewardLockMessage,"Tap to continue!");
			}
			else if(!InCanAfford){
				MessagePopupHandler.Instance.SetValues("Not enough coins!","Sorry but you don't have enough coins to unlock this plane yet!\nWould you like to get more coins now?","Tap to continue!");
			}
		}

		return (InMinLevel && InCanAfford && !InIsRewardedOnly);
	}
	
	public bool DoesOwnPlane(int ID){
		return SaveDataManager.Instance.PlaneInfo[ID].IsOwned;
	}

	/// <summary>
	/// No eligibility check is made here: unless DebugAllPlanesFree it deducts the discounted
	/// price, then marks the plane owned, tags it, counts it, shows the unlock popup, saves plane
	/// then analytics data, and returns true.
	/// </summary>
	public bool PurchasePlane(int ID){
		GameManager.Instance.UpdateDiscountPercentages();

		if(!DebugAllPlanesFree) CoinsManager.Instance.RemoveCoins(Planes [ID].Price - Mathf.RoundToInt(Planes[ID].Price * (SaveDataManager.Instance.PlaneInfo[ID].DiscountPercentage / 100f)));
		
		SaveDataManager.Instance.PlaneInfo [ID].IsOwned = true;
		
		OneSignal.SendTag("PlanesOwned",ID.ToString());
		
		SaveDataManager.Instance.PlayerAnalytics.TotalPlanesUnlocked++;

		//		POPUP
		PlaneUnlockedPopupManager.Instance.SetValues(ID);

		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Plane);
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		
		return true;
	}

	/// <summary>
	/// Same as PurchasePlane but with no popup, and it also records the plane as last used, so
	/// OnEnterPlaneSelection reselects it.
	/// </summary>
	public bool SilentPurchaseMarkUsedPlane(int ID){
		GameManager.Instance.UpdateDiscountPercentages();

		if(!DebugAllPlanesFree) CoinsManager.Instance.RemoveCoins(Planes [ID].Price - Mathf.RoundToInt(Planes[ID].Price * (SaveDataManager.Instance.PlaneInfo[ID].DiscountPercentage / 100f)));
		
		SaveDataManager.Instance.PlaneInfo [ID].IsOwned = true;
		
		OneSignal.SendTag("PlanesOwned",ID.ToString());
		SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID = ID;
		SaveDataManager.Instance.PlayerAnalytics.TotalPlanesUnlocked++;

		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Plane);
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);

		return true;
	}
}
