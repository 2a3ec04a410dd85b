using UnityEngine;

/// <summary>
/// Sits on a popup's tappable object (the popup itself, or its buttons) and passes a tap
/// on to the popup's manager.
/// </summary>
public class PopupTapHandler : MonoBehaviour {
	public enum TapActions{
		CloseMessage,
		CloseReward,
		ClosePlaneUnlocked,
		CloseInvalidSave,
		QuestionYes,
		QuestionNo
	}

	public TapActions Action;

	void OnClick(){
		switch(Action){
		case TapActions.CloseMessage: MessagePopupHandler.Instance.Close(); break;
		case TapActions.CloseReward: RewardNotifyManager.Instance.Close(); break;
		case TapActions.ClosePlaneUnlocked: PlaneUnlockedPopupManager.Instance.Close(); break;
		case TapActions.CloseInvalidSave: GameManager.Instance.HideInvalidSaveScreen(); break;
		case TapActions.QuestionYes: QuestionPopupManager.Instance.OnYes(); break;
		case TapActions.QuestionNo: QuestionPopupManager.Instance.OnNo(); break;
		}
	}
}
