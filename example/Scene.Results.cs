using System.Collections.Generic;
using UnityEngine;

// Results: the pilot report's judge, the pass screen (money, stars, flight review, passenger comments, a
// positive message, the stars hint), the fail and training-fail screens (short reason and tips) and their
// retry, quit and continue buttons.
public static partial class GameScenes
{
	public static ScoreJudgement ResultsJudge;
	public static FlightReview ResultsReview;
	public static StarAnimationHandler ResultsStars;

	static partial void BuildResults ()
	{
		ResultsJudge = Add<ScoreJudgement> (Managers, "ScoreJudgement");

		// Pass
		GameObject Pass = Screen (MenuScreenManager.ScreenNames.Pass);
		Label (Pass, "Pass_Title", "Level complete!");
		Label (Pass, "Pass_Money").gameObject.AddComponent<DisplayMoneyEarned> ();
		Label (Pass, "Pass_StarsUnlocked").gameObject.AddComponent<DisplayStarsUnlockedLabel> ();

		ResultsStars = Add<StarAnimationHandler> (Pass, "Pass_Stars");
		ResultsStars.UnlockedSpriteName = "star_on";
		ResultsStars.LockedSpriteName = "star_off";
		for (int i = 0; i < 3; i++)
		{
			UISprite Star = Sprite (ResultsStars.gameObject, "Pass_Star_" + (i + 1), "star_off");
			Star.transform.localPosition = new Vector3 (-120 + 120 * i, 0, 0);
			// Each lit star pops in from nothing
			TweenScale Pop = Star.gameObject.AddComponent<TweenScale> ();
			Pop.from = Vector3.zero;
			Pop.to = Vector3.one;
			Pop.duration = 0.3f;
			Pop.enabled = false;
			ResultsStars.StarSprites.Add (Star);
		}

		// The review panel: title, rating and the passengers' comments
		ResultsReview = Add<FlightReview> (Pass, "Pass_FlightReview");
		GameObject Review = ResultsReview.gameObject;
		ResultsReview.FlightReviewTitle = Label (Review, "Review_Title", "Pilot Flight Review");
		ResultsReview.PilotRatingTitle = Label (Review, "Review_RatingTitle", "Pilot rating:");
		ResultsReview.PilotRatingLabel = Label (Review, "Review_Rating");
		ResultsReview.BlueLabelTitle = Label (Review, "Review_FeedbackTitle", "Passenger comments:");
		ResultsReview.FeedbackLabel = Label (Review, "Review_Feedback");
		ResultsJudge.FlightReviewPanel = ResultsReview;

		Label (Pass, "Pass_PassengerFeedback").gameObject.AddComponent<DisplayPassengerFeedback> ();
		DisplayRandomPositiveMessage Positive = Label (Pass, "Pass_PositiveMessage").gameObject.AddComponent<DisplayRandomPositiveMessage> ();
		Positive.PositivePhrases = new List<string> { "Great flying!", "Nicely done, pilot!", "Smooth skies ahead!", "The passengers loved it!", "Another safe arrival!" };
		Label (Pass, "Pass_StarsHint").gameObject.AddComponent<Display5StarsHint> ();

		ResultsButton (Pass, "Btn_Pass_Retry", "Retry", MenuButtonHandler.ButtonActions.RetryLevel);
		ResultsButton (Pass, "Btn_Pass_Continue", "Continue", MenuButtonHandler.ButtonActions.ToLevelSelect);

		// Fail and training fail: the short reason and the tips for it
		GameObject Fail = Screen (MenuScreenManager.ScreenNames.Fail);
		Label (Fail, "Fail_Title", "Level failed!");
		Label (Fail, "Fail_Reason").gameObject.AddComponent<DisplayShortFailureReason> ();
		Label (Fail, "Fail_Tips").gameObject.AddComponent<DisplayFailTips> ();
		ResultsButton (Fail, "Btn_Fail_Retry", "Retry", MenuButtonHandler.ButtonActions.RetryLevel);
		ResultsButton (Fail, "Btn_Fail_Quit", "Quit", MenuButtonHandler.ButtonActions.QuitToMenu);

		// A new player's first fail may be in training, before the fail screen has ever opened, so this
		// screen has its own reason and tips labels
		GameObject TrainingFail = Screen (MenuScreenManager.ScreenNames.TrainingFail);
		Label (TrainingFail, "TrainingFail_Title", "Training failed!");
		Label (TrainingFail, "TrainingFail_Text", "Don't give up, pilot! Every pilot crashes in training, try again.");
		Label (TrainingFail, "TrainingFail_Reason").gameObject.AddComponent<DisplayShortFailureReason> ();
		Label (TrainingFail, "TrainingFail_Tips").gameObject.AddComponent<DisplayFailTips> ();
		ResultsButton (TrainingFail, "Btn_TrainingFail_Retry", "Retry training", MenuButtonHandler.ButtonActions.RetryLevel);
		ResultsButton (TrainingFail, "Btn_TrainingFail_Quit", "Quit", MenuButtonHandler.ButtonActions.QuitToMenu);
	}

	// A button with its caption
	static GameObject ResultsButton (GameObject Parent, string Name, string Caption, MenuButtonHandler.ButtonActions Action)
	{
		GameObject NewButton = Button (Parent, Name, Action);
		Label (NewButton, Name + "_Text", Caption);
		return NewButton;
	}
}
