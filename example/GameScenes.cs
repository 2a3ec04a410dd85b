/*
 * Builds the game's two scenes in code and hands their builders to EngineHost by name. BuildMenu
 * fills the static manager fields first, then the plane and level catalogue, then the scene
 * sections. Those sections read the fields and the catalogue, so they must run after both. Every
 * object comes from Obj, which makes a fresh child sharing its parent's layer. Add, Label, Sprite
 * and Button each put one component on such a child and return it, so every component gets its own
 * named object.
 */
using System.Collections.Generic;
using UnityEngine;

// The scenes the engine would load from the project's scene files, built in code: scene_loading with the
// services, scene_menu with the managers, screens, planes and levels. Scene content is placeholder data.
public static partial class GameScenes
{
	/// <summary>
	/// BuildMenu assigns these anew each time it runs; the section builders reach the scene's roots
	/// and managers only through them, so they are unset before scene_menu is built.
	/// </summary>
	public static GameObject UiRoot, World, Managers, TopBar;
	public static GameManager Game;
	public static SaveDataManager Save;
	public static LevelManager Levels;
	public static PlaneManager Planes;
	public static FlightManager Flight;
	public static MenuScreenManager Screens;
	public static OptionsButtonManager Options;
	public static TutorialManager Tutorials;
	public static SoundManager Sound;
	public static CoinsManager Coins;

	// Placeholder catalogue: name, short name, price, page needed, reward only, sea plane, landing gear
	static readonly (string Name, string Short, int Price, int Page, bool RewardOnly, bool Sea, bool Gear)[] PlaneTable = {
		("Trainer", "TRN", 0, 0, false, false, true),
		("Twin Prop", "TWP", 4000, 2, false, false, true),
		("Regional Jet", "RJT", 9000, 3, false, false, true),
		("Airliner", "ALN", 16000, 4, false, false, true),
		("Jumbo", "JMB", 0, 0, true, false, true),
		("Bizjet", "BIZ", 30000, 6, false, false, true),
		("Cargo Lifter", "CGL", 42000, 8, false, false, true),
		("Water Bomber", "WTB", 2500, 1, false, true, false),
		("Heavy Freighter", "HVF", 45000, 8, false, false, true),
		("Drop Plane", "DRP", 800, 0, false, false, false),
		("Seaplane", "SEA", 26000, 6, false, true, false),
		("Commuter", "CMT", 12000, 5, false, false, true),
	};

	// Registers the scenes and the level prefabs with the engine host
	public static void Register ()
	{
		// GameConsole.Start calls Register before it loads scene_loading, so these names are the
		// ones LoadScene must be given.
		EngineHost.RegisterScene ("scene_loading", BuildLoading);
		EngineHost.RegisterScene ("scene_menu", BuildMenu);
	}

	static void BuildLoading ()
	{
		GameObject Root = new GameObject ("UI Root");
		Root.AddComponent<UIRoot> ();
		LoadingScript Loader = Add<LoadingScript> (Root, "Loading");
		Loader.ProgressPercent = Label (Root, "Loading_Progress", "Loading..");
		Add<LoadingPlaneWobble> (Root, "Loading_Plane");
		// The services live for the whole run
		new GameObject ("GoogleAnalytics").AddComponent<GoogleAnalytics> ().gameObject.AddComponent<DontDestroyOnLoad> ();
		new GameObject ("AdMob_Manager").AddComponent<AdMob_Manager> ().gameObject.AddComponent<DontDestroyOnLoad> ();
		new GameObject ("IAS_Manager").AddComponent<IAS_Manager> ().gameObject.AddComponent<DontDestroyOnLoad> ();
		new GameObject ("IAB_Manager").AddComponent<IAB_Manager> ().gameObject.AddComponent<DontDestroyOnLoad> ();
	}

