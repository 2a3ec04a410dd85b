using UnityEngine;

/// <summary>
/// Fills its label with a heading and tips chosen by failure reason; the last set assigned through
/// Instance wins if several exist.
/// </summary>
public class DisplayFailTips : MonoBehaviour {
	//Our UILabel component
	private UILabel SelfUILabel;

	//Any scripts can use this script's functions
	public static DisplayFailTips Instance;

	// Use this for initialization
	void Awake() {
		Instance = this; //Make this be the singleton of this script
		//Make sure the UILabel to set is defined
		SelfUILabel = GetComponent<UILabel>();
	}

	//Change the reason text based on the failure reason
	public void SetFailTipsReason(LevelManager.FailureReason FailReason) {
		//Put the default text into the string instead of clearing it to save memory
		SelfUILabel.text = string.Empty;

		//Check which failure reason we have, and assign the corresponding text and hint for the failure condition
		switch (FailReason) {
		// Each case appends to the emptied label, so the heading must come first and the last tip
		// has no trailing newline.
		case LevelManager.FailureReason.Crashed:
			//Add the heading for this section of tips
			SelfUILabel.text += "[FFCA28]Crash Prevention Tips![-]\n";
			
			//The tips that can help prevent crashes
			SelfUILabel.text += "- Lower the throttle early to slowly appropach the runway\n";
			SelfUILabel.text += "- The landing runway lights help judge your landing angle\n";
			SelfUILabel.text += "- Only Sea Planes can land on the water safely\n";
			SelfUILabel.text += "- Lower your landing gear during flight for better control";
			break;
		case LevelManager.FailureReason.TimeUp:
			//Add the heading for this section of tips
			SelfUILabel.text += "[FFCA28]Time Management Tips![-]\n";
			
			//The tips that can help prevent time ups
			SelfUILabel.text += "- Raise your throttle to maximum during flight\n";
			SelfUILabel.text += "- Don't make detours! Follow your GPS directly to the destination\n";
			SelfUILabel.text += "- The landing runway lights help judge your landing angle\n";
			SelfUILabel.text += "- Lower your landing gear during flight for better control";
			break;
		case LevelManager.FailureReason.JeepMissed:
			//Add the heading for this section of tips
			SelfUILabel.text += "[FFCA28]Cargo Dropping Tips![-]\n";
			
			//The tips that can help prevent missed drops
			SelfUILabel.text += "- Look for the orange flare smoke for the drop points\n";
			SelfUILabel.text += "- Unlock the cargo door in preperation for drops\n";
			SelfUILabel.text += "- Drop the cargo within the large red target on the ground\n";
			SelfUILabel.text += "- Each drop point is different, follow your GPS to the next location after each drop\n";
			break;
		// Unknown and any unlisted reason, such as ShotDown, fall back to the crash tips.
		case LevelManager.FailureReason.Unknown:
		default:
			//Add the heading for this section of tips
			SelfUILabel.text += "[FFCA28]Crash Prevention Tips![-]\n";
			
			//The tips that can help prevent crashes
			SelfUILabel.text += "- Lower the throttle early to slowly appropach the runway\n";
			SelfUILabel.text += "- The landing runway lights help judge your landing angle\n";
			SelfUILabel.text += "- Only Sea Planes can land on the water safely\n";
			SelfUILabel.text += "- Lower your landing gear during flight for better control";
			break;
		}
	}
}
