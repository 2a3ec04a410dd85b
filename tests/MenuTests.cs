/*
 * Drives the menus with typed taps from a started game and checks what the level select, plane
 * select and buy screens show and what they write to the save. Each test opens its own GameRun in
 * a fresh data folder and disposes it. Saved state carries over only where a second run is given
 * the same DataPath, as in the page-memory test. Assertions read both the printed "show" dump and
 * singleton managers. Where a test edits SaveDataManager fields directly, it refreshes the
 * managers before reading the screen again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Dismisses the opening popup and presses Play. The one-second wait lets level select finish
	/// opening before the caller taps levels. Passing an earlier run's DataPath reuses that run's
	/// save.
	/// </summary>
	static GameRun AtLevelSelect (string DataPath = null)
	{
		GameRun Game = GameRun.Started (DataPath);
		Game.Run ("tap Popup_Message", "tap Btn_Play", "wait 1");
		return Game;
	}

	[Fact]
	public void LevelSelectBuildsPagesAndRemembersThePageReached ()
	{
		string DataPath;
		using (GameRun Game = AtLevelSelect ())
		{
			// Kept so the second run below starts from the save this run writes.
			DataPath = Game.DataPath;
			string Screen = Game.Run ("show");
			Assert.Contains ("Level_Title: mission 1", Screen);
			Assert.Contains ("Level_StarsNeeded: 4 :star:", Screen);
			Assert.Contains ("Page_Lock_Text: complete [FFFF11]mission 3[-] region 1 mission to unlock!", Screen);
			// A fresh save opens on the first page, which has no previous-page button.
			Assert.Equal (0, LevelSelectScreenManager.Instance.GetCurrentPage ());
			Assert.False (Game.Find ("Btn_PrevPage"));
			// With its stars earned the free flight shows its flight time, 119.7 s as two minutes
			SaveDataManager.Instance.LevelInfo[1].StarsUnlocked = SaveDataManager.Instance.LevelInfo[2].StarsUnlocked = 2;
			SaveDataManager.Instance.LevelInfo[4].TotalTimePlayed = 119.7f;
			// Recomputes the loaded stars and rebuilds the level list so the next show reads the
			// edited save.
			GameManager.Instance.CalculateLoadedStars ();
			LevelManager.Instance.UpdateLevelList ();
			Assert.Contains ("Level_Reward: total flight time: [FF8800]02 : 00[-]", Game.Run ("show"));

			// One page forward. The arrows then name the regions on either side, and the reached
			// page is stored in the player settings.
			Game.Run ("tap Btn_NextPage", "wait 1");
			Assert.Equal (1, LevelSelectScreenManager.Instance.GetCurrentPage ());
			Assert.Equal ("< region 1", LevelSelectScreenManager.Instance.PreviousPageButtonLabel.text);
			Assert.Equal ("region 3 >", LevelSelectScreenManager.Instance.NextPageButtonLabel.text);
			Assert.Equal (1, SaveDataManager.Instance.PlayerSettings.LevelSelectPageID);

			// The last page can be reached, has no next page and opens like the others
			for (int i = 0; i < 9; i++) Game.Run ("tap Btn_NextPage", "wait 1");
			// Page 1 plus nine more taps reaches page 9, the last one, where the next-page button
			// is hidden.
			Assert.Equal (9, LevelSelectScreenManager.Instance.GetCurrentPage ());
			Assert.False (Game.Find ("Btn_NextPage"));
			Assert.Contains ("Page_Lock_Text: complete [FFFF11]mission 35[-] region 9 mission to unlock!", Game.Run ("show"));
			// Stepping back to page 8 before quitting is what makes the restart below open on page
			// 8 rather than page 9.
			Game.Run ("tap Btn_PrevPage", "wait 1", "tap Btn_Home", "quit");
		}
		using (GameRun Game = AtLevelSelect (DataPath))
		{
			// The reopened run reads the stored page from the save left in DataPath.
			Assert.Equal (8, LevelSelectScreenManager.Instance.GetCurrentPage ());
			// The paper map scrolls within its bounds
			Transform Contents = GameScenes.PaperMap.PaperContents;
			Game.Run ("drag PaperMap 0 100");
			// A drag up and a drag down both leave the contents at y 425, so the map sits at its
			// limit either way.
			Assert.Equal (425f, Contents.localPosition.y, 1);
			Game.Run ("drag PaperMap 0 -200");
			Assert.Equal (425f, Contents.localPosition.y, 1);
		}
	}

	[Fact]
	public void LockedLevelsSayWhyAndUnlockedOnesOpenPlaneSelection ()
	{
		using (GameRun Game = AtLevelSelect ())
		{
			// Level 2 is locked for a new player, so the tap shows a popup and leaves level select
			// open.
			Game.Run ("tap Level_2");
			Assert.Contains ("Popup_Heading: Level locked!", Game.Run ("show"));
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.LevelSelect));
			// The last page, with the final mission, opens with the boss level of the page before it
			Game.Run ("tap Popup_Message", "tap Level_40");
			Assert.Contains ("Complete the [FFFF11]mission 35[-] mission to unlock the region 10!", Game.Run ("show"));
			SaveDataManager.Instance.LevelInfo[35].HasCompleted = true;
			// Marking level 35 completed in the save is enough for the lock check to clear,
			// without replaying anything.
			Assert.False (LevelManager.Instance.IsLevelLocked (39));

			Game.Run ("tap Popup_Message", "tap Level_1");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.PlaneSelect));
			// Plane select records level 1 as both the active and the last briefed level. Flying
			// the untrained trainer then switches the active level to 0 for training.
			Assert.Equal (1, LevelManager.Instance.ActiveLevelID);
			Assert.Equal (1, LevelManager.Instance.LastBriefLevel);
			// The trainer has not been trained on: flying starts its training mission
			Assert.Equal ("Training", GameScenes.PlaneInfo.FlyButtonLabel.text);
			Game.Run ("tap Btn_Fly", "wait 2");
			Assert.Equal (0, LevelManager.Instance.ActiveLevelID);
			Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
		}
	}

	[Fact]
	public void PlaneSelectionFollowsTheMissionRules ()
	{
		using (GameRun Game = AtLevelSelect ())
		{
			// Level 3 takes only the drop plane, which a new player cannot afford
			Game.Run ("tap Level_3");
			// Opening level 3 preselects plane 9, the only plane the mission allows, and warns
			// that it is unowned and costs 800.
			Assert.Equal (9, PlaneManager.Instance.SelectedPlaneID);
			Assert.Contains ("Popup_Heading: Not enough cash!", Game.Run ("show"));
			Assert.Contains ("PlaneInfo_Price: [459F49]$[-]:space:800", Game.Run ("show"));
			// Tapping another plane leaves the selection on plane 9, and with it unowned the fly
			// button stays hidden.
			Game.Run ("tap Popup_Message", "tap PlaneIcon_0");
			Assert.Equal (9, PlaneManager.Instance.SelectedPlaneID);
			Assert.False (GameScenes.PlaneInfo.FlyButton.activeSelf);

			// On level 1 every plane is allowed and the last used one is picked
			Game.Run ("tap Btn_Back", "tap Level_1");
			// Back on level 1 the selection returns to plane 0, the last plane used, and flying is
			// allowed.
			Assert.Equal (0, PlaneManager.Instance.SelectedPlaneID);
			Assert.True (GameScenes.PlaneInfo.FlyButton.activeSelf);
		}
	}

	[Fact]
	public void BuyingAPlaneChecksPageRewardAndCoins ()
	{
		using (GameRun Game = AtLevelSelect ())
		{
			// Not enough coins for the drop plane's 800
			Game.Run ("tap Level_1", "tap PlaneIcon_9", "tap Btn_Buy");
			// Buying the 800-coin plane is refused with a popup because the coins fall short.
			Assert.Contains ("Popup_Heading: Not enough coins!", Game.Run ("show"));
			// A 1000-coin reward and a discount notice are tapped through before plane select is
			// reopened for the purchases below.
			Game.Run ("tap Popup_Message", "tap Btn_Back", "notify reward 1000", "tap Popup_Reward", "notify discount 25:9:10", "tap Popup_Reward", "tap Level_1");

			// The water bomber's page is still locked
			Game.Run ("tap PlaneIcon_7", "tap Btn_Buy");
			Assert.Contains ("Popup_Heading: Plane locked!", Game.Run ("show"));
			// The jumbo is a reward only
			Game.Run ("tap Popup_Message", "tap PlaneIcon_4", "tap Btn_Buy");
			Assert.Contains ("Popup_Text: Earn 55 stars to unlock this plane!", Game.Run ("show"));
			// Both refusals leave the coins at 1000 and the unlocked-plane count at 1.
			Assert.Equal (1000, SaveDataManager.Instance.CoinInfo);
			Assert.Equal (1, SaveDataManager.Instance.PlayerAnalytics.TotalPlanesUnlocked);

			// The drop plane at 25% off: 800 - 200
			Game.Run ("tap Popup_Message", "tap PlaneIcon_9");
			Assert.Contains ("PlaneInfo_Price: [459F49]$[-]:space:600", Game.Run ("show"));
			Game.Run ("tap Btn_Buy");
			// 1000 minus the discounted 600 leaves 400, and the unlocked count goes from 1 to 2.
			Assert.Equal (400, SaveDataManager.Instance.CoinInfo);
			Assert.True (SaveDataManager.Instance.PlaneInfo[9].IsOwned);
			Assert.Equal (2, SaveDataManager.Instance.PlayerAnalytics.TotalPlanesUnlocked);
			Assert.True (PlaneUnlockedPopupManager.Instance.PopupContainer.activeSelf);
			// The saved plane file is split on closing braces, and its tenth piece is read as
			// plane 9's record, which must now show it owned.
			Assert.Contains ("\"IsOwned\": true", System.IO.File.ReadAllText (SaveDataManager.Instance.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Plane)).Split ("}")[9]);
		}
	}

	[Fact]
	public void PauseInFlightKeepsTheTimeScaleAndQuitReturnsToTheMenu ()
	{
		using (GameRun Game = AtLevelSelect ())
		{
			// A new player's Fly starts the trainer's training. Choosing button controls, starting
			// the engine and doubling the speed then sets a time scale of 2.
			Game.Run ("tap Level_1", "tap Btn_Fly", "wait 3", "tap Btn_Control_Buttons", "tap Btn_Engine", "tap Btn_DoubleSpeed");
			AudioSource Engine = SoundManager.Instance.GetSource (SoundManager.SoundList.Engine);
			Assert.True (Engine.isPlaying);
			Assert.Equal (2f, Time.timeScale);
			// Pausing drops the time scale to 0 and stops the engine sound. Resuming restores 2,
			// not the default of 1.
			Game.Run ("tap Btn_Pause");
			Assert.Equal (0f, Time.timeScale);
			Assert.True (GameManager.Instance.IsPaused);
			Assert.False (Engine.isPlaying);
			Game.Run ("tap Btn_Resume");
			Assert.Equal (2f, Time.timeScale);
			Assert.True (Engine.isPlaying);

			// Quitting from pause returns to level select, closes the in-game screen, sets the
			// level state back to Menu and clears the paused flag.
			Game.Run ("tap Btn_Pause", "tap Btn_Quit");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.LevelSelect));
			Assert.False (GameRun.IsOpen (MenuScreenManager.ScreenNames.Ingame));
			Assert.Equal (LevelManager.PlayerLevelStates.Menu, LevelManager.Instance.ActiveLevelState);
			Assert.False (GameManager.Instance.IsPaused);
		}
	}
}
