using UnityEngine;

/// <summary>
/// Shows the feedback overlay, optionally pausing the game and restoring the prior pause state on
/// Close.
/// </summary>
public class FeedbackPopupHandler : MonoBehaviour {
	//Singleton
	public static FeedbackPopupHandler Instance;

	//Overlay container
	public GameObject MessageContainer;

	//Boolean values to keep track states
	private bool PauseStateBeforeMessage;
	/// <summary>
	/// Remembers whether the last Show paused, so Close only changes the pause state then.
	/// </summary>
	private bool WantedPauseStateChange;
	
	
	
	void Awake() {
		//Store the singleton of this script
		Instance = this;
	}

	//The public function for showing the panel
	public void ShowFeedbackPopup(bool PauseUntilDismiss = false) {
		//Make the message container active
		MessageContainer.SetActive(true);

		//Track to see if we are wanting to pause this message
		WantedPauseStateChange = PauseUntilDismiss;
		// The prior pause state is saved before pausing so Close can restore it, not just unpause.
		if(PauseUntilDismiss) {
			//Remember the boolean value of the initial pause state
			PauseStateBeforeMessage = GameManager.Instance.IsPaused;
			
			//Toggle the pause state on
			GameManager.Instance.TogglePause(true);
		}

		//Hide the banner advertisement while the popup is open
		AdMob_Manager.Instance.HideBanner(true);
	}

	//The public function for hiding the panel
	public void Close() {
		//Make the message container inactive
		MessageContainer.SetActive(false);
		
		//Restore the pause state if we only paused for the message
		if(WantedPauseStateChange) {
			GameManager.Instance.TogglePause(PauseStateBeforeMessage);
		}

		//Show the banner advertisement again
		AdMob_Manager.Instance.ShowBanner();
	}
}
