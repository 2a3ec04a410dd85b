using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static TutorialManager Tutorials { get { return TutorialManager.Instance; } }

	// A new player at the start of training, controls not chosen yet
	static GameRun InTraining ()
	{
		GameRun Game = GameRun.Started ();
		Game.Run ("tap Popup_Message", "tap Btn_Play", "wait 1", "tap Level_1", "tap Btn_Fly", "wait 3");
		return Game;
	}

	// The headings of the message boxes that can be seen now
	static List<string> Shown (GameRun Game)
	{
		return Game.Run ("show").Split ('\n').Where (Line => Line.StartsWith ("MessageBox_") && Line.Contains ("_Heading: "))
			.Select (Line => Line.Substring (Line.IndexOf (": ") + 2).Replace ("[FF8800]", "").Replace ("[-]", "").Trim ()).ToList ();
	}

	// Runs the commands, then waits Seconds, noting each heading as it first shows
	static void Watch (GameRun Game, List<string> Seen, float Seconds, params string[] Commands)
	{
		Game.Run (Commands);
		for (float Waited = 0f; Waited < Seconds; Waited += 0.25f)
		{
			Game.Run ("wait 0.25");
			foreach (string Heading in Shown (Game))
			{
				if (Seen.Count == 0 || Seen[Seen.Count - 1] != Heading) Seen.Add (Heading);
			}
		}
	}

	[Fact]
	public void ANewPlayersTrainingWaitsForControlsThenLeadsStepByStep ()
	{
		using (GameRun Game = InTraining ())
		{
			// Control selection first; the tutorials wait for it
			Assert.True (GameScenes.Screen (MenuScreenManager.ScreenNames.ControlSelection).activeSelf);
			Assert.True (Tutorials.IsTutorialsPaused);
			Game.Run ("wait 2");
			Assert.Empty (Shown (Game));
			Game.Run ("tap Btn_Control_Buttons", "wait 2");
			Assert.Equal (GameManager.ControlModes.Buttons, SaveDataManager.Instance.PlayerSettings.ControlMethod);
			Assert.False (GameScenes.Screen (MenuScreenManager.ScreenNames.ControlSelection).activeSelf);

			// The welcome waits on a dark background for a tap
			Game.Run ("wait 3");
			Assert.Equal (new[] { "Welcome to your first assignment!" }, Shown (Game));
			Assert.True (Game.Find ("DarkBackground"));

			// The light circle on the engine button until the engine runs
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			Assert.Equal (new[] { "Start the engine!" }, Shown (Game));
			Assert.False (Game.Find ("DarkBackground"));
			Assert.Equal (Game.Find ("Btn_Engine").transform, Tutorials.LightCircle.leftAnchor.target);
			Assert.Equal (Vector3.one, Tutorials.LightCircle.transform.localScale);
			Game.Run ("tap Btn_Engine", "wait 0.5");
			Assert.Empty (Shown (Game));
			Assert.Equal (Vector3.zero, Tutorials.LightCircle.transform.localScale);

			// The hand moves on the throttle until it is at 80%
			Game.Run ("wait 1");
			Assert.Equal (new[] { "Increase throttle" }, Shown (Game));
			Assert.Equal (Game.Find ("Lever_Throttle").transform, Tutorials.HandPointer.leftAnchor.target);
			HashSet<float> HandPlaces = new HashSet<float> ();
			for (int i = 0; i < 5; i++)
			{
				HandPlaces.Add (Tutorials.HandPointer.transform.localPosition.y);
				Game.Run ("wait 0.1");
			}
			Assert.True (HandPlaces.Count > 3);
			Assert.True (Tutorials.HandPointerTween.to.y > Tutorials.HandPointerTween.from.y);
						Game.Run ("drag Lever_Throttle 0 100", "wait 0.5");
			Assert.Equal (new[] { "Increase throttle" }, Shown (Game));
			Game.Run ("drag Lever_Throttle 0 100", "wait 0.5");
			Assert.Empty (Shown (Game));

			// And so on through take-off and landing, each after the last was done
			List<string> Seen = new List<string> ();
			Watch (Game, Seen, 6f);
			Watch (Game, Seen, 6f, "press Joystick", "drag Joystick 0 -40");
			Watch (Game, Seen, 22f, "release Joystick");
			Watch (Game, Seen, 5f, "press Joystick", "drag Joystick 0 30");
			Watch (Game, Seen, 20f, "release Joystick", "drag Lever_Throttle 0 -200");
			Assert.Equal (new[] { "Pull back the joystick!", "Reach an altitude of 200FT", "Follow the minimap!", "Camera angles!", "Want to speed up the flight?",
				"Target altitude!", "Prepare for landing!", "Reduce throttle!", "Slowly reduce altitude!", "Stop on the runway!!" }, Seen);
			Assert.True (SaveDataManager.Instance.PlaneInfo[0].HasCompletedTraining);
		}
	}

	[Fact]
	public void AutoHideMessagesCloseAndPausingOnesEaseTimeAndAControlsChangeRestartsTheJoystickStep ()
	{
		using (GameRun Game = InTraining ())
		{
			Game.Run ("tap Btn_Control_Buttons", "wait 2", "tap Btn_TutorialContinue", "wait 1", "tap Btn_Engine", "wait 1.5", "drag Lever_Throttle 0 200", "wait 1.5");
			Assert.Equal (new[] { "Pull back the joystick!" }, Shown (Game));
			Assert.Equal (Game.Find ("Joystick").transform, Tutorials.HandPointer.leftAnchor.target);

			// Tilt instead: the same step with the tilt frames, and back
			OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetTiltControls, true);
			Game.Run ("wait 1.5");
			Assert.Equal (new[] { "Tilt back your device!" }, Shown (Game));
			Assert.True (Tutorials.MultiFrameAnimation.enabled);
			Assert.Equal ("tiltframe", Tutorials.MultiFrameAnimation.namePrefix);
			OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.SetButtonControls, true);
			Game.Run ("wait 1.5");
			Assert.Equal (new[] { "Pull back the joystick!" }, Shown (Game));
			Assert.False (Tutorials.MultiFrameAnimation.enabled);

			// Up to 200FT, where the minimap message pauses the game for a while
			Game.Run ("press Joystick", "drag Joystick 0 -40");
			for (int i = 0; i < 80 && !Shown (Game).Contains ("Follow the minimap!"); i++) Game.Run ("wait 0.25");
			Game.Run ("release Joystick", "wait 1");
			Assert.InRange (Time.timeScale, 0.01f, 0.99f);
			Game.Run ("wait 1.5");
			Assert.Equal (0f, Time.timeScale);
			Assert.Equal (new[] { "Follow the minimap!" }, Shown (Game));
			// It closes by itself after 4 s, and time comes back
			Game.Run ("wait 1.75");
			Assert.Empty (Shown (Game));
			Game.Run ("wait 2.5");
			Assert.Equal (1f, Time.timeScale);
			Game.Run ("wait 2");
			Assert.Equal (new[] { "Camera angles!" }, Shown (Game));
			Game.Run ("wait 4.5");
			Assert.Empty (Shown (Game));
			Assert.Equal (1f, Time.timeScale);
		}
	}

	[Fact]
	public void LeavingOrRetryingALevelResetsItsTutorials ()
	{
		using (GameRun Game = GameRun.Flying ())
		{
			Assert.Equal (new[] { "Further Training!" }, Shown (Game));
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			Assert.Equal (new[] { "Taxi the plane up the runway!", "Start the engine" }, Shown (Game));

			Game.Run ("tap Btn_Pause", "tap Btn_Retry", "wait 3");
			Assert.Equal (new[] { "Further Training!" }, Shown (Game));
			Assert.True (Game.Find ("DarkBackground"));

			Game.Run ("tap Btn_TutorialContinue", "wait 1", "tap Btn_Pause", "tap Btn_Quit", "wait 1");
			Assert.All (Tutorials.MessageDataList, Box => Assert.False (Box.FullyShown));
			Game.Run ("tap Level_1", "tap Btn_Fly", "wait 3");
			Assert.Equal (new[] { "Further Training!" }, Shown (Game));
		}
	}

	[Fact]
	public void AStageMovesOnOnlyWhenItsShownMessageIsHiddenWithItsCallback ()
	{
		using (GameRun Game = InTraining ())
		{
			Game.Run ("tap Btn_Control_Buttons", "wait 2");
			// Box 1 has not been shown: nothing to hide, the welcome stays
			Assert.False (Tutorials.HideMessage (1));
			Game.Run ("wait 1");
			Assert.Equal (new[] { "Welcome to your first assignment!" }, Shown (Game));

			// A shown message hides once, so the stage moves on by one
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			Assert.True (Tutorials.HideMessage (1));
			Assert.False (Tutorials.HideMessage (1));
			Game.Run ("wait 1.5");
			Assert.Equal (new[] { "Increase throttle" }, Shown (Game));

			// Hidden without its callback, the same step shows again
			Tutorials.HideAllMessages (false);
			Assert.False (Tutorials.MessageDataList[1].FullyShown);
			Game.Run ("wait 2");
			Assert.Equal (new[] { "Increase throttle" }, Shown (Game));
			Assert.True (Tutorials.MessageDataList[1].FullyShown);
		}
	}

	[Fact]
	public void StagesWithNothingToWaitForMoveOnOnce ()
	{
		// Level 1 at normal time speed: nothing to restore before landing
		using (GameRun Game = GameRun.Flying ())
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 1", "tap Btn_Engine", "wait 3", "drag Lever_Throttle 0 120", "wait 9", "drag Lever_Throttle 0 -200", "wait 3",
				"tap Btn_DrivingGear", "wait 3", "drag Lever_Throttle 0 200", "wait 6", "drag Lever_Throttle 0 -200", "wait 3", "tap Btn_DrivingGear", "wait 3",
				"drag Lever_Throttle 0 200", "wait 3", "press Joystick", "drag Joystick 0 -40");
			List<string> Seen = new List<string> ();
			Watch (Game, Seen, 25f, "wait 6", "release Joystick");
			Assert.Equal (new[] { "Follow your GPS!", "Target altitude!", "Prepare for landing!", "Reduce throttle!" }, Seen);
		}
		// Level 15 with the plane stopped by the boat: the rescue runs once
		using (GameRun Game = GameRun.Flying (15, 2, Save => { Save.LevelInfo[11].HasCompleted = true; }))
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 1");
			FlightManager.Instance.CurrentTargetDestination = FlightManager.Instance.FlightHandlerList[2].SelfRigidbody.transform.position;
			Game.Run ("wait 8");
			Assert.Equal (new[] { "Passenger rescued!" }, Shown (Game));
			Assert.Equal (2, LevelManager.Instance.ActiveLevelStage);
		}
	}

	[Fact]
	public void AutoHideCountsRealTimeSoMessagesCloseEvenWhilePaused ()
	{
		using (GameRun Game = GameRun.Flying (3, 9))
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 0.75");
			Assert.Equal (new[] { "Airdrop" }, Shown (Game));
			Game.Run ("wait 4");
			Assert.Equal (new[] { "Airdrop" }, Shown (Game));
			Game.Run ("wait 1.5");
			Assert.Equal (new[] { "More details in the air!" }, Shown (Game));

			Game.Run ("tap Btn_Pause");
			Assert.Equal (0f, Time.timeScale);
			Game.Run ("wait 5.5");
			Assert.Empty (Shown (Game));
			// The next step waits for the plane to be in the air
			Game.Run ("tap Btn_Resume", "wait 3");
			Assert.Empty (Shown (Game));
		}
	}

	[Fact]
	public void APausingMessageEasesTimeToAStopAndBackToDoubleSpeed ()
	{
		using (GameRun Game = GameRun.Flying ())
		{
			Game.Run ("tap Btn_TutorialContinue", "wait 1", "tap Btn_DoubleSpeed");
			Assert.Equal (2f, Time.timeScale);
			// Raising the throttle to the middle pauses the game
			Game.Run ("tap Btn_Engine", "wait 1.25");
			Assert.Equal (new[] { "Taxi the plane up the runway!", "Raise throttle to middle" }, Shown (Game));
			Assert.InRange (Time.timeScale, 0.01f, 0.99f);
			Game.Run ("wait 2");
			Assert.Equal (0f, Time.timeScale);

			Game.Run ("drag Lever_Throttle 0 120", "wait 1");
			Assert.DoesNotContain ("Raise throttle to middle", Shown (Game));
			Assert.InRange (Time.timeScale, 0.01f, 0.99f);
			Game.Run ("wait 2");
			Assert.Equal (2f, Time.timeScale);
		}
	}
}
