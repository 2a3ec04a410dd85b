/*
 * Shows the end-of-flight review: it turns the score into a whole percentage, lists each feedback
 * line under a level-numbered title, and keeps the best rating per level in PlayerPrefs. OnEnable
 * makes the enabled instance the shared Instance.
 */
using UnityEngine;

public class FlightReview : MonoBehaviour
{
	public static FlightReview Instance;
	public UILabel FlightReviewTitle, PilotRatingTitle, BlueLabelTitle, PilotRatingLabel, FeedbackLabel;
	
	void OnEnable()
	{
		Instance = this;
	}
	
	public void UpdateValues (BetterList<string> Feedback, float Score = 0f)
	{
		// Rounds to the nearest percent, so a score of 0.875 gives 88 and the label reads "88%".
		int PilotRating = Mathf.RoundToInt (Score*100f);
		if (PilotRatingLabel != null)
		{
			PilotRatingLabel.text = PilotRating.ToString () + "%";
		}
		FlightReviewTitle.text = "Pilot Flight Review (Level " + LevelManager.Instance.ActiveLevelID + ")";
		string MessageLabel = string.Empty;
		foreach (string FeedbackItem in Feedback)
		{
			MessageLabel += ("- " + FeedbackItem + "\n");
		}
		FeedbackLabel.text = "[000000]" + MessageLabel + "[-]";
		
		if (PilotRatingLabel != null)
		{
			// An unsaved level reads as -1, so even a first 0% result beats it and is stored.
			// Nothing is stored when there is no rating label.
			int BestPilotRating = PlayerPrefs.GetInt ("PilotRating_" + LevelManager.Instance.ActiveLevelID, -1);
			if (PilotRating > BestPilotRating)
			{
				PlayerPrefs.SetInt ("PilotRating_" + LevelManager.Instance.ActiveLevelID, PilotRating);
			}
		}
	}
}
