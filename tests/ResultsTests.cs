/*
 * Flies levels through GameRun and checks what completing or failing them pays, saves, logs and
 * shows. Most tests start in flight through GameRun.Flying. They then either type a whole flight
 * or call LevelComplete, LevelFailed or OnCrashed directly, first adjusting ScoreJudgement
 * weights, timers or save fields to choose the outcome. Coins follow one rule, traced in several
 * tests: a base pay per level, a fixed sum for each newly earned star, and a bonus of a twentieth
 * on Normal or a tenth on Hard, rounded down. Retries build on the save left by the attempt
 * before, so stars already earned stay earned.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// FlyLevel1 types the engine and full throttle, two timed joystick inputs with a long cruise
/// between them, and then the closed throttle for the landing roll. The waits set how long each
/// phase lasts.
/// </summary>
public class ResultsTests
{
	// The typed flight of level 1: take off, fly to the next airport, land and stop
	static readonly string[] FlyLevel1 = { "tap Btn_Engine", "drag Lever_Throttle 0 200", "wait 6", "press Joystick", "drag Joystick 0 -40", "wait 6", "release Joystick", "wait 22",
		"press Joystick", "drag Joystick 0 30", "wait 5", "release Joystick", "drag Lever_Throttle 0 -200", "wait 13" };

	// Judges only the landing, so a smooth one scores Score
	static void ScoreOnly (float Score)
	{
		// With the gear, time and map weights at 0, the landing weight alone sets the rating, so
		// 0.6 gives a 60% review.
		ScoreJudgement Judge = ScoreJudgement.Instance;
		Judge.LandingWeight = Score;
		Judge.GearWeight = Judge.TimeWeight = Judge.MapWeight = 0f;
	}

	static string Line (string Screen, string Name)
	{
		// Returns the trimmed line of a show dump for one screen element. First throws if no line
		// starts with that name and a colon.
		return Screen.Split ('\n').First (L => L.StartsWith (Name + ":")).Trim ();
	}

	[Fact]
	public void CompletingALevelPaysSavesAndShowsTheReport ()
	{
		using (GameRun Game = GameRun.Flying (1))
		{
			// Level 1 is untimed: flown for longer than its level time it is still not late
			FlightManager.Instance.LoadedLevelPrefab.TotalLevelTime = 30f;
			// The typed flight takes more than 40 s of play, as the saved play time checked below
			// confirms.
			Game.Run (FlyLevel1);
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Pass));
			string Screen = Game.Run ("wait 1", "show");
			// 250 base + 2 stars at 110, and a twentieth of that on Normal
			Assert.Contains ("Pass_Money: +:space:[459F49]$[-]:space:470 / +:space:[459F49]$[-]:space:23 [FFCA28]Normal difficulty bonus[-]", Screen);
			Assert.Contains ("Pass_StarsUnlocked: Stars Unlocked! / [c][FF8800](2 new!) [55FF33](Score: 100%)[-][/c]", Screen);
			Assert.Contains ("Review_Title: Pilot Flight Review (Level 1)", Screen);
			Assert.Contains ("Review_Rating: 100%", Screen);
			Assert.Contains ("What a smooth landing", Line (Screen, "Review_Feedback"));
			Assert.Contains ("No rush on this flight", Line (Screen, "Review_Feedback"));
			Assert.Equal (4, ScoreJudgement.Instance.PassengerFeedback.Count);
			Assert.Contains ("- We never strayed off the map.", Line (Screen, "Pass_PassengerFeedback"));
			// Substring(22) drops the "Pass_PositiveMessage: " prefix, and what remains must be
			// one of the component's stock phrases.
			Assert.Contains (Line (Screen, "Pass_PositiveMessage").Substring (22), GameScenes.Screen (MenuScreenManager.ScreenNames.Pass).GetComponentInChildren<DisplayRandomPositiveMessage> ().PositivePhrases);
			Assert.Contains ("Pass_StarsHint: Hint: find the hidden [FFCA28]bonus star[-]", Screen);
			// Two of three stars are lit, and the middle star has finished scaling back to size 1.
			Assert.Equal (new[] { "star_on", "star_on", "star_off" }, GameScenes.ResultsStars.StarSprites.Select (Star => Star.spriteName));
			Assert.Equal (Vector3.one, GameScenes.ResultsStars.StarSprites[1].transform.localScale);

			// Coins, stars, level stats and the best rating are kept; the next level opens
			SaveDataManager Save = SaveDataManager.Instance;
			// 470 plus the Normal bonus of 23 (a twentieth of 470, rounded down) gives 493. That
			// sum is also written to the coins file and credited to the level.
			Assert.Equal (493, Save.CoinInfo);
			Assert.Contains ("493", File.ReadAllText (Save.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Coins)));
			Assert.True (Save.LevelInfo[1].HasCompleted);
			Assert.Equal (2, Save.LevelInfo[1].StarsUnlocked);
			Assert.Equal (493, Save.LevelInfo[1].TotalMoneyEarned);
			Assert.True (Save.LevelInfo[1].TotalTimePlayed > 40f);
			Assert.Contains ("\"StarsUnlocked\": 2", File.ReadAllText (Save.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Level)));
			// The level's pilot rating is kept in PlayerPrefs under a per-level key.
			Assert.Equal (100, PlayerPrefs.GetInt ("PilotRating_1", -1));
			Assert.Contains ("TopBar_Stars: 2/90", Screen);
			// Continuing from the pass screen unlocks level 2 in the level logic and removes the
			// lock overlay from its icon.
			Game.Run ("tap Btn_Pass_Continue");
			Assert.False (GameScenes.Levels.IsLevelLocked (2));
			Assert.False (Game.Find ("Level_2").GetComponent<LevelSelectIconDataHandler> ().LockOverlay.activeSelf);
		}
	}

	[Fact]
	public void FailingShowsWhyAndABossLevelFailedFiveTimesCanBeSkipped ()
	{
		// The drop plane on the gold mission, failed four times before
		using (GameRun Game = GameRun.Flying (3, 9, Save => { Save.LevelInfo[3].TotalFails = 4; }))
		{
			// The cargo let go on the runway misses the drop zone
			Game.Run ("tap Btn_Special");
			// The special button starts the drop. Two seconds later the cargo has landed outside
			// the zone and the fail screen is up.
			Assert.True (JeepDropManager.Instance.IsJeepDropping);
			Game.Run ("wait 2");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Fail));
			string Screen = Game.Run ("show");
			Assert.Contains ("Fail_Reason: Cargo drop missed the target location!", Screen);
			Assert.Contains ("Fail_Tips: [FFCA28]Cargo Dropping Tips![-]", Screen);
			Assert.DoesNotContain ("MessageBox_", Screen);
			// The failure event carries the control mode, whether the plane touched down, the
			// level and the reason.
			Assert.Contains ("event|Level Failed|(joystick) (touchdown false) Level 3|JeepMissed|0", GoogleAnalytics.Instance.Hits);
			// Four earlier fails plus this one make five, which on this boss level brings up the
			// skip question.
			Assert.Equal (5, SaveDataManager.Instance.LevelInfo[3].TotalFails);

			Assert.Contains ("Question_Heading: Skip this level?", Screen);
			// Skipping marks level 3 complete with no stars and no coins, and returns to level
			// select in the Menu state.
			Game.Run ("tap Btn_Question_Yes", "wait 1");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.LevelSelect));
			Assert.Equal (LevelManager.PlayerLevelStates.Menu, LevelManager.Instance.ActiveLevelState);
			Assert.True (SaveDataManager.Instance.LevelInfo[3].HasCompleted);
			Assert.Equal (0, SaveDataManager.Instance.LevelInfo[3].StarsUnlocked);
			Assert.Equal (0, SaveDataManager.Instance.CoinInfo);
			// The next page opens
			Assert.False (GameScenes.Levels.IsLevelLocked (5));
		}
	}

	[Fact]
	public void ACrashInTrainingOffersRespawnThenRetryAndQuitWork ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			// A new player dives the trainer into the ground
			Game.Run ("tap Popup_Message", "tap Btn_Play", "wait 1", "tap Level_1", "tap Btn_Fly", "wait 3", "tap Btn_Control_Buttons", "wait 2", "tap Btn_TutorialContinue", "wait 1",
				"tap Btn_Engine", "drag Lever_Throttle 0 200", "wait 6", "press Joystick", "drag Joystick 0 -40", "wait 4", "drag Joystick 0 80", "wait 5", "release Joystick");
			// After the tutorial prompt is dismissed, the typed flight ends in a crash. Because
			// this is training, the training fail screen opens with a respawn option.
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.TrainingFail));
			string Screen = Game.Run ("show");
			Assert.Contains ("TrainingFail_Reason: Crashed!", Screen);
			Assert.Contains ("TrainingFail_Tips: [FFCA28]Crash Prevention Tips![-]", Screen);
			Assert.Contains ("Btn_Respawn_Label: Respawn", Screen);
			// The event names the plane flown, plane 0 here.
			Assert.Contains ("event|Training Failed|Plane 0||0", GoogleAnalytics.Instance.Hits);

			// Respawning flies the training again and counts as another fail
			Game.Run ("tap Btn_Respawn", "wait 3");
			Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
			Assert.Equal (0, LevelManager.Instance.ActiveLevelID);
			Assert.False (FlightManager.Instance.IsCrashed);
			Assert.False (Game.Find ("Btn_Respawn_Label"));
			// The crash counted once and the respawn once more, making two fails this session.
			Assert.Equal (2, LevelManager.Instance.TotalFailsThisSession);

			// Retry from the pause menu, then quit to the menu
			Game.Run ("tap Btn_Control_Buttons", "tap Btn_Pause", "tap Btn_Retry", "wait 3");
			Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
			// Retry adds a third fail and restores the normal time scale of 1.
			Assert.Equal (3, LevelManager.Instance.TotalFailsThisSession);
			Assert.Equal (1f, Time.timeScale);
			Game.Run ("tap Btn_Control_Buttons", "tap Btn_Pause", "tap Btn_Quit", "wait 1");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.LevelSelect));
			Assert.Equal (LevelManager.PlayerLevelStates.Menu, LevelManager.Instance.ActiveLevelState);
			// Quitting also hides the main map.
			Assert.False (GameScenes.MainMap.activeSelf);

			// The training fail screen follows the plane in use, not the trainer
			SaveDataManager.Instance.PlaneInfo[0].HasCompletedTraining = SaveDataManager.Instance.PlaneInfo[9].IsOwned = true;
			Game.Run ("tap Level_1", "tap PlaneIcon_9", "tap Btn_Fly", "wait 3");
			// Calling LevelFailed with a crash gives the same screen, and the event now names
			// plane 9.
			LevelManager.Instance.LevelFailed (LevelManager.FailureReason.Crashed, true);
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.TrainingFail));
			Assert.Contains ("event|Training Failed|Plane 9||0", GoogleAnalytics.Instance.Hits);
		}
	}

	[Fact]
	public void CompletedTrainingReturnsToPlaneSelectionForTheChosenLevelOrToLevelSelect ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			Game.Run ("tap Popup_Message", "tap Btn_Play", "wait 1", "tap Level_1", "tap Btn_Fly", "wait 3", "tap Btn_Control_Buttons");
			// Landing at the end of training
			LevelManager.Instance.LevelComplete ();
			Assert.True (SaveDataManager.Instance.PlaneInfo[0].HasCompletedTraining);
			Assert.Contains ("\"HasCompletedTraining\": true", File.ReadAllText (SaveDataManager.Instance.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Plane)));
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.PlaneSelect));
			Assert.Equal (1, LevelManager.Instance.ActiveLevelID);
			Assert.Equal (LevelManager.PlayerLevelStates.PlaneSelection, LevelManager.Instance.ActiveLevelState);
			string Screen = Game.Run ("show");
			Assert.Contains ("Popup_Heading: Training complete!", Screen);
			Assert.Contains ("Btn_Fly_Label: Fly", Screen);

			// Training started without a level chosen goes back to level select
			SaveDataManager.Instance.PlaneInfo[0].HasCompletedTraining = false;
			// With the training flag cleared again, Fly from plane select starts training once
			// more.
			Game.Run ("tap Popup_Message", "tap Btn_Fly", "wait 3", "tap Btn_Control_Buttons");
			// A LastBriefLevel of -1 stands for no chosen level, so completing the training goes
			// to level select in the Menu state.
			LevelManager.Instance.LastBriefLevel = -1;
			LevelManager.Instance.LevelComplete ();
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.LevelSelect));
			Assert.Equal (LevelManager.PlayerLevelStates.Menu, LevelManager.Instance.ActiveLevelState);
		}
	}

	[Fact]
	public void EveryThirdFailWantsAnInterstitialButPayingPlayersNeverGetOne ()
	{
		using (GameRun Game = GameRun.Flying (1))
		{
			// An ad has just been shown
			GameManager.Instance.InterstitialWanted = false;
			AdMob_Manager Ads = AdMob_Manager.Instance;
			// Each retry counts as a fail, and the request counter is read after each one.
			int[] Requests = new int[6];
			for (int i = 0; i < 6; i++)
			{
				// Paying for money after the first ad
				if (i == 3) SaveDataManager.Instance.PlayerAnalytics.TotalMoneyPurchased = 1;
				Game.Run ("tap Btn_Pause", "tap Btn_Retry", "wait 3");
				Requests[i] = Ads.InterstitialRequests;
			}
			// The third fail asks for one ad. Money is paid from the fourth retry on, so the sixth
			// fail, the next third one, asks for none.
			Assert.Equal (new[] { 0, 0, 1, 1, 1, 1 }, Requests);
			Assert.Equal (6, LevelManager.Instance.TotalFailsThisSession);
		}
	}

	[Fact]
	public void StarsNeed60And80PercentAndTheBonusStarAddsOne ()
	{
		using (GameRun Game = GameRun.Flying (1))
		{
			// Each score is paired with the stars expected. 60% and 80% are the thresholds, and
			// the bonus star on the last run lifts 2 stars to 3.
			float[] Scores = { 0.59f, 0.6f, 0.79f, 0.8f, 0.8f };
			int[] Stars = { 0, 1, 1, 2, 3 };
			int[] Coins = new int[Scores.Length];
			for (int i = 0; i < Scores.Length; i++)
			{
				// Every attempt after the first is a retry from the pass screen, so stars already
				// earned stay in the save.
				if (i > 0) Game.Run ("tap Btn_Pass_Retry", "wait 3");
				ScoreOnly (Scores[i]);
				FlightManager.Instance.BonusStarCollected = i == 4;
				int Before = SaveDataManager.Instance.CoinInfo;
				LevelManager.Instance.LevelComplete ();
				Assert.Equal (Stars[i], SaveDataManager.Instance.LevelInfo[1].StarsUnlocked);
				// The coin difference is this attempt's pay: 250 + 12 = 262 with no new star, and
				// 250 + 110 + 18 = 378 with one new star.
				Coins[i] = SaveDataManager.Instance.CoinInfo - Before;
			}
			// 250 base, 110 a new star, a twentieth more on Normal
			Assert.Equal (new[] { 262, 378, 262, 378, 378 }, Coins);
			// After the bonus run all three stars are lit, and the hint says that every star is
			// unlocked.
			Assert.Equal (new[] { "star_on", "star_on", "star_on" }, GameScenes.ResultsStars.StarSprites.Select (Star => Star.spriteName));
			Assert.Contains ("Pass_StarsHint: [FFCA28]Every star of this level unlocked", Game.Run ("show"));
		}
	}

	[Fact]
	public void DifficultyBonusIsATenthOnHardNoneOnEasyAndNoneAfterAChangeInFlight ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			SaveDataManager.Instance.PlaneInfo[0].HasCompletedTraining = true;
			// Hard is chosen in the options before the flight starts, so it counts toward the
			// bonus.
			Game.Run ("tap Popup_Message", "tap Btn_Options", "tap Opt_DifficultyHard", "tap Btn_Options_Back", "tap Btn_Play", "wait 1", "tap Level_1", "tap Btn_Fly", "wait 3");
			LevelManager.Instance.LevelComplete ();
			// 470 and a tenth of it
			Assert.Equal (517, SaveDataManager.Instance.CoinInfo);
			Assert.Contains ("Pass_Money: +:space:[459F49]$[-]:space:470 / +:space:[459F49]$[-]:space:47 [FFCA28]Hard difficulty bonus[-]", Game.Run ("show"));

			// Switched to Normal in flight: no bonus, and the player is told
			Game.Run ("tap Btn_Pass_Retry", "wait 3");
			// Changing the difficulty through SetButton while flying cancels the bonus for this
			// flight. With no new stars the pay is the 250 base alone, and a popup explains why.
			OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetDifficultyNormal, true);
			LevelManager.Instance.LevelComplete ();
			Assert.Equal (517 + 250, SaveDataManager.Instance.CoinInfo);
			Assert.Contains ("Popup_Heading: No difficulty bonus", Game.Run ("show"));

			// The next flight on Normal has its bonus again; Easy has none
			Game.Run ("tap Popup_Message", "tap Btn_Pass_Retry", "wait 3");
			LevelManager.Instance.LevelComplete ();
			// On Normal from the start of the flight the twentieth returns: 250 + 12.
			Assert.Equal (767 + 262, SaveDataManager.Instance.CoinInfo);
			// Easy is set directly on GameManager, so the next completion pays the 250 base with
			// no bonus.
			GameManager.Instance.SetDifficultyLevel (GameManager.DifficultyLevels.Easy);
			Game.Run ("tap Btn_Pass_Retry", "wait 3");
			LevelManager.Instance.LevelComplete ();
			Assert.Equal (1029 + 250, SaveDataManager.Instance.CoinInfo);
		}
	}

	[Fact]
	public void PassengerRunsPayAStageBonusAndFailWhenTimeRunsOutBeforeThreeFlights ()
	{
		// Level 11 takes the twin prop; page 2 is open
		using (GameRun Game = GameRun.Flying (11, 1, Save => { Save.LevelInfo[7].HasCompleted = true; }))
		{
			// Two passenger flights done when the timer runs out
			LevelManager.Instance.ActiveLevelStage = 2;
			// Two passenger flights are done. With the timer expiring before a third, the level
			// fails with the passenger reason.
			TimerManager.Instance.TimeRemaining = 0.5f;
			Game.Run ("wait 1");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Fail));
			Assert.Contains ("Fail_Reason: Not enough passengers transported! Out of time!", Game.Run ("show"));

			// Three flights: complete, with 1500 a flight on top; flown past the level's time, as the added stage time makes it
			Game.Run ("tap Btn_Fail_Retry", "wait 3");
			// A level time of 1 s puts this flight past its time, yet it still earns 2 stars.
			FlightManager.Instance.LoadedLevelPrefab.TotalLevelTime = 1f;
			LevelManager.Instance.ActiveLevelStage = 3;
			TimerManager.Instance.TimeRemaining = 0.5f;
			Game.Run ("wait 1");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Pass));
			// 750 base + 2 stars at 210, a twentieth of that, and 3 x 1500
			Assert.Equal (1170 + 58 + 4500, SaveDataManager.Instance.CoinInfo);
			// The pass line shows 1170 + 4500 = 5,670 with the bonus of 58, a twentieth of 1170
			// rounded down, beside it.
			Assert.Contains ("Pass_Money: +:space:[459F49]$[-]:space:5,670 / +:space:[459F49]$[-]:space:58", Game.Run ("show"));
		}
	}

	[Fact]
	public void OnlyBossLevelsOfferASkipAndOnlyFromTheFifthFail ()
	{
		using (GameRun Game = GameRun.Flying (3, 9, Save => { Save.LevelInfo[3].TotalFails = 3; }))
		{
			// The fourth fail on boss level 3 shows no skip question. The fifth, after a retry,
			// does.
			FlightManager.Instance.OnCrashed ();
			Game.Run ("wait 1");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Fail));
			Assert.False (QuestionPopupManager.Instance.QuestionContainer.activeSelf);
			Game.Run ("tap Btn_Fail_Retry", "wait 3");
			FlightManager.Instance.OnCrashed ();
			Game.Run ("wait 1");
			Assert.True (QuestionPopupManager.Instance.QuestionContainer.activeSelf);
			// Keep playing leaves the level as it was
			Game.Run ("tap Btn_Question_No");
			Assert.False (SaveDataManager.Instance.LevelInfo[3].HasCompleted);
		}
		using (GameRun Game = GameRun.Flying (2, 0, Save => { Save.LevelInfo[1].HasCompleted = true; Save.LevelInfo[2].TotalFails = 4; }))
		{
			// Level 2 is not a boss level, so reaching five fails there brings no question.
			FlightManager.Instance.OnCrashed ();
			Game.Run ("wait 1");
			Assert.True (GameRun.IsOpen (MenuScreenManager.ScreenNames.Fail));
			Assert.Equal (5, SaveDataManager.Instance.LevelInfo[2].TotalFails);
			Assert.False (QuestionPopupManager.Instance.QuestionContainer.activeSelf);
		}
	}

	[Fact]
	public void TheBestPilotRatingAndStarsAreKeptWhenAFlightDoesWorse ()
	{
		using (GameRun Game = GameRun.Flying (1))
		{
			// The first completion with default scoring stores a rating of 100 and logs that the
			// level was not already completed.
			LevelManager.Instance.LevelComplete ();
			Assert.Equal (100, PlayerPrefs.GetInt ("PilotRating_1", -1));
			Assert.Contains ("(Already Completed: False)", GoogleAnalytics.Instance.Hits.Last (Hit => Hit.Contains ("Level Completed")));

			Game.Run ("tap Btn_Pass_Retry", "wait 3");
			ScoreOnly (0.6f);
			// A 60% rerun shows its own rating and no new stars, while the stored best rating and
			// star count stay at 100 and 2.
			LevelManager.Instance.LevelComplete ();
			string Screen = Game.Run ("show");
			Assert.Contains ("Review_Rating: 60%", Screen);
			Assert.Contains ("(0 new!) [55FF33](Score: 60%)", Screen);
			Assert.Equal (100, PlayerPrefs.GetInt ("PilotRating_1", -1));
			Assert.Equal (2, SaveDataManager.Instance.LevelInfo[1].StarsUnlocked);
			Assert.Contains ("(Already Completed: True)", GoogleAnalytics.Instance.Hits.Last (Hit => Hit.Contains ("Level Completed")));
		}
	}
}
