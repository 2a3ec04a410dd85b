using UnityEngine;

// Save data, start-up and popups: the top bar totals, the popups over the screens, the invalid-save
// screen, the feedback overlay and the map chunks.
public static partial class GameScenes
{
	public static MessagePopupHandler Messages;
	public static QuestionPopupManager Questions;
	public static RewardNotifyManager Rewards;
	public static PlaneUnlockedPopupManager PlaneUnlocked;
	public static FeedbackPopupHandler Feedback;
	public static MapChunkManager MapChunks;

	static partial void BuildSaveAndPopups ()
	{
		// Top bar totals
		Coins.CoinLabel = Label (TopBar, "TopBar_Coins", "0");
		Game.TotalStarsHandler = Label (TopBar, "TopBar_Stars").gameObject.AddComponent<TotalStarsHandler> ();
		Game.TotalRingsHandler = Label (TopBar, "TopBar_Rings").gameObject.AddComponent<TotalRingsHandler> ();
		// The coin pack on sale beside the cash total, priced by the store
		IAB_PriceHandler CoinPack = Label (TopBar, "TopBar_CoinPack_Price").gameObject.AddComponent<IAB_PriceHandler> ();
		Game.PriceHandlers.Add (CoinPack);

		// Shown over everything when a save file cannot be read, closed with its button
		Game.InvalidSaveScreen = Obj (UiRoot, "InvalidSaveScreen", false);
		Label (Game.InvalidSaveScreen, "InvalidSave_Heading", "Save data damaged!");
		Label (Game.InvalidSaveScreen, "InvalidSave_Text", "Part of your saved progress could not be read.\nIt has been kept as it was and nothing will be saved over it; restart the game to try again.");
		Label (Popup (Game.InvalidSaveScreen, "Btn_InvalidSave_Close", PopupTapHandler.TapActions.CloseInvalidSave, true), "InvalidSave_Close", "Continue");

		// The world map, off until the game has started up
		MapChunks = Add<MapChunkManager> (Managers, "MapChunkManager");
		for (int i = 0; i < 4; i++)
		{
			GameObject Chunk = Obj (World, "MapChunk_" + i, false);
			Chunk.transform.position = new Vector3 ((i % 2) * 2000 - 1000, 0, (i / 2) * 2000 - 1000);
			MapChunks.MapChunks.Add (Chunk);
		}

		// Feedback overlay, closed with its button
		Feedback = Add<FeedbackPopupHandler> (Managers, "FeedbackPopupHandler");
		Feedback.MessageContainer = Sprite (UiRoot, "Popup_Feedback", "popup_bg").gameObject;
		Label (Feedback.MessageContainer, "Feedback_Heading", "Give feedback");
		Label (Feedback.MessageContainer, "Feedback_Text", "Found a bug or have an idea? Write to us at feedback@example.com!");
		Label (Button (Feedback.MessageContainer, "Btn_Feedback_Close", MenuButtonHandler.ButtonActions.CloseFeedback), "Feedback_Close", "Close");
		Feedback.MessageContainer.SetActive (false);

		// Message popup: a tap anywhere on it closes it
		Messages = Add<MessagePopupHandler> (Managers, "MessagePopupHandler");
		Messages.MessageContainer = Popup (UiRoot, "Popup_Message", PopupTapHandler.TapActions.CloseMessage);
		Messages.HeadingLabel = Label (Messages.MessageContainer, "Popup_Heading");
		Messages.TextLabel = Label (Messages.MessageContainer, "Popup_Text");
		Messages.ButtonLabel = Label (Messages.MessageContainer, "Popup_Button");

		// Question popup: yes and no buttons
		Questions = Add<QuestionPopupManager> (Managers, "QuestionPopupManager");
		Questions.RateGameURL = "https://example.com/store/flight-game";
		Questions.QuestionContainer = Sprite (UiRoot, "Popup_Question", "popup_bg").gameObject;
		Questions.HeadingLabel = Label (Questions.QuestionContainer, "Question_Heading");
		Questions.TextLabel = Label (Questions.QuestionContainer, "Question_Text");
		Questions.YesLabel = Label (Popup (Questions.QuestionContainer, "Btn_Question_Yes", PopupTapHandler.TapActions.QuestionYes, true), "Question_Yes");
		Questions.NoLabel = Label (Popup (Questions.QuestionContainer, "Btn_Question_No", PopupTapHandler.TapActions.QuestionNo, true), "Question_No");
		Questions.QuestionContainer.SetActive (false);

		// Reward popup (push notification rewards)
		Rewards = Add<RewardNotifyManager> (Managers, "RewardNotifyManager");
		Rewards.CoinsSpriteName = "coins_pile";
		Rewards.RewardContainer = Popup (UiRoot, "Popup_Reward", PopupTapHandler.TapActions.CloseReward);
		Label (Rewards.RewardContainer, "Reward_Heading", "Reward!");
		Rewards.RewardSprite = Sprite (Rewards.RewardContainer, "Reward_Icon");
		Rewards.BadgeLabel = Label (Rewards.RewardContainer, "Reward_Badge");
		Rewards.RewardLabel = Label (Rewards.RewardContainer, "Reward_Text");
		Label (Rewards.RewardContainer, "Reward_Continue", "Tap to continue!");

		// Plane bought popup
		PlaneUnlocked = Add<PlaneUnlockedPopupManager> (Managers, "PlaneUnlockedPopupManager");
		PlaneUnlocked.PopupContainer = Popup (UiRoot, "Popup_PlaneUnlocked", PopupTapHandler.TapActions.ClosePlaneUnlocked);
		Label (PlaneUnlocked.PopupContainer, "PlaneUnlocked_Heading", "Plane unlocked!");
		PlaneUnlocked.PlaneIconSprite = Sprite (PlaneUnlocked.PopupContainer, "PlaneUnlocked_Icon");
		PlaneUnlocked.PlaneNameLabel = Label (PlaneUnlocked.PopupContainer, "PlaneUnlocked_Name");
		Label (PlaneUnlocked.PopupContainer, "PlaneUnlocked_Continue", "Tap to continue!");
	}

	// A tappable popup part with its background; a popup root starts closed
	static GameObject Popup (GameObject Parent, string Name, PopupTapHandler.TapActions Action, bool Active = false)
	{
		UISprite Background = Sprite (Parent, Name, Active ? "button" : "popup_bg");
		Background.gameObject.AddComponent<PopupTapHandler> ().Action = Action;
		Background.gameObject.SetActive (Active);
		return Background.gameObject;
	}
}
