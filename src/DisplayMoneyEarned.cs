using UnityEngine;

/// <summary>
/// Shows the base money and, when positive, the difficulty bonus as separate lines.
/// </summary>
public class DisplayMoneyEarned : MonoBehaviour {
	//Our UILabel component
	private UILabel SelfUILabel;

	//Any scripts can use this script's functions properties
	public static DisplayMoneyEarned Instance;

	// Use this for initialization
	void Awake() {
		Instance = this; //Make this be the singleton of this script
		//Make sure the UILabel to set is defined
		SelfUILabel = GetComponent<UILabel>();
	}

	//Change the text to show the money earned and the difficulty bonus
	public void SetMoneyEarned(int MoneyEarned, int BonusMoney) {
		// Stays empty for any difficulty not listed, leaving the bonus line reading " difficulty
		// bonus".
		string DifficultyText = string.Empty;
		switch (SaveDataManager.Instance.PlayerSettings.DifficultyLevel) {
			case GameManager.DifficultyLevels.Hard:
				DifficultyText = "Hard";
				break;
			case GameManager.DifficultyLevels.Normal:
				DifficultyText = "Normal";
				break;
			case GameManager.DifficultyLevels.Easy:
				DifficultyText = "Easy";
				break;
		}

		//Subtract the bonus amount
		if(BonusMoney > 0) {
			// MoneyEarned arrives with the bonus included; e.g. 1,200 with a 200 bonus shows 1,000
			// then 200.
			MoneyEarned -= BonusMoney;
		}

		//Set the text
		SelfUILabel.text = "+:space:[459F49]$[-]:space:"+MoneyEarned.ToString("N0");
		if(BonusMoney > 0) {
			SelfUILabel.text += "\n+:space:[459F49]$[-]:space:"+BonusMoney.ToString("N0") +
				" [FFCA28]"+DifficultyText+" difficulty bonus[-]";
		}
	}
}
