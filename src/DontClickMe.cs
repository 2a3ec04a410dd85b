using System.Collections;
using UnityEngine;

/// <summary>
/// On click, fades in a hint, holds it for two seconds, then fades it out.
/// </summary>
public class DontClickMe : MonoBehaviour {
	//Tween to fade in and out the ui component
	public UITweener DragMessageTween;

	//UILabel to display the message
	public UILabel DragMessageLabel;

	//Anonymous delegate function for fading out the message
	private EventDelegate DragWaitDel;



	/// <summary>
	/// One delegate instance is kept so the same object can be added and later removed from the
	/// tween.
	/// </summary>
	void Awake() {
		//Store the anonymous delegate
		DragWaitDel = new EventDelegate(StartWaitingForFade);
	}



	//Function for when the object is clicked. Bind in editor
	private void OnClick() {
		//Add the message to display
		DragMessageLabel.text = "[FFFFFF]Drag the slider to change the quality![-]";

		//Put the anonymous delegate to notify when the fade in tween has finished and stored the delegate. This will pause the tween
		DragMessageTween.AddOnFinished(DragWaitDel);

		//Fade the message
		DragMessageTween.PlayForward();
	}

	//Handle the anonymous delegate
	private void StartWaitingForFade() {
		//Wait for some time for the player to read the message
		StartCoroutine(WaitToFadeOut());
	}

	//Handle the delay before fading out
	private IEnumerator WaitToFadeOut() {
		//Wait for a second
		yield return new WaitForSeconds(2);

		//Remove the anonymous delegate
		DragMessageTween.RemoveOnFinished(DragWaitDel);

		//Now fade out the tween
		DragMessageTween.PlayReverse();
	}
}
