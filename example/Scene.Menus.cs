/*
 * Fills the intro, level select, plane select and ingame screens, whose roots BuildMenu created,
 * and hands the widgets it builds to the managers through their fields. It needs UiRoot, Managers,
 * World, Screens, Levels, Planes and Flight to be set already, and Levels.LevelsPerPage to be
 * chosen by the catalogue. The level page and the plane icon are each built once under an inactive
 * parent and given to LevelManager and PlaneManager as templates. Most other steps only create a
 * widget and store its reference, so the order among the screen builders matters little.
 */
using UnityEngine;

// The menus of scene_menu: the intro, level select and plane select screens, and the ingame buttons
public static partial class GameScenes
{
	/// <summary>
	/// Hold components made by BuildMenus; PlaneInfo and PlaneListScroller are also handed to
	/// PlaneManager.
	/// </summary>
	public static LevelSelectScreenManager LevelSelectPages;
	public static RightPlaneInfoHandler PlaneInfo;
	public static AutoScrollUntilTouched PlaneListScroller;
	public static DragPaper PaperMap;

	static partial void BuildMenus ()
	{
		// Prefabs the managers copy, kept out of sight
		GameObject Templates = Obj (UiRoot, "MenuTemplates", false);

		// The two select screens take Templates so their template objects land under the hidden
		// parent rather than on a visible screen.
		BuildIntroScreen ();
		BuildLevelSelectScreen (Templates);
		BuildPlaneSelectScreen (Templates);
		BuildIngameButtons ();

		// The plane being loaded
		Label (Screen (MenuScreenManager.ScreenNames.Loading), "Loading_Plane").gameObject.AddComponent<DisplaySelectedPlane> ();
	}

	static void BuildIntroScreen ()
	{
		GameObject Intro = Screen (MenuScreenManager.ScreenNames.Intro);
		Label (Button (Intro, "Btn_Play", MenuButtonHandler.ButtonActions.ToLevelSelect), "Btn_Play_Label", "Play");
		// Button returns the GameObject, so the OpenScreen target has to be set on the handler
		// fetched back with GetComponent; left unset, TargetScreen would keep the enum's default
		// value.
		GameObject OptionsButton = Button (Intro, "Btn_Options", MenuButtonHandler.ButtonActions.OpenScreen);
		OptionsButton.GetComponent<MenuButtonHandler> ().TargetScreen = MenuScreenManager.ScreenNames.Options;
		Label (OptionsButton, "Btn_Options_Label", "Options");
		Label (Button (Intro, "Btn_Feedback", MenuButtonHandler.ButtonActions.ShowFeedback), "Btn_Feedback_Label", "Give feedback");
	}

