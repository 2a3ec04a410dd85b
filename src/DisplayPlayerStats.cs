using UnityEngine;

/// <summary>
/// Shows lifetime play time split into days, hours and minutes plus level and plane counts.
/// </summary>
public class DisplayPlayerStats : MonoBehaviour {
	private UILabel SelfUILabel;

	// Use this for initialization
	void Awake() {
		SelfUILabel = GetComponent<UILabel>();
	}

	// Use this for initialization
	void OnEnable() {
		//Make a shortcut to the reference for the player's analytics storage class
		AnalyticsStore Stats = SaveDataManager.Instance.PlayerAnalytics;

		//Time played
		int PlayMinutes = Mathf.FloorToInt((Stats.TotalPlayTime / 60) % 60);
		// TotalPlayTime is in seconds; 93,780 seconds gives 1d 2h 3m, with the modulo keeping
		// hours under 24 and minutes under 60.
		int PlayHours = Mathf.FloorToInt((Stats.TotalPlayTime / 60 / 60) % 24);
		int PlayDays = Mathf.FloorToInt(Stats.TotalPlayTime / 60 / 60 / 24);
		
		//Assemble the stats text together
		string StatsText = string.Empty;
		StatsText += "[4BAC4E]Play Time:[-] "+PlayDays+"d "+PlayHours+"h "+PlayMinutes+"m\n";
		StatsText += "[4BAC4E]Levels Completed:[-] "+Stats.TotalCompleted+"\n";
		StatsText += "[4BAC4E]Levels Failed:[-] "+Stats.TotalFails+"\n";
		StatsText += "[4BAC4E]Planes Unlocked:[-] "+Stats.TotalPlanesUnlocked+"\n";
		
		SelfUILabel.text = StatsText;
	}
}
