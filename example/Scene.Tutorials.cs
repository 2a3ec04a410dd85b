/*
 * Builds the tutorial overlay inside the in-game screen and hands each widget and tween to
 * Tutorials, all hidden or stopped so nothing shows until TutorialManager starts them. The small
 * helpers make disabled NGUI tweens and the two message boxes. For each TutorialTypes value,
 * TutorialAnchor picks a target widget name and a placement, looks the widget up under UiRoot with
 * TutorialFind, and puts a placeholder at a fixed position if it is absent. TutorialEdges then
 * turns the placement into four anchor points. If this section ran before the in-game widgets
 * exist, every anchor would fall back to a placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

// Tutorials: the focus widgets and tweens of TutorialManager (arrows, light circle, hand pointer, tilt
// frames, dark background with the tap-to-continue area), its two message boxes, one anchor entry a
// TutorialTypes value, and the control selection screen a new player sees before training.
public static partial class GameScenes
{
	/// <summary>
	/// Set first thing in BuildTutorials; TutorialMessageBox parents its boxes here, so it must not
	/// be called before that.
	/// </summary>
	public static GameObject TutorialRoot;

	// Where each focus kind sits against its target
	enum TutorialPlacement { Light, ArrowLeft, ArrowRight, ArrowBelow, HandBottom, HandMiddle, HandTop, Fill }

	/// <summary>
	/// Runs the steps in order: overlay widgets, message boxes, then the anchor table, whose
	/// lookups need the rest of the UI already built.
	/// </summary>
	static partial void BuildTutorials ()
	{
		// Part of the in-game screen, so the result screens close it with the flight
		TutorialRoot = Obj (Screen (MenuScreenManager.ScreenNames.Ingame), "Tutorials");

		// The dark background; while it is up, a tap anywhere continues
		UISprite Dark = Sprite (TutorialRoot, "DarkBackground", "dark_background");
		// Black at 60% opacity, so the game stays dimly visible behind the tutorial.
		Dark.color = new Color (0f, 0f, 0f, 0.6f);
		// NGUI's SetAnchor takes left, bottom, right, top (unlike TutorialEdges below); relative 0
		// and 1 with no offsets stretch the sprite over the whole UI root.
		Dark.SetAnchor (UiRoot, 0f, 0, 0f, 0, 1f, 0, 1f, 0);
		Dark.gameObject.SetActive (false);
		// A child of the dark sprite, so it is hidden and shown with it.
		GameObject Continue = Button (Dark.gameObject, "Btn_TutorialContinue", MenuButtonHandler.ButtonActions.SkipTutorial);
		// Stretched over the whole root too, so a tap anywhere while the background is up hits
		// this button.
		Continue.GetComponent<UIWidget> ().SetAnchor (UiRoot, 0f, 0, 0f, 0, 1f, 0, 1f, 0);
		Tutorials.DarkBackground = Dark;

		// Arrows: the anchored parent fades, the child bounces inside it
		Tutorials.VerticalArrow = Add<UIWidget> (TutorialRoot, "VerticalArrow");
		// The fade sits on the anchored parent, while the bounce moves only the child, so fading
		// and bouncing do not fight over one transform.
		Tutorials.VerticalArrowTween = TutorialFade (Tutorials.VerticalArrow.gameObject, 0.3f);
		// The vertical arrow bounces up and down, the horizontal one sideways, each inside its
		// parent's bounds.
		Tutorials.VerticalArrowChildWidget = TutorialArrowChild (Tutorials.VerticalArrow, "VerticalArrow_Sprite", "tutorial_arrow_up", true);
		Tutorials.HorizontalArrow = Add<UIWidget> (TutorialRoot, "HorizontalArrow");
		Tutorials.HorizontalArrowTween = TutorialFade (Tutorials.HorizontalArrow.gameObject, 0.3f);
		Tutorials.HorizontalArrowChildWidget = TutorialArrowChild (Tutorials.HorizontalArrow, "HorizontalArrow_Sprite", "tutorial_arrow_right", false);

		// The light circle grows in and may glide between two places
		Tutorials.LightCircle = Sprite (TutorialRoot, "LightCircle", "tutorial_light_circle");
		// Zero scale matches the tween's start, so the circle is invisible until the tween plays.
		Tutorials.LightCircle.transform.localScale = Vector3.zero;
		Tutorials.LightCircleTween = Tutorials.LightCircle.gameObject.AddComponent<TweenScale> ();
		Tutorials.LightCircleTween.from = Vector3.zero;
		Tutorials.LightCircleTween.to = Vector3.one;
		Tutorials.LightCircleTween.duration = 0.4f;
		Tutorials.LightCircleTween.enabled = false;
		// One second to glide; its ends are left for TutorialManager to set.
		Tutorials.LightCirclePosTween = TutorialMove (Tutorials.LightCircle.gameObject, 1f);

		// The hand pointer fades in, moves, fades out
		UISprite Hand = Sprite (TutorialRoot, "HandPointer", "tutorial_hand");
		Hand.width = 80;
		Hand.height = 80;
		Tutorials.HandPointer = Hand;
		Tutorials.HandPointerFadeTween = TutorialFade (Hand.gameObject, 0.3f);
		// Fade and move are separate components on the same sprite, so the hand can move while
		// staying visible.
		Tutorials.HandPointerTween = TutorialMove (Hand.gameObject, 2f);

		// The tilt frames play over the joystick
		UISprite Frames = Sprite (TutorialRoot, "MultiFrame", "tiltframe0");
		Tutorials.MultiFrame = Frames;
		Tutorials.MultiFrameFadeTween = TutorialFade (Frames.gameObject, 0.3f);
		Tutorials.MultiFrameAnimation = Frames.gameObject.AddComponent<UISpriteAnimation> ();
		// Three frames; the animation stays off until TutorialManager enables it.
		Tutorials.MultiFrameAnimation.frameCount = 3;
		Tutorials.MultiFrameAnimation.enabled = false;

		// Box 0 in the middle of the screen (with the dark background), box 1 at the top
		Tutorials.MessageDataList = new List<MessageData> ();
		// List index is the box number: 0 centred on the root, 1 raised 260 units above it.
		Tutorials.MessageDataList.Add (TutorialMessageBox ("MessageBox_0", new Vector3 (0f, 0f, 0f)));
		Tutorials.MessageDataList.Add (TutorialMessageBox ("MessageBox_1", new Vector3 (0f, 260f, 0f)));

		// One anchor entry a TutorialTypes value, in enum order
		Tutorials.ArrowTweenAnchorData = new List<TweenAnchorData> ();
		GameObject Placeholders = Obj (TutorialRoot, "TutorialAnchors");
		// Enum.GetValues returns the values sorted by number, so adding or reordering a
		// TutorialTypes value shifts the list position of every later entry.
		foreach (TutorialManager.TutorialTypes Type in System.Enum.GetValues (typeof (TutorialManager.TutorialTypes)))
		{
			// Each call may also add a placeholder under Placeholders when its target widget is
			// not found.
			Tutorials.ArrowTweenAnchorData.Add (TutorialAnchor (Type, Placeholders));
		}

		// Control selection, opened by LoadMission for a new player; the choice un-pauses the tutorials
		GameObject Controls = Screen (MenuScreenManager.ScreenNames.ControlSelection);
		Label (Controls, "ControlSelection_Title", "How do you want to fly?");
		Label (Button (Controls, "Btn_Control_Buttons", MenuButtonHandler.ButtonActions.SetButtonControls), "Btn_Control_Buttons_Label", "Joystick buttons");
		Label (Button (Controls, "Btn_Control_Tilt", MenuButtonHandler.ButtonActions.SetTiltControls), "Btn_Control_Tilt_Label", "Tilt the device");
	}

	// An alpha tween from invisible, stopped
	static TweenAlpha TutorialFade (GameObject Target, float Duration)
	{
		TweenAlpha Fade = Target.AddComponent<TweenAlpha> ();
		Fade.from = 0f;
		Fade.to = 1f;
		Fade.duration = Duration;
		// Setting value to 0 puts the target at the tween's start at once, so it is invisible
		// before the tween is ever enabled.
		Fade.value = 0f;
		Fade.enabled = false;
		return Fade;
	}

	// A position tween, stopped; TutorialManager sets its ends
	static TweenPosition TutorialMove (GameObject Target, float Duration)
	{
		// from and to stay at their defaults; a caller must set both before enabling the tween.
		TweenPosition Move = Target.AddComponent<TweenPosition> ();
		Move.duration = Duration;
		Move.enabled = false;
		return Move;
	}

	/// <summary>
	/// Builds the 60 by 60 arrow sprite inside an arrow parent and returns it as the widget
	/// TutorialManager moves.
	/// </summary>
	static UIWidget TutorialArrowChild (UIWidget Parent, string Name, string SpriteName, bool Vertical)
	{
		UISprite Arrow = Sprite (Parent.gameObject, Name, SpriteName);
		Arrow.width = 60;
		Arrow.height = 60;
		// The parent widget is the bounce's bounds, so the arrow's travel follows wherever the
		// parent is anchored.
		SetTweenBounceBounds Bounce = Arrow.gameObject.AddComponent<SetTweenBounceBounds> ();
		Bounce.BoundsWidget = Parent;
		Bounce.IsVertical = Vertical;
		Bounce.PositionTween = TutorialMove (Arrow.gameObject, 0.5f);
		return Arrow;
	}

	/// <summary>
	/// Builds one hidden message box of 600 by 180 and returns its fade tween and heading and
	/// description labels.
	/// </summary>
	static MessageData TutorialMessageBox (string Name, Vector3 Position)
	{
		UISprite Box = Sprite (TutorialRoot, Name, "tutorial_message_box");
		Box.width = 600;
		Box.height = 180;
		Box.transform.localPosition = Position;
		MessageData Data = new MessageData ();
		Data.Tween = TutorialFade (Box.gameObject, 0.4f);
		Data.MessageHeading = Label (Box.gameObject, Name + "_Heading");
		Data.MessageDescription = Label (Box.gameObject, Name + "_Description");
		// TutorialManager turns the box on when it first shows a message
		Box.gameObject.SetActive (false);
		return Data;
	}

	// The in-game widget a type points at, by name, else a plain placeholder where the widget would be
	static TweenAnchorData TutorialAnchor (TutorialManager.TutorialTypes Type, GameObject Placeholders)
	{
		// Each case must assign TargetName and Place; the default case keeps the switch total for
		// any unlisted value.
		string TargetName;
		TutorialPlacement Place;
		// Used only when the target widget is missing; cases that leave it at zero put their
		// placeholder at the origin of Placeholders.
		Vector3 PlaceholderPosition = Vector3.zero;
		UISprite.Flip Flip = UISprite.Flip.Nothing;
		// Arrow and Light cases often share a target, e.g. Arrow_EngineButton and
		// Light_EngineButton both use Btn_Engine, differing only in placement.
		switch (Type)
		{
		case TutorialManager.TutorialTypes.Arrow_EngineButton: TargetName = "Btn_Engine"; Place = TutorialPlacement.ArrowLeft; break;
		case TutorialManager.TutorialTypes.Arrow_LandingGearButton: TargetName = "Btn_Gear"; Place = TutorialPlacement.ArrowLeft; break;
		case TutorialManager.TutorialTypes.Arrow_DrivingGearButton: TargetName = "Btn_DrivingGear"; Place = TutorialPlacement.ArrowLeft; break;
		case TutorialManager.TutorialTypes.Arrow_GameplayButtons: TargetName = "GameplayButtons"; Place = TutorialPlacement.ArrowLeft; PlaceholderPosition = new Vector3 (500f, -100f, 0f); break;
		case TutorialManager.TutorialTypes.Arrow_Altimeter: TargetName = "Altimeter"; Place = TutorialPlacement.ArrowLeft; PlaceholderPosition = new Vector3 (500f, 200f, 0f); break;
		case TutorialManager.TutorialTypes.Arrow_SwitchCameraButton: TargetName = "Btn_Camera"; Place = TutorialPlacement.ArrowLeft; break;
		case TutorialManager.TutorialTypes.Arrow_MenuButton: TargetName = "Btn_Pause"; Place = TutorialPlacement.ArrowLeft; break;
		case TutorialManager.TutorialTypes.Arrow_Minimap: TargetName = "Minimap"; Place = TutorialPlacement.ArrowBelow; PlaceholderPosition = new Vector3 (-500f, 250f, 0f); break;
		// Only the two ArrowRight cases flip the sprite horizontally; every other type keeps the
		// sprite as drawn.
		case TutorialManager.TutorialTypes.Arrow_Speedometer: TargetName = "Speedometer"; Place = TutorialPlacement.ArrowRight; Flip = UISprite.Flip.Horizontally; PlaceholderPosition = new Vector3 (-500f, 0f, 0f); break;
		case TutorialManager.TutorialTypes.Arrow_Throttle: TargetName = "Lever_Throttle"; Place = TutorialPlacement.ArrowRight; Flip = UISprite.Flip.Horizontally; PlaceholderPosition = new Vector3 (-500f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Arrow_MinimapZoomIn: TargetName = "Btn_Minimap_ZoomIn"; Place = TutorialPlacement.ArrowBelow; PlaceholderPosition = new Vector3 (-420f, 180f, 0f); break;
		case TutorialManager.TutorialTypes.Arrow_MinimapZoomOut: TargetName = "Btn_Minimap_ZoomOut"; Place = TutorialPlacement.ArrowBelow; PlaceholderPosition = new Vector3 (-580f, 180f, 0f); break;
		case TutorialManager.TutorialTypes.Arrow_NotifcationBox: TargetName = "MessageLog"; Place = TutorialPlacement.ArrowBelow; PlaceholderPosition = new Vector3 (0f, 300f, 0f); break;
		case TutorialManager.TutorialTypes.Light_EngineButton: TargetName = "Btn_Engine"; Place = TutorialPlacement.Light; break;
		case TutorialManager.TutorialTypes.Light_LandingGearButton: TargetName = "Btn_Gear"; Place = TutorialPlacement.Light; break;
		case TutorialManager.TutorialTypes.Light_DrivingGearButton: TargetName = "Btn_DrivingGear"; Place = TutorialPlacement.Light; break;
		case TutorialManager.TutorialTypes.Light_SwitchCameraButton: TargetName = "Btn_Camera"; Place = TutorialPlacement.Light; break;
		case TutorialManager.TutorialTypes.Light_MenuButton: TargetName = "Btn_Pause"; Place = TutorialPlacement.Light; break;
		case TutorialManager.TutorialTypes.Light_Minimap: TargetName = "Minimap"; Place = TutorialPlacement.Light; PlaceholderPosition = new Vector3 (-500f, 250f, 0f); break;
		case TutorialManager.TutorialTypes.Light_MinimapZoomIn: TargetName = "Btn_Minimap_ZoomIn"; Place = TutorialPlacement.Light; PlaceholderPosition = new Vector3 (-420f, 180f, 0f); break;
		case TutorialManager.TutorialTypes.Light_MinimapZoomOut: TargetName = "Btn_Minimap_ZoomOut"; Place = TutorialPlacement.Light; PlaceholderPosition = new Vector3 (-580f, 180f, 0f); break;
		case TutorialManager.TutorialTypes.Hand_ThrottleBottom: TargetName = "Lever_Throttle"; Place = TutorialPlacement.HandBottom; PlaceholderPosition = new Vector3 (-500f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Hand_ThrottleTop: TargetName = "Lever_Throttle"; Place = TutorialPlacement.HandTop; PlaceholderPosition = new Vector3 (-500f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Hand_JoystickCenter: TargetName = "Joystick"; Place = TutorialPlacement.HandMiddle; PlaceholderPosition = new Vector3 (450f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Hand_JoystickBottom: TargetName = "Joystick"; Place = TutorialPlacement.HandBottom; PlaceholderPosition = new Vector3 (450f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Hand_JoystickTop: TargetName = "Joystick"; Place = TutorialPlacement.HandTop; PlaceholderPosition = new Vector3 (450f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Pos_Joystick: TargetName = "Joystick"; Place = TutorialPlacement.Fill; PlaceholderPosition = new Vector3 (450f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Arrow_TimeProgression: TargetName = "Btn_DoubleSpeed"; Place = TutorialPlacement.ArrowLeft; break;
		case TutorialManager.TutorialTypes.Arrow_SpecialButton: TargetName = "Btn_Special"; Place = TutorialPlacement.ArrowLeft; break;
		case TutorialManager.TutorialTypes.Light_TimeProgression: TargetName = "Btn_DoubleSpeed"; Place = TutorialPlacement.Light; break;
		case TutorialManager.TutorialTypes.Light_SpecialButton: TargetName = "Btn_Special"; Place = TutorialPlacement.Light; break;
		case TutorialManager.TutorialTypes.Hand_ThrottleRightTop: TargetName = "Lever_Throttle_Right"; Place = TutorialPlacement.HandTop; PlaceholderPosition = new Vector3 (-400f, -200f, 0f); break;
		case TutorialManager.TutorialTypes.Hand_ThrottleRightMid: TargetName = "Lever_Throttle_Right"; Place = TutorialPlacement.HandMiddle; PlaceholderPosition = new Vector3 (-400f, -200f, 0f); break;
		// TutorialCentre is also looked up by name, and if absent becomes a zero-position
		// placeholder filled exactly.
		default: TargetName = "TutorialCentre"; Place = TutorialPlacement.Fill; break;
		}

		// A renamed in-game widget is not an error here: the lookup simply fails and the
		// placeholder below is used instead.
		GameObject Target = TutorialFind (TargetName);
		if (Target == null)
		{
			// Named by the type, e.g. TutorialAnchor_Arrow_Minimap, so each fallback can be told
			// apart in the hierarchy.
			UIWidget Placeholder = Add<UIWidget> (Placeholders, "TutorialAnchor_" + Type);
			Placeholder.transform.localPosition = PlaceholderPosition;
			Target = Placeholder.gameObject;
		}

		// Top, right, bottom and left, as TutorialManager applies them
		TweenAnchorData Data = new TweenAnchorData ();
		Data.Flip = Flip;
		// Vertical relatives 0, 0.5, 1 mean the target's bottom, middle, top; horizontal ones its
		// left, centre, right; offsets are in UI units.
		switch (Place)
		{
		case TutorialPlacement.Light:
			// 20 units beyond each edge of the target, so the circle frames the target with a
			// margin.
			TutorialEdges (Data, Target, 1f, 20, 1f, 20, 0f, -20, 0f, -20);
			break;
		case TutorialPlacement.ArrowLeft:
			// A box 80 tall, centred on the target's middle, from 170 to 10 units left of its left
			// edge.
			TutorialEdges (Data, Target, 0.5f, 40, 0f, -10, 0.5f, -40, 0f, -170);
			break;
		case TutorialPlacement.ArrowRight:
			// Mirror of ArrowLeft: 80 tall, from 10 to 170 units right of the target's right edge.
			TutorialEdges (Data, Target, 0.5f, 40, 1f, 170, 0.5f, -40, 1f, 10);
			break;
		case TutorialPlacement.ArrowBelow:
			// 80 wide around the target's centre, from 10 to 170 units below its bottom edge.
			TutorialEdges (Data, Target, 0f, -10, 0.5f, 40, 0f, -170, 0.5f, -40);
			break;
		case TutorialPlacement.HandBottom:
			// An 80 by 80 square centred on the middle of the target's bottom edge; HandMiddle and
			// HandTop centre it on the target's centre and top edge instead.
			TutorialEdges (Data, Target, 0f, 40, 0.5f, 40, 0f, -40, 0.5f, -40);
			break;
		case TutorialPlacement.HandMiddle:
			TutorialEdges (Data, Target, 0.5f, 40, 0.5f, 40, 0.5f, -40, 0.5f, -40);
			break;
		case TutorialPlacement.HandTop:
			TutorialEdges (Data, Target, 1f, 40, 0.5f, 40, 1f, -40, 0.5f, -40);
			break;
		default:
			// Fill, with no offsets, takes exactly the target's bounds.
			TutorialEdges (Data, Target, 1f, 0, 1f, 0, 0f, 0, 0f, 0);
			break;
		}
		return Data;
	}

	/// <summary>
	/// Fills Data.Anchor slots 0 to 3 in the order top, right, bottom, left, each pairing a
	/// relative position on Target with an offset in units.
	/// </summary>
	static void TutorialEdges (TweenAnchorData Data, GameObject Target, float Top, int TopOffset, float Right, int RightOffset, float Bottom, int BottomOffset, float Left, int LeftOffset)
	{
		float[] Relative = { Top, Right, Bottom, Left };
		int[] Absolute = { TopOffset, RightOffset, BottomOffset, LeftOffset };
		for (int i = 0; i < 4; i++)
		{
			Data.Anchor[i] = new UIRect.AnchorPoint ();
			// Each point gets a new AnchorPoint, so no entry shares one with another
			// TweenAnchorData.
			Data.Anchor[i].Set (Target.transform, Relative[i], Absolute[i]);
		}
	}

	// A widget of the UI by name, built by an earlier section, active or not
	static GameObject TutorialFind (string Name)
	{
		// Returns the first match in the order AllObjects gives, so if two widgets under the root
		// share a name, only that first one is ever pointed at.
		foreach (GameObject Candidate in EngineHost.AllObjects ())
		{
			// IsChildOf also holds for UiRoot itself, and the check keeps same-named objects
			// outside the UI, such as world objects, from matching.
			if (Candidate.name == Name && Candidate.transform.IsChildOf (UiRoot.transform))
				return Candidate;
		}
		return null;
	}
}
