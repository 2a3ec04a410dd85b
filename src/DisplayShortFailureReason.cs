using UnityEngine;

/// <summary>
/// Sets a one-line failure reason for the level result screen.
/// </summary>
public class DisplayShortFailureReason : MonoBehaviour {
	//Our UILabel component
	private UILabel SelfUILabel;

	//Any scripts can use this script's functions properties
	public static DisplayShortFailureReason Instance;
	
	// Use this for initialization
	void Awake() {
		Instance = this; //Make this be the singleton of this script
		//Make sure the UILabel to set is defined
		SelfUILabel = GetComponent<UILabel>();
	}
	
	//Change the reason text based on the failure reason
	public void SetShortFailReason(LevelManager.FailureReason FailReason) {
		//Check which failure reason we have
		switch(FailReason) {
			case LevelManager.FailureReason.Crashed:
				SelfUILabel.text = "Crashed!";
				break;
			case LevelManager.FailureReason.TimeUp:
				// Levels 11 and 39 get the passenger wording for a time up.
				if(LevelManager.Instance.ActiveLevelID == 11 || LevelManager.Instance.ActiveLevelID == 39) {
					SelfUILabel.text = "Not enough passengers transported! Out of time!";
				}else{
					SelfUILabel.text = "Ran out of time!";
				}
				break;
			case LevelManager.FailureReason.JeepMissed:
				SelfUILabel.text = "Cargo drop missed the target location!";
				break;
			case LevelManager.FailureReason.ShotDown:
				SelfUILabel.text = "Plane shot down! You didn't reach the target altitude in time!";
				break;
			case LevelManager.FailureReason.Unknown:
			default:
				SelfUILabel.text = "Failed!";
				break;
		}
	}
}
