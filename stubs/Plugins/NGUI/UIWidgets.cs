// Stand-in for the NGUI user-interface kit: the widget side (UIRect with its anchors, UIRoot, UIWidget,
// UILabel, UISprite, UITexture). Nothing is drawn; widgets keep their values and place themselves from
// their anchors on the transforms, ignoring rotation.
using UnityEngine;

/// <summary>
/// Base of every widget: four edge anchors that place it relative to other transforms.
/// </summary>
public class UIRect : MonoBehaviour {
	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	/// <summary>
	/// One edge anchor: the edge sits at relative (0 = the target's left/bottom edge, 1 = its right/top
	/// edge) across the target, moved by absolute units.
	/// </summary>
	[System.Serializable]
	public class AnchorPoint {
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float Relative) { relative = Relative; }

		public void Set(Transform Target, float Relative, float Absolute) {
			target = Target;
			relative = Relative;
			absolute = Mathf.RoundToInt(Absolute);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }

	/// <summary>
	/// The UIRoot on this object or the nearest parent; null when there is none.
	/// </summary>
	public UIRoot root {
		get {
			for(Transform T = transform; T != null; T = T.parent) {
				UIRoot Root = T.GetComponent<UIRoot>();
				if(Root != null) return Root;
			}
			return null;
		}
	}

	/// <summary>
	/// Width and height in the object's own units; a plain rect has none.
	/// </summary>
	public virtual Vector2 localSize { get { return new Vector2(0f, 0f); } }

	protected virtual void SetSize(float Width, float Height) { }

	/// <summary>
	/// Anchors all four edges to GO: relative and absolute pairs for left, bottom, right, top.
	/// </summary>
	public void SetAnchor(GameObject GO, float Left, int LeftOffset, float Bottom, int BottomOffset, float Right, int RightOffset, float Top, int TopOffset) {
		Transform Target = GO != null ? GO.transform : null;
		leftAnchor = new AnchorPoint(); leftAnchor.Set(Target, Left, LeftOffset);
		bottomAnchor = new AnchorPoint(); bottomAnchor.Set(Target, Bottom, BottomOffset);
		rightAnchor = new AnchorPoint(); rightAnchor.Set(Target, Right, RightOffset);
		topAnchor = new AnchorPoint(); topAnchor.Set(Target, Top, TopOffset);
	}

	/// <summary>
	/// Places the widget from its anchors now: with both edges of an axis anchored the widget is
	/// centred between them and sized to fit; with one edge, that edge is moved onto its line.
	/// </summary>
	public void ResetAndUpdateAnchors() {
		Vector2 Size = localSize;
		Vector3 Pos = transform.localPosition;
		bool L = HasTarget(leftAnchor), R = HasTarget(rightAnchor), B = HasTarget(bottomAnchor), T = HasTarget(topAnchor);
		if(!L && !R && !B && !T) return;

		float Left = L ? EdgeLine(leftAnchor, true) : 0f, Right = R ? EdgeLine(rightAnchor, true) : 0f;
		if(L && R) { Pos.x = (Left + Right) * 0.5f; Size.x = Mathf.Abs(Right - Left); }
		else if(L) Pos.x = Left + Size.x * 0.5f;
		else if(R) Pos.x = Right - Size.x * 0.5f;

		float Bottom = B ? EdgeLine(bottomAnchor, false) : 0f, Top = T ? EdgeLine(topAnchor, false) : 0f;
		if(B && T) { Pos.y = (Bottom + Top) * 0.5f; Size.y = Mathf.Abs(Top - Bottom); }
		else if(B) Pos.y = Bottom + Size.y * 0.5f;
		else if(T) Pos.y = Top - Size.y * 0.5f;

		transform.localPosition = Pos;
		SetSize(Size.x, Size.y);
	}

	protected virtual void OnEnable() {
		if(updateAnchors == AnchorUpdate.OnEnable) ResetAndUpdateAnchors();
	}