	static void BuildLevelSelectScreen (GameObject Templates)
	{
		GameObject LevelSelect = Screen (MenuScreenManager.ScreenNames.LevelSelect);

		// The manager lives with the others so the pages can register before the screen first opens
		LevelSelectPages = Add<LevelSelectScreenManager> (Managers, "LevelSelectScreenManager");

		// The paper map behind the pages, dragged up and down
		UITexture Paper = Add<UITexture> (LevelSelect, "PaperMap");
		Paper.width = 1280;
		Paper.height = 720;
		// The route sprite goes under the PaperContents child rather than on the texture itself,
		// so it moves with that child.
		PaperMap = Paper.gameObject.AddComponent<DragPaper> ();
		PaperMap.PaperSprite = Paper;
		PaperMap.PaperContents = Obj (Paper.gameObject, "PaperMap_Contents").transform;
		Sprite (PaperMap.PaperContents.gameObject, "PaperMap_Route", "map_route");

		// Top bar: one indicator a page (copied from the template) and the current page marker
		GameObject PageBar = Obj (LevelSelect, "LevelSelect_TopBar");
		// The page bar sits 320 units above the screen's centre and is handed to the manager as a
		// transform.
		PageBar.transform.localPosition = new Vector3 (0f, 320f, 0f);
		LevelSelectPages.MenuTopBarTransform = PageBar.transform;
		UISprite Indicator = Sprite (PageBar, "PageIndicator", "page_dot");
		Indicator.width = 16;
		Indicator.height = 16;
		// A 16 by 16 dot at x = -108; this single object is what the manager receives as
		// IndicatorTemplate.
		Indicator.transform.localPosition = new Vector3 (-108f, 0f, 0f);
		LevelSelectPages.IndicatorTemplate = Indicator;
		UISprite CurrentPage = Sprite (PageBar, "PageIndicator_Current", "page_dot_current");
		CurrentPage.width = 20;
		CurrentPage.height = 20;
		// The 20 by 20 current marker starts exactly on the template dot.
		CurrentPage.transform.localPosition = Indicator.transform.localPosition;
		LevelSelectPages.CurrentIndicatorTweener = CurrentPage.gameObject.AddComponent<TweenPosition> ();
		LevelSelectPages.CurrentIndicatorTweener.duration = 0.25f;
		// From and to both start at the marker's own position, so the 0.25 s tween moves nothing
		// until its to value is changed.
		LevelSelectPages.CurrentIndicatorTweener.from = CurrentPage.transform.localPosition;
		LevelSelectPages.CurrentIndicatorTweener.to = CurrentPage.transform.localPosition;

		// The pages side by side in a container that scrolls a page at a time
		GameObject ScrollView = Obj (LevelSelect, "LevelSelect_ScrollView");
		UIWidget PageContainer = Add<UIWidget> (ScrollView, "LevelSelect_Pages");
		// The container is 1000 by 560, the same size as the page template, so centring on one
		// page fills it exactly.
		PageContainer.width = 1000;
		PageContainer.height = 560;
		UICenterOnChild PageCenter = PageContainer.gameObject.AddComponent<UICenterOnChild> ();
		UIScrollBar PageScrollBar = Add<UIScrollBar> (LevelSelect, "LevelSelect_ScrollBar");
		PageCenter.scrollBar = PageScrollBar;
		// Subscribing ScreenScrollMoved needs LevelSelectPages to exist already, which is why the
		// manager is added at the top of this method. The one scroll bar serves as the centring's
		// bar and as the manager's PanelScrollProgress.
		EventDelegate.Add (PageScrollBar.onChange, LevelSelectPages.ScreenScrollMoved);
		LevelSelectPages.PanelScrollCenter = PageCenter;
		LevelSelectPages.PanelScrollProgress = PageScrollBar;
		Levels.LevelSelectContainer = PageContainer.gameObject;
		// BuildLevelPageTemplate reads Levels.LevelsPerPage, so BuildCatalogue must have run
		// before this.
		Levels.LevelSelectPageTemplate = BuildLevelPageTemplate (Templates);

		// Paging buttons name the page they lead to
		LevelSelectPages.PreviousPageButton = Button (LevelSelect, "Btn_PrevPage", MenuButtonHandler.ButtonActions.PrevPage);
		// Both paging labels start with empty text.
		LevelSelectPages.PreviousPageButtonLabel = Label (LevelSelectPages.PreviousPageButton, "Btn_PrevPage_Label");
		LevelSelectPages.NextPageButton = Button (LevelSelect, "Btn_NextPage", MenuButtonHandler.ButtonActions.NextPage);
		LevelSelectPages.NextPageButtonLabel = Label (LevelSelectPages.NextPageButton, "Btn_NextPage_Label");

		GameObject HomeButton = Button (LevelSelect, "Btn_Home", MenuButtonHandler.ButtonActions.OpenScreen);
		// Home returns to the intro through the generic OpenScreen action with Intro as its
		// target.
		HomeButton.GetComponent<MenuButtonHandler> ().TargetScreen = MenuScreenManager.ScreenNames.Intro;
		Label (HomeButton, "Btn_Home_Label", "< Home");
	}

