// Stand-in for the NGUI user-interface kit: controls and layout (UIProgressBar, UIScrollBar,
// UICenterOnChild, UITable, UISpriteAnimation). Layout moves transforms at once; nothing springs or
// is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A 0..1 value that runs onChange whenever it changes.
/// </summary>
public class UIProgressBar : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float Value;

	public float value {
		get { return Value; }
		set {
			float New = Mathf.Clamp01(value);
			if(New == Value) return;
			Value = New;
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>
/// The bar beside a scroll view; its value is the scroll position, 0 at the start, 1 at the end.
/// </summary>
public class UIScrollBar : UIProgressBar {
	// Pixels a finger drags from one end of the bar to the other; dragging down moves towards 1.
	public float dragLength = 400f;

	void OnDrag(Vector2 delta) {
		value -= delta.y / dragLength;
	}
}

/// <summary>
/// Sits on the container of a scroll view's items (its children). Centring on an item moves the scroll
/// view (scrollView, or else the container's parent) so the item sits where the scroll view first
/// stood, and sets the linked scroll bar to the item's place among its active siblings.
/// </summary>
public class UICenterOnChild : MonoBehaviour {
	public delegate void OnFinishedCallback();

	/// <summary>
	/// Kept for callers; centring here is immediate whatever its strength.
	/// </summary>
	public float springStrength = 8f;

	/// <summary>
	/// Runs each time a centring is done.
	/// </summary>
	public OnFinishedCallback onFinished;

	/// <summary>
	/// The scroll bar that follows the scroll view; set by the scene.
	/// </summary>
	public UIProgressBar scrollBar;

	bool HasHome;
	Vector3 Home;

	// The transform that scrolls: the parent of this object (or this object at the top).
	Transform View { get { return transform.parent != null ? transform.parent : transform; } }

	/// <summary>
	/// Centres on the active item nearest the centre.
	/// </summary>
	public void Recenter() {
		Transform Best = null;
		float BestDistance = float.MaxValue;
		for(int i = 0; i < transform.childCount; i++) {
			Transform Child = transform.GetChild(i);
			if(!Child.gameObject.activeSelf) continue;
			Vector3 Offset = PlaceOf(Child) - CentreOf();
			float Distance = Offset.x * Offset.x + Offset.y * Offset.y;
			if(Distance < BestDistance) {
				BestDistance = Distance;
				Best = Child;
			}
		}
		if(Best != null) CenterOn(Best);
	}

	public void CenterOn(Transform Target) {
		if(Target == null) return;
		Transform ViewTransform = View;
		Vector3 Centre = CentreOf();
		// Where the item lies in the scroll view's own space, which moving the view does not change.
		Vector3 Inside = ViewTransform.InverseTransformPoint(Target.position);
		Vector3 Scale = ViewTransform.localScale;
		ViewTransform.localPosition = new Vector3(Centre.x - Inside.x * Scale.x, Centre.y - Inside.y * Scale.y, Centre.z);

		if(scrollBar != null) scrollBar.value = PlaceAmongSiblings(Target);
		if(onFinished != null) onFinished();
	}

	// The scroll view's first local position, which is the centre items are brought to.
	Vector3 CentreOf() {
		if(!HasHome) {
			Home = View.localPosition;
			HasHome = true;
		}
		return Home;
	}

	// An item's place in the scroll view's parent space.
	Vector3 PlaceOf(Transform Item) {
		return UIRect.ToSpaceOf(View.parent, Item.position);
	}

	// index / (count - 1) among the active children of the item's parent.
	static float PlaceAmongSiblings(Transform Item) {
		Transform Parent = Item.parent;
		if(Parent == null) return 0f;
		int Index = 0, Count = 0;
		for(int i = 0; i < Parent.childCount; i++) {
			Transform Child = Parent.GetChild(i);
			if(Child == Item) Index = Count;
			if(Child.gameObject.activeSelf) Count++;
		}
		return Count > 1 ? Mathf.Clamp01(Index / (float)(Count - 1)) : 0f;
	}
}

/// <summary>
/// Lays its active children out in sibling order, one cellSpacing apart (x to the right, y downwards).
/// </summary>
public class UITable : MonoBehaviour {
	public Vector2 cellSpacing = new Vector2(200f, 0f);

	public void Reposition() {
		int Place = 0;
		for(int i = 0; i < transform.childCount; i++) {
			Transform Child = transform.GetChild(i);
			if(!Child.gameObject.activeSelf) continue;
			Child.localPosition = new Vector3(Place * cellSpacing.x, -Place * cellSpacing.y, Child.localPosition.z);
			Place++;
		}
	}
}

/// <summary>
/// Steps the UISprite on the same object through frameCount frames named namePrefix + "0", "1", ...
/// at framesPerSecond (real time), from the first frame, while enabled and playing.
/// </summary>
public class UISpriteAnimation : MonoBehaviour {
	public string namePrefix = string.Empty;
	public int framesPerSecond = 30;
	public bool loop = true;
	public int frameCount = 4;

	int Frame;
	float Elapsed;
	bool Playing = true;

	public void Play() {
		Playing = true;
		ShowFrame();
	}

	void Update() {
		if(!Playing || framesPerSecond <= 0 || frameCount <= 0) return;
		Elapsed += Time.unscaledDeltaTime;
		float FrameTime = 1f / framesPerSecond;
		while(Elapsed >= FrameTime && Playing) {
			Elapsed -= FrameTime;
			Frame++;
			if(Frame >= frameCount) {
				if(loop) Frame = 0;
				else { Frame = frameCount - 1; Playing = false; }
			}
		}
		ShowFrame();
	}

	void ShowFrame() {
		UISprite Sprite = GetComponent<UISprite>();
		if(Sprite != null) Sprite.spriteName = namePrefix + Frame;
	}
}
