using UnityEngine;

/// <summary>
/// Shows a message with a heading and a button text; a tap on the message closes it. A new
/// message replaces the one showing.
/// </summary>
public class MessagePopupHandler : MonoBehaviour {
	//Singleton
	public static MessagePopupHandler Instance;

	//Popup container, the object tapped to close it
	public GameObject MessageContainer;

	public UILabel HeadingLabel, TextLabel, ButtonLabel;

	private bool PauseStateBeforeMessage;
	/// <summary>
	/// Set while a shown message paused the game, so Close only changes the pause state then.
	/// </summary>
	private bool WantedPauseStateChange;

	void Awake(){
		Instance = this;
	}

	/// <summary>
	/// PauseUntilDismiss pauses the game until the message is closed, then restores the pause
	/// state from before, as FeedbackPopupHandler does.
	/// </summary>
	public void SetValues(string Heading, string Text, string Button, bool PauseUntilDismiss = false){
		HeadingLabel.text = Heading;
		TextLabel.text = Text;
		ButtonLabel.text = Button;

		MessageContainer.SetActive(true);

		// A message replacing one that already paused keeps the state from before the first.
		if(PauseUntilDismiss && !WantedPauseStateChange){
			PauseStateBeforeMessage = GameManager.Instance.IsPaused;
			GameManager.Instance.TogglePause(true);
			WantedPauseStateChange = true;
		}
	}

	public void Close(){
		MessageContainer.SetActive(false);

		if(WantedPauseStateChange){
			GameManager.Instance.TogglePause(PauseStateBeforeMessage);
			WantedPauseStateChange = false;
		}
	}
}