	// One level selection page: title, stats, lock screen and LevelsPerPage level icons
	static GameObject BuildLevelPageTemplate (GameObject Templates)
	{
		UIWidget PageWidget = Add<UIWidget> (Templates, "LevelPage");
		PageWidget.width = 1000;
		PageWidget.height = 560;
		GameObject Page = PageWidget.gameObject;
		LevelSelectionPageHandler PageHandler = Page.AddComponent<LevelSelectionPageHandler> ();
		PageHandler.SelfWidget = PageWidget;
		PageHandler.PageTitle = Label (Page, "Page_Title");
		PageHandler.StatsLabel = Label (Page, "Page_Stats");

		// Slots count from 1. With 4 a page, x = -375 + 250 * (Slot - 1) gives -375, -125, 125 and
		// 375, centred on the 1000-wide page. The step stays 250 whatever LevelsPerPage is, so a
		// fifth slot would sit at 625, past the page's half-width of 500.
		for (int Slot = 1; Slot <= Levels.LevelsPerPage; Slot++)
		{
			GameObject Icon = Obj (Page, "LevelIcon_" + Slot);
			Icon.transform.localPosition = new Vector3 (-375f + 250f * (Slot - 1), -40f, 0f);
			// Each icon carries the data handler and the click handler on the same object.
			LevelSelectIconDataHandler Data = Icon.AddComponent<LevelSelectIconDataHandler> ();
			Icon.AddComponent<MenuLevelButtonHandler> ();
			Data.LevelBorder = Sprite (Icon, "Level_Border", "level_border");
			Data.LevelIcon = Sprite (Icon, "Level_Picture");
			Data.LevelTitle = Label (Icon, "Level_Title");
			Data.LevelReward = Label (Icon, "Level_Reward");
			Data.LevelNew = Label (Icon, "Level_New", "new!");
			Data.NewLevelTween = Data.LevelNew.gameObject.AddComponent<TweenScale> ();
			// The new! label's tween runs from scale 1 to 1.2 in x and y, leaving z at 1.
			Data.NewLevelTween.from = Vector3.one;
			Data.NewLevelTween.to = new Vector3 (1.2f, 1.2f, 1f);
			// The lock overlay is active as built and holds its own sprite and text.
			Data.LockOverlay = Obj (Icon, "Level_Lock");
			Sprite (Data.LockOverlay, "Level_Lock_Sprite", "lock");
			Label (Data.LockOverlay, "Level_Locked", "locked");

			// The last slot of a page is the free flight level: stars needed instead of stars earned
			if (Slot == Levels.LevelsPerPage)
			{
				// This label sits inside the lock overlay, so it is hidden whenever the overlay
				// is. This slot gets no Star1 to Star3, and the other slots get no ReqStarCount.
				Data.ReqStarCount = Label (Data.LockOverlay, "Level_StarsNeeded");
			}
			else
			{
				Data.Star1 = Sprite (Icon, "Level_Star1", "star");
				Data.Star2 = Sprite (Icon, "Level_Star2", "star");
				Data.Star3 = Sprite (Icon, "Level_Star3", "star");
			}
			// Icons are listed in slot order, so LevelIconList index 0 is slot 1.
			PageHandler.LevelIconList.Add (Icon);
		}

		// Covers the page until the mission before it is completed
		PageHandler.Lockscreen = Obj (Page, "Page_Lock", false);
		// The sprite and label are children of the inactive Page_Lock, so they show only once it
		// is switched on.
		PageHandler.LockscreenSprite = Sprite (PageHandler.Lockscreen, "Page_Lock_Sprite", "lock");
		PageHandler.LockscreenLabel = Label (PageHandler.Lockscreen, "Page_Lock_Text");
		// The returned page stays under the inactive Templates object.
		return Page;
	}

