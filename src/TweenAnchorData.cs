using System;
using UnityEngine;

/// <summary>
/// Where a tutorial focus widget goes for one TutorialManager.TutorialTypes value: its four edge
/// anchors and how its sprite is flipped to point the right way.
/// </summary>
[Serializable]
public class TweenAnchorData
{
	// Top, right, bottom and left anchors, in that order
	public UIRect.AnchorPoint[] Anchor = new UIRect.AnchorPoint[4];
	public UISprite.Flip Flip = UISprite.Flip.Nothing;
}
