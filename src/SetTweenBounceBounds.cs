using UnityEngine;

/// <summary>
/// Bounces a tutorial arrow back and forth inside the widget it is anchored in, along one axis.
/// </summary>
public class SetTweenBounceBounds : MonoBehaviour
{
	// The tween that moves this widget
	public TweenPosition PositionTween;
	// The widget whose size bounds the bounce, usually the anchored parent
	public UIWidget BoundsWidget;
	// Bounce up and down, else left and right
	public bool IsVertical;

	private UIWidget SelfWidget;
	private bool BounceForward;

	void Awake()
	{
		SelfWidget = GetComponent<UIWidget>();
	}

	// Fits the bounce to the bounds widget's current size, from one end of the room to the other
	public void UpdateBounds()
	{
		if (SelfWidget == null)
			SelfWidget = GetComponent<UIWidget>();

		float Room = IsVertical ? BoundsWidget.height - SelfWidget.height : BoundsWidget.width - SelfWidget.width;
		Room = Mathf.Max(Room, 0f) * .5f;
		Vector3 Axis = IsVertical ? Vector3.up : Vector3.right;

		PositionTween.from = Axis * Room;
		PositionTween.to = -Axis * Room;
	}

	// Starts the bounce from the beginning; it turns at each end until the tween is disabled
	public void PlayTween()
	{
		BounceForward = true;
		PositionTween.SetOnFinished(Bounce);
		PositionTween.PlayForward();
		PositionTween.ResetToBeginning();
	}

	private void Bounce()
	{
		BounceForward = !BounceForward;
		PositionTween.Play(BounceForward);
	}
}
