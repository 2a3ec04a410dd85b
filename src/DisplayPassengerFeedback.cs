using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists passenger comments as dash lines, or "No comments!" when none are available.
/// </summary>
public class DisplayPassengerFeedback : MonoBehaviour {
	private UILabel SelfUILabel;

	// Use this for initialization
	void Awake() {
		//Store the specific object label component it's attached to
		SelfUILabel = GetComponent<UILabel>();
	}

	// Use this for initialization
	void OnEnable() {
		//Clear the label to write our messages
		SelfUILabel.text = string.Empty;

		//Look through all the feedback messages that were said by the passengers during the flight
		if(ScoreJudgement.Instance != null && ScoreJudgement.Instance.PassengerFeedback != null && ScoreJudgement.Instance.PassengerFeedback.Count > 0) {
			List<string> FeedbackList = ScoreJudgement.Instance.PassengerFeedback;

			//Check through all passenger messages
			for(int i = 0; i < FeedbackList.Count; i++) {
				//Add the message to the list
				SelfUILabel.text += "- "+FeedbackList[i]+(i+1 < FeedbackList.Count ? "\n" : string.Empty);
			}
		}else{
			//Just leave a warning that no messages were found
			SelfUILabel.text += "No comments!\n\n\n\n";
		}

		//Finalize the color tag to return the color back to normal
		SelfUILabel.text += "[/c]";
	}
}