	static void BuildPlaneSelectScreen (GameObject Templates)
	{
		GameObject PlaneSelect = Screen (MenuScreenManager.ScreenNames.PlaneSelect);

		// The plane list: icons in a row that scrolls, centred on the selected plane
		GameObject PlaneList = Obj (PlaneSelect, "PlaneSelect_List");
		// The list sits up and to the left, and the info panel sits at x = 400 to its right.
		PlaneList.transform.localPosition = new Vector3 (-200f, 220f, 0f);
		PlaneListScroller = PlaneList.AddComponent<AutoScrollUntilTouched> ();
		GameObject PlaneIcons = Obj (PlaneList, "PlaneSelect_Icons");
		PlaneListScroller.ItemContainer = PlaneIcons.transform;
		Planes.PlaneSelectIconContainer = PlaneIcons;
		Planes.PlaneSelectUITable = PlaneIcons.AddComponent<UITable> ();
		Planes.PlaneSelectUITable.cellSpacing = new Vector2 (200f, 0f);
		// The centring component and the auto scroller both act on the icon container, and both
		// are passed to PlaneManager.
		Planes.PlaneSelectCenterOnChild = PlaneIcons.AddComponent<UICenterOnChild> ();
		Planes.AutoScroller = PlaneListScroller;
		Planes.PlaneSelectIconTemplate = BuildPlaneIconTemplate (Templates);

		// Renders the showroom floor's reflection for a frame after each selection
		Camera ReflectionCamera = Add<Camera> (World, "PlaneReflectionCamera");
		// The reflection camera starts inactive.
		ReflectionCamera.gameObject.SetActive (false);
		Planes.PlaneReflectionCamera = ReflectionCamera;
		// The showroom's surroundings, baked into a cubemap once the scene wakes
		MakeCubemap Baker = Add<MakeCubemap> (World, "ShowroomCubemap");
		// The cubemap maker gets a camera on its own object and a new Cubemap to render into.
		Baker.SelfCamera = Baker.gameObject.AddComponent<Camera> ();
		Baker.InCubemap = new Cubemap ();

		// The info panel with the buy or fly button
		GameObject InfoPanel = Obj (PlaneSelect, "PlaneSelect_Info");
		InfoPanel.transform.localPosition = new Vector3 (400f, 0f, 0f);
		PlaneInfo = InfoPanel.AddComponent<RightPlaneInfoHandler> ();
		// Every stat label starts with empty text.
		PlaneInfo.NameLabel = Label (InfoPanel, "PlaneInfo_Name");
		PlaneInfo.SpeedLabel = Label (InfoPanel, "PlaneInfo_Speed");
		PlaneInfo.HandlingLabel = Label (InfoPanel, "PlaneInfo_Handling");
		PlaneInfo.WeightLabel = Label (InfoPanel, "PlaneInfo_Weight");
		PlaneInfo.FuelLabel = Label (InfoPanel, "PlaneInfo_Fuel");
		PlaneInfo.SeatsLabel = Label (InfoPanel, "PlaneInfo_Seats");
		PlaneInfo.OwnedLabel = Label (InfoPanel, "PlaneInfo_Owned");
		PlaneInfo.PriceLabel = Label (InfoPanel, "PlaneInfo_Price");
		PlaneInfo.LockLabel = Label (InfoPanel, "PlaneInfo_Lock");
		PlaneInfo.FlyButton = Button (InfoPanel, "Btn_Fly", MenuButtonHandler.ButtonActions.Fly);
		// Only the Fly button's label is kept on the panel; the Buy button's label is not stored
		// anywhere.
		PlaneInfo.FlyButtonLabel = Label (PlaneInfo.FlyButton, "Btn_Fly_Label", "Fly");
		PlaneInfo.BuyButton = Button (InfoPanel, "Btn_Buy", MenuButtonHandler.ButtonActions.BuyPlane);
		Label (PlaneInfo.BuyButton, "Btn_Buy_Label", "Buy");
		Planes.PlaneSelectRightInfo = PlaneInfo;

		// Back uses the same ToLevelSelect action as the intro's Play button.
		Label (Button (PlaneSelect, "Btn_Back", MenuButtonHandler.ButtonActions.ToLevelSelect), "Btn_Back_Label", "< Missions");
	}

