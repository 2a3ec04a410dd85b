using UnityEngine;

/// <summary>
/// A GUI button that performs one action when pressed, and again when released where
/// SendAgainOnRelease is set. Ingame buttons show the state that they toggle on StateSprite.
/// </summary>
public class MenuButtonHandler : MonoBehaviour {
	public enum ButtonActions {
		ToggleEngine,
		ToggleLandingGear,
		ToggleDrivingGear,
		ToggleDoubleSpeed,
		SwitchCamera,
		Special,
		TogglePause,
		RetryLevel,
		QuitToMenu,
		NextPage,
		PrevPage,
		OpenScreen,
		Fly,
		BuyPlane,
		ShowFeedback,
		CloseFeedback,
		SkipTutorial,
		SetButtonControls,
		SetTiltControls,
		ToLevelSelect
	} // End of enum ButtonActions

	// What this button does
	public ButtonActions Action;

	// Screen opened by the OpenScreen action
	public MenuScreenManager.ScreenNames TargetScreen;

	// Perform the action again when the finger lets go, with the pressed state false
	public bool SendAgainOnRelease;

	// Sprite showing the state the button toggles
	public UISprite StateSprite;

	// Plane IDs with a special action
	private const int JeepDropPlaneID = 9;
	private const int WaterSprayPlaneID = 7;

	// Colour of a button that can't change anything now
	private static readonly Color InactiveColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	// Sent by the GUI when the button is pressed and let go
	void OnPress(bool Pressed) {
		if(Pressed || SendAgainOnRelease) {
			PerformAction(Pressed);
		}
	} // End of OnPress()

