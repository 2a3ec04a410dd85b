/*
 * Checks the options screen. Each tap on an Opt_ button changes a setting, applies it to audio,
 * quality, difficulty or controls, marks the button and saves the settings file. Buttons are
 * reached through OptionsButtonManager by their ButtonAction. The analytics hits recorded by
 * GoogleAnalytics show which changes came from a tap. One test restarts on the same DataPath to
 * check that saved settings are applied again, both to the buttons and to the game.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// Looks up the handler for an action so a test can read whether its button is shown as on.
	/// </summary>
	static OptionsButtonHandler Button (OptionsButtonManager.ButtonAction Action)
	{
		return OptionsButtonManager.Instance.FindOptionButtonHandler (Action);
	}

	/// <summary>
	/// Dismisses the opening popup, then opens the options screen.
	/// </summary>
	static GameRun OpenOptions (string DataPath = null)
	{
		GameRun Game = GameRun.Started (DataPath);
		Game.Run ("tap Popup_Message", "tap Btn_Options");
		return Game;
	}

	[Fact]
	public void TogglesChangeApplyAndSaveTheirSetting ()
	{
		using (GameRun Game = OpenOptions ())
		{
			AudioSource Music = SoundManager.Instance.GetSource (SoundManager.SoundList.MenuMusic);
			Assert.True (Music.isPlaying);
			Assert.True (Music.volume > 0f);

			// Turning music off saves the setting, swaps the button sprite, silences the music
			// source by volume or mute, and logs one tap event.
			Game.Run ("tap Opt_Music");
			Assert.False (SaveDataManager.Instance.PlayerSettings.SoundMusicEnabled);
			Assert.Equal ("option_off", Game.Find ("Opt_Music").GetComponent<UISprite> ().spriteName);
			Assert.True (Music.volume == 0f || Music.mute);
			Assert.Contains ("event|Manual Tap Events|Music disabled||0", GoogleAnalytics.Instance.Hits);

			// Notifications and vibration are passed on to the OneSignal object.
			Game.Run ("tap Opt_Notifications", "tap Opt_Vibration");
			Assert.False (OneSignal.Subscribed);
			Assert.False (OneSignal.VibrateEnabled);

			// Battery save caps the frame rate at 30, explains itself in a popup and is written to
			// the settings file at once.
			Game.Run ("tap Opt_BatterySave");
			Assert.Equal (30, Application.targetFrameRate);
			Assert.Contains ("Popup_Heading: Battery Save Mode", Game.Run ("show"));
			Assert.Contains ("\"BatterySaveEnabled\": true", File.ReadAllText (SaveDataManager.Instance.GetFilePath (SaveDataManager.SaveDataTypes.SavedData_Settings)));
		}
	}

	[Fact]
	public void OneActiveGroupsSwitchTheOthersOffAndRefuseTurningOff ()
	{
		using (GameRun Game = OpenOptions ())
		{
			// Low quality sets quality level 0, turns the medium button off, hides the first
			// mid/high-only object and sets the follow camera's far clip plane to 10000.
			Game.Run ("tap Opt_QualityLow");
			Assert.Equal (0, QualitySettings.GetQualityLevel ());
			Assert.False (Button (OptionsButtonManager.ButtonAction.SetQualityMedium).IsEnabled);
			Assert.False (GameManager.Instance.MidHighQualityOnly[0].activeSelf);
			Assert.Equal (10000f, CameraFollow.Instance.FollowCamera.farClipPlane);

			// The button already on is refused: nothing changes and nothing is logged
			int Hits = GoogleAnalytics.Instance.Hits.Count;
			// The hit count is taken before this repeat tap, so any logging caused by the tap
			// would show up as a difference.
			Game.Run ("tap Opt_QualityLow");
			Assert.True (Button (OptionsButtonManager.ButtonAction.SetQualityLow).IsEnabled);
			Assert.Equal (Hits, GoogleAnalytics.Instance.Hits.Count);

			// Hard and Easy set the break force multiplier to 50 and 150. Hard also shows a popup,
			// which must be dismissed before the next tap.
			Game.Run ("tap Opt_DifficultyHard");
			Assert.Equal (50f, FlightManager.Instance.BreakForceMultiplier);
			Assert.Contains ("Popup_Heading: Hard Difficulty Mode", Game.Run ("show"));
			Game.Run ("tap Popup_Message", "tap Opt_DifficultyEasy");
			Assert.Equal (150f, FlightManager.Instance.BreakForceMultiplier);

			// Tilt selects accelerometer control and turns the button-control option off.
			Game.Run ("tap Opt_Tilt");
			Assert.Equal (GameManager.ControlModes.Accelerometer, GameManager.Instance.ActiveControlMode);
			Assert.False (Button (OptionsButtonManager.ButtonAction.SetButtonControls).IsEnabled);
		}
	}

	[Fact]
	public void ARestartShowsEveryOptionAsItWasLeft ()
	{
		string DataPath;
		using (GameRun Game = OpenOptions ())
		{
			DataPath = Game.DataPath;
			// The Hard popup is dismissed before tilt is tapped. Quit then ends the run with these
			// settings saved in DataPath.
			Game.Run ("tap Opt_Sound", "tap Opt_QualityHigh", "tap Opt_DifficultyHard", "tap Popup_Message", "tap Opt_Tilt", "quit");
		}
		using (GameRun Game = GameRun.Started (DataPath))
		{
			Assert.False (Button (OptionsButtonManager.ButtonAction.ToggleSound).IsEnabled);
			Assert.True (Button (OptionsButtonManager.ButtonAction.ToggleSoundMusic).IsEnabled);
			Assert.True (Button (OptionsButtonManager.ButtonAction.SetQualityHigh).IsEnabled);
			Assert.False (Button (OptionsButtonManager.ButtonAction.SetQualityMedium).IsEnabled);
			Assert.True (Button (OptionsButtonManager.ButtonAction.SetDifficultyHard).IsEnabled);
			Assert.True (Button (OptionsButtonManager.ButtonAction.SetTiltControls).IsEnabled);
			// The quality level and break force show that the settings reached the game, not only
			// the buttons.
			Assert.Equal (2, QualitySettings.GetQualityLevel ());
			Assert.Equal (50f, FlightManager.Instance.BreakForceMultiplier);
			// Settings applied by the script log no tap events
			Assert.DoesNotContain (GoogleAnalytics.Instance.Hits, Hit => Hit.Contains ("Manual Tap Events"));
		}
	}

	[Fact]
	public void ScrollHintAndStats ()
	{
		using (GameRun Game = OpenOptions ())
		{
			// Down, up and down again reaches the bottom twice within one opening, yet only one
			// hit is logged.
			Game.Run ("drag Options_ScrollBar 0 -400", "drag Options_ScrollBar 0 200", "drag Options_ScrollBar 0 -200");
			Assert.Single (GoogleAnalytics.Instance.Hits, "event|Manual Tap Events|Options Scrolled Bottom||0");
			// Reopening the screen allows one more hit, making two.
			Game.Run ("tap Btn_Options_Back", "tap Btn_Options", "drag Options_ScrollBar 0 400", "drag Options_ScrollBar 0 -400");
			Assert.Equal (2, GoogleAnalytics.Instance.Hits.FindAll (Hit => Hit.Contains ("Options Scrolled Bottom")).Count);

			// Tapping the quality label shows the drag hint, which is visible after one second and
			// faded out three seconds later.
			Game.Run ("tap Options_QualityLabel", "wait 1");
			UIWidget Hint = GameScenes.OptionsDragHint;
			Assert.True (Hint.alpha > 0.9f);
			Game.Run ("wait 3");
			Assert.True (Hint.alpha < 0.1f);

			// A fresh save has no play time and only the starting plane unlocked.
			Assert.Contains ("Play Time:[-] 0d 0h 0m", GameScenes.OptionsStats.text);
			Assert.Contains ("Planes Unlocked:[-] 1", GameScenes.OptionsStats.text);
		}
	}

	[Fact]
	public void AnActionWithNoButtonDoesNothing ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			OptionHandlerGroups Group = OptionsButtonManager.Instance.FindOptionButtonGroup (OptionsButtonManager.ButtonAction.ToggleSound);
			// With the sound group removed, SetButton finds no button, returns false and leaves
			// SoundEnabled as it was.
			OptionsButtonManager.Instance.OptionButtonHandlers.Remove (Group);
			Assert.False (OptionsButtonManager.Instance.SetButton (OptionsButtonManager.ButtonAction.ToggleSound, false));
			Assert.True (SaveDataManager.Instance.PlayerSettings.SoundEnabled);
		}
	}
}
