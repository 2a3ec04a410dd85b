using System;
using UnityEngine;

/// <summary>
/// One tutorial message box and the state TutorialManager keeps on it while showing and hiding.
/// </summary>
[Serializable]
public class MessageData
{
	// The alpha tween on the box itself, which shows and hides it
	public UITweener Tween;
	// The focus widget's tween and its movement, set by the message in the box
	public UITweener FocusTween;
	public UITweener PosTween;

	public UILabel MessageHeading;
	public UILabel MessageDescription;

	public bool MessageInUse;
	public bool TweenInUse;
	public bool WaitingOnHide;
	public bool WaitingOnTweenHide;
	public bool MessageHideRequested;
	public bool FullyShown;

	// Hides itself once CurHideTime reaches HideTime
	public bool AutoHide;
	public float CurHideTime;
	public float HideTime;
}
