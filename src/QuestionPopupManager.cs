using UnityEngine;

/// <summary>
/// Asks the player a yes/no question; yes does what the question asks, no only closes it.
/// </summary>
public class QuestionPopupManager : MonoBehaviour {
	public enum QuestionTypes{
		AskPoorPerformance,
		AskSkipLevel,
		FinalRateGame
	}

	public static QuestionPopupManager Instance;

	public GameObject QuestionContainer;

	public UILabel HeadingLabel, TextLabel, YesLabel, NoLabel;

	// The game's store page, opened by a yes to FinalRateGame.
	public string RateGameURL;

	private QuestionTypes ActiveQuestion;

	void Awake(){
		Instance = this;
	}

	public void SetValues(string Heading, string Text, QuestionTypes Question, string Yes, string No){
		HeadingLabel.text = Heading;
		TextLabel.text = Text;
		YesLabel.text = Yes;
		NoLabel.text = No;
		ActiveQuestion = Question;

		QuestionContainer.SetActive(true);
	}

	public void OnYes(){
		// Closed first, as skipping a level opens another screen.
		Close();

		switch(ActiveQuestion){
		case QuestionTypes.AskPoorPerformance:
			// Goes through the options so the quality buttons show it too; this also saves.
			OptionsButtonManager.Instance.SetButton(OptionsButtonManager.ButtonAction.SetQualityLow, true);
			break;
		case QuestionTypes.AskSkipLevel:
			LevelManager.Instance.SkipLevel(LevelManager.Instance.ActiveLevelID);
			break;
		case QuestionTypes.FinalRateGame:
			Application.OpenURL(RateGameURL);
			break;
		}
	}

	public void OnNo(){
		Close();
	}

	public void Close(){
		QuestionContainer.SetActive(false);
	}
}