	// One plane icon of the plane list
	static GameObject BuildPlaneIconTemplate (GameObject Templates)
	{
		UISprite Background = Sprite (Templates, "PlaneIcon", "plane_icon_bg");
		GameObject Icon = Background.gameObject;
		PlaneSelectIconDataHandler Data = Icon.AddComponent<PlaneSelectIconDataHandler> ();
		// The template's root sprite is also the handler's Background.
		Data.Background = Background;
		Data.PlaneIcon = Sprite (Icon, "PlaneIcon_Picture");
		Data.PlaneName = Label (Icon, "PlaneIcon_Name");
		Data.DiscountLabel = Label (Icon, "PlaneIcon_Discount");
		// The selected marker and the not-usable overlay start inactive, so a fresh copy of the
		// icon shows neither.
		Data.SelectedMarker = Obj (Icon, "PlaneIcon_Selected", false);
		Label (Data.SelectedMarker, "PlaneIcon_Selected_Label", "selected");
		Data.NotUsableOverlay = Obj (Icon, "PlaneIcon_NotUsable", false);
		Label (Data.NotUsableOverlay, "PlaneIcon_NotUsable_Label", "not for this mission");
		return Icon;
	}

	static void BuildIngameButtons ()
	{
		GameObject Ingame = Screen (MenuScreenManager.ScreenNames.Ingame);
		// Each ingame button is one Button call with its action and a label child, all under the
		// Ingame root, which stays hidden while it is inactive.
		Label (Button (Ingame, "Btn_Engine", MenuButtonHandler.ButtonActions.ToggleEngine), "Btn_Engine_Label", "Engine");
		Label (Button (Ingame, "Btn_Gear", MenuButtonHandler.ButtonActions.ToggleLandingGear), "Btn_Gear_Label", "Gear");
		Label (Button (Ingame, "Btn_DrivingGear", MenuButtonHandler.ButtonActions.ToggleDrivingGear), "Btn_DrivingGear_Label", "Drive");
		Label (Button (Ingame, "Btn_DoubleSpeed", MenuButtonHandler.ButtonActions.ToggleDoubleSpeed), "Btn_DoubleSpeed_Label", "x2");
		Label (Button (Ingame, "Btn_Camera", MenuButtonHandler.ButtonActions.SwitchCamera), "Btn_Camera_Label", "Camera");

		// The jeep drop or water spray; FlightManager sets whether it repeats on release
		GameObject Special = Button (Ingame, "Btn_Special", MenuButtonHandler.ButtonActions.Special);
		Label (Special, "Btn_Special_Label", "Special");
		// FlightManager reaches the special button only through this stored handler.
		Flight.SpecialButtonHandler = Special.GetComponent<MenuButtonHandler> ();

		// Pause and Resume share TogglePause, so the same action opens and closes the pause state.
		Label (Button (Ingame, "Btn_Pause", MenuButtonHandler.ButtonActions.TogglePause), "Btn_Pause_Label", "II");

		// Shown while paused
		GameObject PauseMenu = Obj (Ingame, "PauseMenu", false);
		Label (PauseMenu, "Pause_Title", "Paused");
		Label (Button (PauseMenu, "Btn_Resume", MenuButtonHandler.ButtonActions.TogglePause), "Btn_Resume_Label", "Resume");
		Label (Button (PauseMenu, "Btn_Retry", MenuButtonHandler.ButtonActions.RetryLevel), "Btn_Retry_Label", "Retry");
		Label (Button (PauseMenu, "Btn_Quit", MenuButtonHandler.ButtonActions.QuitToMenu), "Btn_Quit_Label", "Quit to menu");
		// The pause menu root starts inactive and is handed to MenuScreenManager.
		Screens.PauseMenu = PauseMenu;
	}
}