	static void BuildMenu ()
	{
		UiRoot = new GameObject ("UI Root");
		UiRoot.AddComponent<UIRoot> ();
		World = new GameObject ("World");
		Managers = new GameObject ("Managers");

		Game = Add<GameManager> (Managers, "GameManager");
		Save = Add<SaveDataManager> (Managers, "SaveDataManager");
		Levels = Add<LevelManager> (Managers, "LevelManager");
		Planes = Add<PlaneManager> (Managers, "PlaneManager");
		Flight = Add<FlightManager> (Managers, "FlightManager");
		Screens = Add<MenuScreenManager> (Managers, "MenuScreenManager");
		Options = Add<OptionsButtonManager> (Managers, "OptionsButtonManager");
		Tutorials = Add<TutorialManager> (Managers, "TutorialManager");
		Sound = Add<SoundManager> (Managers, "SoundManager");
		Coins = Add<CoinsManager> (Managers, "CoinsManager");

		Game.MoreGamesURL = "https://example.com/more-games";
		TopBar = Obj (UiRoot, "TopBar");
		Game.TopBarObject = TopBar;
		Game.LoadingMenus = Obj (UiRoot, "LoadingMenus");
		Label (Game.LoadingMenus, "LoadingMenus_Text", "Loading..");
		Game.PrimaryCamera = Add<Camera> (World, "PrimaryCamera");
		Game.PlaneCamera = Add<Camera> (World, "PlaneCamera");

		// One root a screen, closed until MenuScreenManager opens it
		Screens.Screens = new List<GameObject> ();
		// Screen later indexes this list by (int)Name, so each list position must equal its enum
		// value; Enum.GetValues returns the values in ascending order, which lines up only while
		// the enum runs 0, 1, 2 and so on with no gaps.
		foreach (MenuScreenManager.ScreenNames Name in System.Enum.GetValues (typeof (MenuScreenManager.ScreenNames)))
		{
			// Each screen root is created inactive, so everything later built under it stays
			// hidden with it.
			Screens.Screens.Add (Obj (UiRoot, "Screen_" + Name, false));
		}
		Label (Screen (MenuScreenManager.ScreenNames.Intro), "Intro_Title", "Flight School");
		Label (Screen (MenuScreenManager.ScreenNames.Loading), "Loading_Text", "Loading mission..");
		// The intro screen makes room for the top banner while it is open: the strip's edges sit on the
		// screen's top edge, and the room pushed onto its bottom edge becomes its height
		UIWidget Banner = Add<UIWidget> (Screen (MenuScreenManager.ScreenNames.Intro), "Intro_Banner");
		Banner.SetAnchor (UiRoot, 0f, 0, 1f, 0, 1f, 0, 1f, 0);
		Banner.gameObject.AddComponent<DisplayGoogleBannerSelfPos> ();

		// Runs before the section builders because the level page template reads
		// Levels.LevelsPerPage and the flight section reads Levels.Levels by index.
		BuildCatalogue ();

		// Any of these parts that has no implementing declaration compiles to no call at all, as
		// C# does for partial methods.
		BuildSaveAndPopups ();
		BuildOptions ();
		BuildMenus ();
		BuildFlight ();
		BuildResults ();
		BuildTutorials ();
	}

