using UnityEngine;

/// <summary>
/// Sits on a popup's tappable object (the popup itself, or its yes/no buttons) and passes a tap
/// on to the popup's manager.
/// </summary>
public class PopupTapHandler : MonoBehaviour {
	public enum TapActions{
		CloseMessage,
		CloseReward,
		ClosePlaneUnlocked,
		QuestionYes,
		QuestionNo
	}

	public TapActions Action;

	void OnClick(){
		switch(Action){
		case TapActions.CloseMessage: MessagePopupHandler.Instance.Close(); break;
		case TapActions.CloseReward: RewardNotifyManager.Instance.Close(); break;
		case TapActions.ClosePlaneUnlocked: PlaneUnlockedPopupManager.Instance.Close(); break;
		case TapActions.QuestionYes: QuestionPopupManager.Instance.OnYes(); break;
		case TapActions.QuestionNo: QuestionPopupManager.Instance.OnNo(); break;
		}
	}
}