	void PerformAction(bool Pressed) {
		switch(Action) {
		case ButtonActions.ToggleEngine:
			FlightManager.Instance.ToggleEngine();
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
			break;
		case ButtonActions.ToggleLandingGear:
			FlightManager.Instance.SetLandingGearState(!FlightManager.Instance.IsLandingGearDown);
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
			break;
		case ButtonActions.ToggleDrivingGear:
			FlightManager.Instance.SetDrivingGearState(!FlightManager.Instance.IsDrivingGearForward);
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
			break;
		case ButtonActions.ToggleDoubleSpeed:
			FlightManager.Instance.ToggleDoubleSpeed();
			// The tutorial asked for this tap, record that it was done
			if(TutorialManager.Instance.AnalyticsSpecialTimeProgressionRecord) {
				GoogleAnalytics.Instance.LogEvent("Tutorial Interaction", "Time progression toggled", "Level " + LevelManager.Instance.ActiveLevelID);
				TutorialManager.Instance.AnalyticsSpecialTimeProgressionRecord = false;
			}
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
			break;
		case ButtonActions.SwitchCamera:
			// The camera rig's next dock point; CurActiveCam counts from 1, so it is that point's ID
			DockToCameraPoint CameraDock = CameraFollow.Instance.CameraDock;
			if(CameraDock.CameraDockPoints.Count > 0) {
				CameraDock.SwitchToDockPoint(CameraDock.CurActiveCam % CameraDock.CameraDockPoints.Count);
			}
			if(TutorialManager.Instance.AnalyticsSpecialCameraRecord) {
				GoogleAnalytics.Instance.LogEvent("Tutorial Interaction", "Camera switched", "Level " + LevelManager.Instance.ActiveLevelID);
				TutorialManager.Instance.AnalyticsSpecialCameraRecord = false;
			}
			break;
		case ButtonActions.Special:
			if(PlaneManager.Instance.CurrentPlane == JeepDropPlaneID) {
				if(Pressed) {
					JeepDropManager.Instance.DropJeep();
				}
			} else if(PlaneManager.Instance.CurrentPlane == WaterSprayPlaneID) {
				// Sprays while held
				WaterSprayerManager.Instance.SetWaterSpray(Pressed);
			}
			break;
		case ButtonActions.TogglePause:
			GameManager.Instance.TogglePause();
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
			break;
		case ButtonActions.RetryLevel:
			// A completed level has already quit and let go of its plane: fly the last used one again
			if(PlaneManager.Instance.CurrentPlane < 0) {
				PlaneManager.Instance.CurrentPlane = SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID;
			}
			// Giving up mid flight counts as a fail, a failed level has already counted
			LevelManager.Instance.RetryLevel(LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.Ingame);
			break;
		case ButtonActions.QuitToMenu:
			// A completed level has already quit
			if(LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Menu) {
				LevelManager.Instance.QuitLevel();
			}
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
			MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.LevelSelect, true);
			break;
		case ButtonActions.ToLevelSelect:
			// Leave the plane showroom empty
			PlaneManager.Instance.HideAllPlaneSelectPlanes();
			LevelManager.Instance.SetLevelState(LevelManager.PlayerLevelStates.Menu);
			MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.LevelSelect, true);
			break;
		case ButtonActions.NextPage:
			LevelSelectScreenManager.Instance.NextPage();
			break;
		case ButtonActions.PrevPage:
			LevelSelectScreenManager.Instance.PrevPage();
			break;
		case ButtonActions.OpenScreen:
			MenuScreenManager.Instance.OpenScreen(TargetScreen, true);
			break;
		case ButtonActions.Fly:
			Fly();
			break;
		case ButtonActions.BuyPlane:
			BuyPlane();
			break;
		case ButtonActions.ShowFeedback:
			// The game pauses while the player writes
			FeedbackPopupHandler.Instance.ShowFeedbackPopup(true);
			break;
		case ButtonActions.CloseFeedback:
			FeedbackPopupHandler.Instance.Close();
			break;
		case ButtonActions.SkipTutorial:
			TutorialManager.Instance.OnSkipTapped();
			break;
		case ButtonActions.SetButtonControls:
			SetControls(GameManager.ControlModes.Buttons, OptionsButtonManager.ButtonAction.SetButtonControls);
			break;
		case ButtonActions.SetTiltControls:
			SetControls(GameManager.ControlModes.Accelerometer, OptionsButtonManager.ButtonAction.SetTiltControls);
			break;
		}
	} // End of PerformAction()

	// Flies the selected plane on the active level, or its training first
	void Fly() {
		int PlaneID = PlaneManager.Instance.SelectedPlaneID;
		if(PlaneID < 0 || !PlaneManager.Instance.DoesOwnPlane(PlaneID)) {
			return;
		}

		SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID = PlaneID;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);

		if(!PlaneManager.Instance.HasCompletedTraining(PlaneID)) {
			LevelManager.Instance.PrepareTrainingMission(PlaneID);
		} else {
			LevelManager.Instance.PrepareMission(PlaneID, LevelManager.Instance.ActiveLevelID);
		}
	} // End of Fly()

	// Buys the selected plane, the popup says why when it can't be bought
	void BuyPlane() {
		int PlaneID = PlaneManager.Instance.SelectedPlaneID;
		if(PlaneID < 0 || PlaneManager.Instance.DoesOwnPlane(PlaneID)) {
			return;
		}

		if(PlaneManager.Instance.CanPurchasePlane(PlaneID, true)) {
			PlaneManager.Instance.PurchasePlane(PlaneID);
			// Show the plane as owned
			PlaneManager.Instance.UpdatePlaneList();
			PlaneManager.Instance.SelectPlane(PlaneID);
		}
	} // End of BuyPlane()

	// Control selection before the first flight
	void SetControls(GameManager.ControlModes Mode, OptionsButtonManager.ButtonAction OptionsAction) {
		// The options buttons follow the choice when they exist
		if(!OptionsButtonManager.Instance.SetButton(OptionsAction, true, true)) {
			GameManager.Instance.SetControlMethod(Mode);
		}
		MenuScreenManager.Instance.CloseScreen(MenuScreenManager.ScreenNames.ControlSelection);
		TutorialManager.Instance.SetTutorialsPaused(false);
	} // End of SetControls()

	// Shows the state this button toggles
	public void UpdateState() {
		FlightManager Flight = FlightManager.Instance;

		switch(Action) {
		case ButtonActions.ToggleEngine:
			SetStateSprite(Flight.IsEngineStarted ? "EngineOn" : "EngineOff", true);
			break;
		case ButtonActions.ToggleLandingGear:
			// Planes without retractable gear always show it down
			bool HasLandingGear = PlaneManager.Instance.CurrentPlane >= 0 && PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].HasLandingGear;
			SetStateSprite(Flight.IsLandingGearDown ? "GearDown" : "GearUp", HasLandingGear);
			break;
		case ButtonActions.ToggleDrivingGear:
			// Reverse can only be set on the ground
			SetStateSprite(Flight.IsDrivingGearForward ? "DrivingForward" : "DrivingReverse", Flight.IsOnGround);
			break;
		case ButtonActions.ToggleDoubleSpeed:
			SetStateSprite(Flight.IsDoubleSpeedActive ? "SpeedDouble" : "SpeedNormal", true);
			break;
		case ButtonActions.Special:
			// Only the jeep drop and the water bomber have a special action
			gameObject.SetActive(PlaneManager.Instance.CurrentPlane == JeepDropPlaneID || PlaneManager.Instance.CurrentPlane == WaterSprayPlaneID);
			break;
		}
	} // End of UpdateState()

	void SetStateSprite(string SpriteName, bool Usable) {
		if(StateSprite == null) {
			return;
		}
		StateSprite.spriteName = SpriteName;
		StateSprite.color = Usable ? Color.white : InactiveColor;
	} // End of SetStateSprite()
}
