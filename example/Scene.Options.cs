using System.Collections.Generic;
using UnityEngine;

// Options and sound: the options screen's buttons, grouped as the settings are, its scroll bar, the
// quality hint and the stats label; the sound sources; the world objects that quality levels turn off.
public static partial class GameScenes
{
	public static UIScrollBar OptionsScrollBar;
	public static UILabel OptionsQualityLabel, OptionsDragHint, OptionsStats;

	static partial void BuildOptions ()
	{
		GameObject Root = Screen (MenuScreenManager.ScreenNames.Options);
		Options.EnabledSpriteName = "option_on";
		Options.DisabledSpriteName = "option_off";
		Options.OptionButtonHandlers = new List<OptionHandlerGroups> ();

		Label (Root, "Options_Title", "Options");
		GameObject Back = Button (Root, "Btn_Options_Back", MenuButtonHandler.ButtonActions.OpenScreen);
		Back.GetComponent<MenuButtonHandler> ().TargetScreen = MenuScreenManager.ScreenNames.Intro;
		Label (Back, "Btn_Options_Back_Label", "< Back");

		// Each toggle is its own group
		Label (Root, "Options_NotificationsHeading", "Notifications");
		OptionGroup (Root, false, ("Opt_Notifications", "Notifications", OptionsButtonManager.ButtonAction.ToggleNotifications));
		OptionGroup (Root, false, ("Opt_Vibration", "Vibration", OptionsButtonManager.ButtonAction.ToggleNotificationsVibration));
		OptionGroup (Root, false, ("Opt_NotificationSound", "Notification sound", OptionsButtonManager.ButtonAction.ToggleNotificationsSound));

		Label (Root, "Options_SoundHeading", "Sound");
		OptionGroup (Root, false, ("Opt_Sound", "Sound", OptionsButtonManager.ButtonAction.ToggleSound));
		OptionGroup (Root, false, ("Opt_Music", "Music", OptionsButtonManager.ButtonAction.ToggleSoundMusic));
		OptionGroup (Root, false, ("Opt_Effects", "Effects", OptionsButtonManager.ButtonAction.ToggleSoundEffects));
		OptionGroup (Root, false, ("Opt_BatterySave", "Battery save", OptionsButtonManager.ButtonAction.ToggleBatterySave));

		// Quality: one of three; a tap on its label shows the drag hint
		OptionsQualityLabel = Label (Root, "Options_QualityLabel", "Quality");
		DontClickMe Hint = OptionsQualityLabel.gameObject.AddComponent<DontClickMe> ();
		OptionsDragHint = Label (Root, "Options_DragHint");
		OptionsDragHint.alpha = 0f;
		TweenAlpha HintTween = OptionsDragHint.gameObject.AddComponent<TweenAlpha> ();
		HintTween.from = 0f;
		HintTween.to = 1f;
		HintTween.duration = 0.3f;
		HintTween.enabled = false;
		Hint.DragMessageLabel = OptionsDragHint;
		Hint.DragMessageTween = HintTween;
		OptionGroup (Root, true,
			("Opt_QualityHigh", "High", OptionsButtonManager.ButtonAction.SetQualityHigh),
			("Opt_QualityMedium", "Medium", OptionsButtonManager.ButtonAction.SetQualityMedium),
			("Opt_QualityLow", "Low", OptionsButtonManager.ButtonAction.SetQualityLow));

		Label (Root, "Options_ControlsHeading", "Controls");
		OptionGroup (Root, true,
			("Opt_Tilt", "Tilt", OptionsButtonManager.ButtonAction.SetTiltControls),
			("Opt_Buttons", "Buttons", OptionsButtonManager.ButtonAction.SetButtonControls));

		Label (Root, "Options_DifficultyHeading", "Difficulty");
		OptionGroup (Root, true,
			("Opt_DifficultyHard", "Hard", OptionsButtonManager.ButtonAction.SetDifficultyHard),
			("Opt_DifficultyNormal", "Normal", OptionsButtonManager.ButtonAction.SetDifficultyNormal),
			("Opt_DifficultyEasy", "Easy", OptionsButtonManager.ButtonAction.SetDifficultyEasy));

		// Lifetime stats, refreshed each time the screen opens
		OptionsStats = Label (Root, "Options_Stats");
		OptionsStats.gameObject.AddComponent<DisplayPlayerStats> ();

		// The scroll bar beside the list; near its end logs the scroll once an opening
		OptionsScrollBar = Add<UIScrollBar> (Root, "Options_ScrollBar");
		OptionsScrollDownAnalytics ScrollAnalytics = OptionsScrollBar.gameObject.AddComponent<OptionsScrollDownAnalytics> ();
		ScrollAnalytics.SelfScrollBar = OptionsScrollBar;
		EventDelegate.Add (OptionsScrollBar.onChange, ScrollAnalytics.ScrollValueChanged);

		// One source a sound, as the editor holds them, each with a silent placeholder clip of the
		// sound's length (seconds)
		float[] ClipLengths = { 120f, 3f, 2f, 2f, 2f, 1.5f, 2f, 2f, 3f, 2f, 2f, 2f, 4f, 3f, 4f };
		Sound.Sources = new List<AudioSource> ();
		foreach (SoundManager.SoundList Name in System.Enum.GetValues (typeof (SoundManager.SoundList)))
		{
			AudioSource Source = Add<AudioSource> (Sound.gameObject, "Sound_" + Name);
			// The menu music starts with the scene and loops
			Source.playOnAwake = Name == SoundManager.SoundList.MenuMusic;
			Source.loop = Name == SoundManager.SoundList.MenuMusic;
			Source.clip = new AudioClip ("sound_" + Name, ClipLengths[(int)Name]);
			Sound.Sources.Add (Source);
		}
		Sound.ChatterClips = new List<AudioClip> ();
		for (int i = 0; i < 4; i++)
		{
			Sound.ChatterClips.Add (new AudioClip ("chatter_" + i, 3f + i));
		}

		// World details that lower quality levels switch off
		GameObject Details = Obj (World, "QualityDetails");
		Game.MidHighQualityOnly.Add (Obj (Details, "Detail_Trees"));
		Game.MidHighQualityOnly.Add (Obj (Details, "Detail_Buildings"));
		Game.HighQualityOnly.Add (Obj (Details, "Detail_Clouds"));
		Game.HighQualityOnly.Add (Obj (Details, "Detail_WaterReflections"));
	}

	// One group of option buttons, each a tappable sprite with its caption
	static void OptionGroup (GameObject Parent, bool OnlyOneActive, params (string Name, string Caption, OptionsButtonManager.ButtonAction Action)[] Buttons)
	{
		OptionHandlerGroups Group = new OptionHandlerGroups ();
		Group.OnlyAllowOneActive = OnlyOneActive;
		foreach (var B in Buttons)
		{
			UISprite Background = Sprite (Parent, B.Name, Options.DisabledSpriteName);
			Label (Background.gameObject, B.Name + "_Label", B.Caption);
			OptionsButtonHandler Handler = Background.gameObject.AddComponent<OptionsButtonHandler> ();
			Handler.CurrentButtonAction = B.Action;
			Group.OptionButtonHandlers.Add (Handler);
		}
		Options.OptionButtonHandlers.Add (Group);
	}
}