	// The plane and level lists that the managers are given in the editor
	static void BuildCatalogue ()
	{
		// Showroom models start inactive and sit 10 apart on z, so model 3 is at z = 30.
		GameObject Showroom = Obj (World, "PlaneSelectModels");
		for (int i = 0; i < PlaneTable.Length; i++)
		{
			var P = PlaneTable[i];
			GameObject Model = Obj (Showroom, "PlaneModel_" + i, false);
			Model.transform.position = new Vector3 (0, 0, 10 * i);
			// A plane's ID is its list position, and the flight section builds its flyable planes
			// in the same order, so 7 is the Water Bomber and 9 the Drop Plane in both. Stats
			// change linearly with the index: for i = 2, Speed is 0.4, Handling 0.8, Weight 0.32
			// and Seats 42. Only indexes 0 and 9 get one engine.
			Planes.Planes.Add (new PlaneInternalData {
				PlaneName = P.Name, PlaneShortName = P.Short, IconSpriteName = "plane_icon_" + i,
				Speed = 0.3f + 0.05f * i, Handling = 0.9f - 0.05f * i, Weight = 0.2f + 0.06f * i, Fuel = 0.5f, ZoomDistance = 30,
				Seats = 2 + 20 * i, Price = P.Price, MinRequiredLevel = P.Page, TotalEngines = i == 0 || i == 9 ? 1 : 2,
				IsSeaPlane = P.Sea, IsUnlockedViaRewardOnly = P.RewardOnly, HasLandingGear = P.Gear,
				UnlockViaRewardLockMessage = P.RewardOnly ? "Earn 55 stars to unlock this plane!" : string.Empty,
				ShortRewardLockMessage = P.RewardOnly ? "55 stars" : string.Empty,
				PlaneSettings = new PlaneConfig (), PlaneSelectModel = Model,
				CockpitRef = PlaneManager.CockpitReferences.Default
			});
		}

		// Set before the level loop, since FreeFlightReqStars below is computed from it.
		Levels.LevelsPerPage = 4;
		for (int Page = 0; Page < 10; Page++)
		{
			Levels.PageNames.Add ("Region " + (Page + 1));
		}
		// Builds 41 levels, 0 to 40. For i = 8 this gives BaseReward 600, RewardPerStar 180 and
		// FreeFlightReqStars 8, while i = 5 gets 0, so only the ten multiples of 4 from 4 to 40
		// have a nonzero star requirement.
		for (int i = 0; i <= 40; i++)
		{
			Levels.Levels.Add (new LevelData {
				LevelName = i == 0 ? "Training" : "Mission " + i, Icon = "level_icon_" + i,
				BaseReward = 200 + 50 * i, RewardPerStar = 100 + 10 * i,
				// Free flight levels open with the stars earned across the game
				FreeFlightReqStars = i > 0 && i % Levels.LevelsPerPage == 0 ? i : 0
			});
		}
	}

	// Scene parts, one a section
	static partial void BuildSaveAndPopups ();
	static partial void BuildOptions ();
	static partial void BuildMenus ();
	static partial void BuildFlight ();
	static partial void BuildResults ();
	static partial void BuildTutorials ();

	public static GameObject Obj (GameObject Parent, string Name, bool Active = true)
	{
		GameObject Child = new GameObject (Name);
		if (Parent != null)
		{
			// Passing false keeps the child's local position at zero, so it starts on its parent;
			// a null Parent leaves a root object with the layer it was created with.
			Child.transform.SetParent (Parent.transform, false);
			Child.layer = Parent.layer;
		}
		// An inactive object also takes all of its children out of the active hierarchy, which is
		// how closed screens and templates stay out of sight.
		Child.SetActive (Active);
		return Child;
	}

	public static T Add<T> (GameObject Parent, string Name) where T : Component
	{
		// The component goes on a new child named Name, never on Parent itself.
		return Obj (Parent, Name).AddComponent<T> ();
	}

	public static UILabel Label (GameObject Parent, string Name, string Text = "")
	{
		UILabel NewLabel = Add<UILabel> (Parent, Name);
		NewLabel.text = Text;
		return NewLabel;
	}

	public static UISprite Sprite (GameObject Parent, string Name, string SpriteName = "")
	{
		UISprite NewSprite = Add<UISprite> (Parent, Name);
		NewSprite.spriteName = SpriteName;
		return NewSprite;
	}

	public static GameObject Button (GameObject Parent, string Name, MenuButtonHandler.ButtonActions Action)
	{
		// The "button" sprite doubles as the handler's StateSprite. The GameObject is returned so
		// callers can hang a label on it or fetch the handler with GetComponent to set more
		// fields.
		UISprite Background = Sprite (Parent, Name, "button");
		MenuButtonHandler Handler = Background.gameObject.AddComponent<MenuButtonHandler> ();
		Handler.Action = Action;
		Handler.StateSprite = Background;
		return Background.gameObject;
	}

	public static GameObject Screen (MenuScreenManager.ScreenNames Name)
	{
		// Works only after BuildMenu has filled Screens.Screens; a name whose value is past the
		// list's end throws ArgumentOutOfRangeException.
		return Screens.Screens[(int)Name];
	}
}
