using UnityEngine;

/// <summary>
/// Shows the new star count and the score as a rounded percentage, e.g. 0.856 shows 86%.
/// </summary>
public class DisplayStarsUnlockedLabel : MonoBehaviour {
	//Our UILabel component
	private UILabel SelfUILabel;

	//Any scripts can use this script's functions
	public static DisplayStarsUnlockedLabel Instance;

	// Use this for initialization
	void Awake() {
		Instance = this; //Make this be the singleton of this script
		//Make sure the UILabel to set is defined
		SelfUILabel = GetComponent<UILabel>();
	}

	//Show the stars unlocked message
	public void SetDisplayStarsUnlocked(int TotalNew, float Score) {
		//Set the text to say the total stars unlocked this session with the score percentage
		SelfUILabel.text = "Stars Unlocked!\n[c][FF8800]("+TotalNew.ToString()+" new!) [55FF33](Score: "+Mathf.RoundToInt(Score*100).ToString()+"%)[-][/c]";
	}
}
