/*
 * These tests drive the game through GameRun, which starts a run (fresh, or against an earlier
 * run's data path), takes text commands such as tap, wait, notify, fps and quit, and returns a
 * text dump of visible labels for "show". Assertions then read the singleton managers, the saved
 * JSON files and the recorded analytics hits. Tests that check persistence keep the first run's
 * DataPath and start later runs against it. Most tests first tap Popup_Message, because a fresh
 * start opens the intro message popup.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveAndPopupTests
{
	[Fact]
	public void FirstStartCreatesFreshDataAndShowsTheIntroMessageOnce ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			SaveDataManager Save = SaveDataManager.Instance;
			Assert.True (Save.PlaneInfo[0].IsOwned);
			Assert.Equal (0, Save.PlayerAnalytics.LastUsedPlaneID);
			Assert.Equal (1, Save.PlayerAnalytics.TotalLaunches);
			Assert.Contains (GoogleAnalytics.Instance.Hits, Hit => Hit.Contains ("1st Launch"));
			Assert.True (File.Exists (Save.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Settings)));
			// Saved settings are applied to the option buttons
			Assert.True (OptionsButtonManager.Instance.FindOptionButtonHandler (OptionsButtonManager.ButtonAction.SetQualityMedium).IsEnabled);

			Assert.Contains ("Popup_Heading: Mega Quality!", Game.Run ("show"));
			Game.Run ("tap Popup_Message");
			Assert.False (MessagePopupHandler.Instance.MessageContainer.activeSelf);
		}
	}

	[Fact]
	public void SaveDataLastsAcrossRunsAndAnUnreadableFileIsKept ()
	{
		string DataPath;
		using (GameRun First = GameRun.Started ())
		{
			DataPath = First.DataPath;
			// The two-second wait adds play time that the second run checks as at least 2 seconds;
			// quit lets the run save before the next start.
			First.Run ("tap Popup_Message", "wait 2", "quit");
		}
		using (GameRun Second = GameRun.Started (DataPath))
		{
			// Each start against the same data path adds one launch, so the counts go 1, then 2,
			// matching the "1st" and "2nd" analytics hits.
			Assert.Equal (2, SaveDataManager.Instance.PlayerAnalytics.TotalLaunches);
			Assert.True (SaveDataManager.Instance.PlayerAnalytics.TotalPlayTime >= 2f);
			Assert.Contains (GoogleAnalytics.Instance.Hits, Hit => Hit.Contains ("2nd Launch"));
			// The intro message was seen on the first launch
			Assert.False (MessagePopupHandler.Instance.MessageContainer.activeSelf);
			Second.Run ("quit");
		}

		string SettingsFile = Path.Combine (DataPath, "settings.json");
		// The corrupt settings file must bring up the invalid-save screen on the next start.
		File.WriteAllText (SettingsFile, "{ broken");
		using (GameRun Third = GameRun.Started (DataPath))
		{
			Assert.True (GameManager.Instance.InvalidSaveScreen.activeSelf);
			Third.Run ("tap Opt_Sound", "tap Btn_InvalidSave_Close", "quit");
			Assert.False (GameManager.Instance.InvalidSaveScreen.activeSelf);
		}
		// Even after an option change and a quit, the unreadable file is left byte for byte as it
		// was.
		Assert.Equal ("{ broken", File.ReadAllText (SettingsFile));
	}

	[Fact]
	public void NotificationsGiveCoinsAndDiscountsAndIgnoreBadPayloads ()
	{
		string DataPath;
		using (GameRun Game = GameRun.Started ())
		{
			DataPath = Game.DataPath;
			// A reward payload is the coin amount; the coins are saved to their own file and shown
			// in the top bar.
			Game.Run ("tap Popup_Message", "notify reward 500");
			Assert.Equal (500, SaveDataManager.Instance.CoinInfo);
			Assert.True (RewardNotifyManager.Instance.RewardContainer.activeSelf);
			Assert.Contains ("500", File.ReadAllText (SaveDataManager.Instance.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Coins)));
			Assert.Contains ("TopBar_Coins: 500", Game.Run ("show"));

			// A session-only discount lasts through the plane list's refreshes
			Game.Run ("tap Popup_Reward", "notify discount 30:2:0", "tap Popup_Reward", "tap Btn_Play", "wait 1", "tap Level_1", "tap PlaneIcon_2");
			// Plane 2 costs 9,000, so 30% off gives 9,000 × 0.7 = 6,300.
			Assert.Contains ("PlaneInfo_Price: [459F49]$[-]:space:6,300", Game.Run ("show"));
			Game.Run ("quit");
		}
		// It ends at the next start; a timed one pushed after it lasts
		using (GameRun Game = GameRun.Started (DataPath))
		{
			Game.Run ("tap Btn_Play", "wait 1", "tap Level_1", "tap PlaneIcon_2");
			Assert.Contains ("PlaneInfo_Price: [459F49]$[-]:space:9,000", Game.Run ("show"));
			// 48 hours sets an end time more than 47 hours ahead, so the discount is still active
			// when it is checked.
			Game.Run ("notify discount 30:2:48");
			PlaneSaveData Plane2 = SaveDataManager.Instance.PlaneInfo[2];
			Assert.Equal (30, Plane2.DiscountPercentage);
			Assert.True (Plane2.DiscountEndTimestamp > System.DateTimeOffset.UtcNow.AddHours (47).ToUnixTimeSeconds ());
			Assert.Contains ("-30%", Game.Run ("show"));
			Game.Run ("tap Popup_Reward", "tap PlaneIcon_1", "tap PlaneIcon_2");
			Assert.Contains ("PlaneInfo_Price: [459F49]$[-]:space:6,300", Game.Run ("show"));

			// A plane out of range or a payload with fewer than three parts changes nothing
			Game.Run ("notify discount 50:99:48", "notify discount 50:3");
			Assert.All (SaveDataManager.Instance.PlaneInfo.Where ((Info, Index) => Index != 2), Info => Assert.Equal (0, Info.DiscountPercentage));
			Assert.False (RewardNotifyManager.Instance.RewardContainer.activeSelf);
		}
	}

	[Fact]
	public void SlowFramesOfferLowQualityOnce ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			// At 10 frames per second the offer has not opened after 14 seconds but has after 16.
			Game.Run ("tap Popup_Message", "fps 10", "wait 14");
			Assert.False (QuestionPopupManager.Instance.QuestionContainer.activeSelf);
			Game.Run ("wait 2");
			Assert.True (QuestionPopupManager.Instance.QuestionContainer.activeSelf);
			Game.Run ("tap Btn_Question_Yes");
			Assert.Equal (GameManager.QualityLevels.Low, SaveDataManager.Instance.PlayerSettings.QualityLevel);
			// Choosing Yes saves Low as QualityLevel 0 in the settings file at once.
			Assert.Contains ("\"QualityLevel\": 0", File.ReadAllText (SaveDataManager.Instance.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Settings)));
			// Twenty more slow seconds bring no second offer.
			Game.Run ("wait 20");
			Assert.False (QuestionPopupManager.Instance.QuestionContainer.activeSelf);
		}
	}

	[Fact]
	public void LoggedErrorsReachAnalytics ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			Debug.LogError ("Something broke");
			// An error log becomes a hit of the form error|message|fatal.
			Assert.Contains ("error|Something broke|fatal", GoogleAnalytics.Instance.Hits);
		}
	}

	[Fact]
	public void FeedbackPopupPausesAndRestoresThePauseState ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			Game.Run ("tap Popup_Message", "tap Btn_Feedback");
			Assert.True (FeedbackPopupHandler.Instance.MessageContainer.activeSelf);
			Assert.True (GameManager.Instance.IsPaused);
			Game.Run ("tap Btn_Feedback_Close");
			Assert.False (FeedbackPopupHandler.Instance.MessageContainer.activeSelf);
			Assert.False (GameManager.Instance.IsPaused);
			// Closing the popup must also restore normal time speed, not only clear the pause
			// flag.
			Assert.Equal (1f, Time.timeScale);
		}
	}

	[Fact]
	public void LaunchCountOrdinals ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			// 11, 12 and 13 take "th" though they end in 1, 2 and 3, while 21 and 122 take "st"
			// and "nd"; 0 gets no suffix.
			string[] Expected = { "0", "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "112th", "122nd" };
			int[] Numbers = { 0, 1, 2, 3, 4, 11, 12, 13, 21, 112, 122 };
			Assert.Equal (Expected, Numbers.Select (N => GameManager.Instance.GetOrdinal (N)));
		}
	}
}
