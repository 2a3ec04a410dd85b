// Stand-in for the NGUI user-interface kit: tweens (UITweener, TweenAlpha, TweenScale, TweenPosition).
// A tween runs while enabled: each frame it moves its factor towards the end of its direction, sets its
// value from the factor, and at the end disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweens: timing, direction and the finished callbacks.
/// </summary>
public abstract class UITweener : MonoBehaviour {
	/// <summary>
	/// The tween whose onFinished is running.
	/// </summary>
	public static UITweener current;

	public float duration = 1f;
	public float delay = 0f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float Factor;
	float Direction = 1f;
	float DelayLeft;
	bool Started;

	// Protected so that the engine finds it on the subclasses.
	protected void Update() {
		float Delta = Time.unscaledDeltaTime;
		if(!Started) {
			Started = true;
			DelayLeft = delay;
		}
		if(DelayLeft > 0f) {
			DelayLeft -= Delta;
			if(DelayLeft > 0f) return;
			Delta = -DelayLeft;
			DelayLeft = 0f;
		}

		Factor += (duration > 0f ? Delta / duration : 1f) * Direction;
		bool Finished = Direction > 0f ? Factor >= 1f : Factor <= 0f;
		Factor = Mathf.Clamp01(Factor);
		Sample(Factor);
		if(!Finished) return;

		enabled = false;
		UITweener Before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = Before;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool Forward) {
		Direction = Forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Puts the tween back at the start of its current direction and applies that value.
	/// </summary>
	public void ResetToBeginning() {
		Started = false;
		Factor = Direction > 0f ? 0f : 1f;
		Sample(Factor);
	}

	public void SetOnFinished(EventDelegate.Callback Del) { EventDelegate.Set(onFinished, Del); }
	public void SetOnFinished(EventDelegate Del) { EventDelegate.Set(onFinished, Del); }
	public void AddOnFinished(EventDelegate Del) { EventDelegate.Add(onFinished, Del); }
	public void RemoveOnFinished(EventDelegate Del) { EventDelegate.Remove(onFinished, Del); }

	/// <summary>
	/// Sets the value for a factor of 0 (from) to 1 (to).
	/// </summary>
	protected abstract void Sample(float Factor);
}

/// <summary>
/// Tweens the alpha of the widget on the same object.
/// </summary>
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	UIWidget Widget;
	float Stored = 1f;

	public float value {
		get {
			if(Widget == null) Widget = GetComponent<UIWidget>();
			return Widget != null ? Widget.alpha : Stored;
		}
		set {
			Stored = value;
			if(Widget == null) Widget = GetComponent<UIWidget>();
			if(Widget != null) Widget.alpha = value;
		}
	}

	protected override void Sample(float Factor) { value = from + (to - from) * Factor; }
}

/// <summary>
/// Tweens the object's local scale.
/// </summary>
public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void Sample(float Factor) { value = from + (to - from) * Factor; }
}

/// <summary>
/// Tweens the object's local position.
/// </summary>
public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	public Vector3 value {
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public void SetStartToCurrentValue() { from = value; }

	protected override void Sample(float Factor) { value = from + (to - from) * Factor; }
}