	protected virtual void Start() {
		if(updateAnchors == AnchorUpdate.OnStart) ResetAndUpdateAnchors();
	}

	protected virtual void Update() {
		if(updateAnchors == AnchorUpdate.OnUpdate) ResetAndUpdateAnchors();
	}

	static bool HasTarget(AnchorPoint Anchor) {
		return Anchor != null && Anchor.target != null;
	}

	// Where the anchored edge lies, in the coordinates of this widget's parent.
	float EdgeLine(AnchorPoint Anchor, bool Horizontal) {
		Transform Target = Anchor.target, Parent = transform.parent;
		Vector3 Centre = ToSpaceOf(Parent, Target.position);
		Vector3 TargetScale = Target.lossyScale, ParentScale = Parent != null ? Parent.lossyScale : Vector3.one;
		Vector2 Size = SizeOf(Target);
		if(Horizontal) {
			float Width = Size.x * Ratio(TargetScale.x, ParentScale.x);
			return Centre.x - Width * 0.5f + Anchor.relative * Width + Anchor.absolute;
		}
		float Height = Size.y * Ratio(TargetScale.y, ParentScale.y);
		return Centre.y - Height * 0.5f + Anchor.relative * Height + Anchor.absolute;
	}

	// A target's size: a widget's own, the whole screen for a UIRoot, nothing for a plain transform.
	static Vector2 SizeOf(Transform Target) {
		UIRect Rect = Target.GetComponent<UIRect>();
		if(Rect != null) return Rect.localSize;
		UIRoot Root = Target.GetComponent<UIRoot>();
		if(Root != null && Screen.height > 0) return new Vector2(Root.activeHeight * (float)Screen.width / Screen.height, Root.activeHeight);
		return new Vector2(0f, 0f);
	}

	static float Ratio(float A, float B) { return B == 0f ? A : A / B; }

	/// <summary>
	/// A world point in the local space of Space (world space when Space is null).
	/// </summary>
	internal static Vector3 ToSpaceOf(Transform Space, Vector3 World) {
		return Space != null ? Space.InverseTransformPoint(World) : World;
	}
}

/// <summary>
/// The top of a UI hierarchy: the virtual screen height that the UI is laid out for.
/// </summary>
public class UIRoot : MonoBehaviour {
	public int activeHeight = 720;

	/// <summary>
	/// UI units that one screen pixel spans.
	/// </summary>
	public float pixelSizeAdjustment {
		get { return Screen.height > 0 ? activeHeight / (float)Screen.height : 1f; }
	}
}

/// <summary>
/// A rectangle of the UI with a tint.
/// </summary>
public class UIWidget : UIRect {
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha {
		get { return color.a; }
		set { Color C = color; C.a = value; color = C; }
	}

	// The alpha it is drawn with: its own times that of the nearest widget above it.
	public float finalAlpha {
		get {
			for (Transform Up = transform.parent; Up != null; Up = Up.parent) {
				UIWidget Parent = Up.GetComponent<UIWidget>();
				if (Parent != null) return alpha * Parent.finalAlpha;
			}
			return alpha;
		}
	}

	public override Vector2 localSize { get { return new Vector2(width, height); } }

	protected override void SetSize(float Width, float Height) {
		width = Mathf.RoundToInt(Width);
		height = Mathf.RoundToInt(Height);
	}
}

/// <summary>
/// A text widget. The text keeps NGUI's colour tags as written.
/// </summary>
public class UILabel : UIWidget {
	public string text = string.Empty;
}

/// <summary>
/// A widget that shows one sprite of an atlas, by name.
/// </summary>
public class UISprite : UIWidget {
	public enum Flip { Nothing, Horizontally }

	public string spriteName = string.Empty;
	public Flip flip = Flip.Nothing;
}

/// <summary>
/// A widget that shows a texture through a UV rectangle.
/// </summary>
public class UITexture : UIWidget {
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
