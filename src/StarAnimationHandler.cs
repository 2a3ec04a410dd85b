using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lights the pass screen's star sprites for the stars of the level just completed, popping each lit
/// star in with its scale tween.
/// </summary>
public class StarAnimationHandler : MonoBehaviour
{
	public static StarAnimationHandler Instance;

	// The star sprites, first to third
	public List<UISprite> StarSprites = new List<UISprite>();
	public string UnlockedSpriteName = "star_on";
	public string LockedSpriteName = "star_off";
	// Seconds between one star popping in and the next
	public float StarInterval = .25f;

	void Awake()
	{
		Instance = this;
	}

	public void UpdateStarAnimation()
	{
		int Stars = SaveDataManager.Instance.LevelInfo[LevelManager.Instance.ActiveLevelID].StarsUnlocked;
		for (int i = 0; i < StarSprites.Count; i++)
		{
			bool IsLit = i < Stars;
			StarSprites[i].spriteName = IsLit ? UnlockedSpriteName : LockedSpriteName;

			TweenScale Pop = StarSprites[i].GetComponent<TweenScale>();
			if (Pop == null)
				continue;
			if (IsLit)
			{
				// Each lit star waits for the one before it
				Pop.delay = i * StarInterval;
				Pop.PlayForward();
				Pop.ResetToBeginning();
			}
			else
			{
				Pop.enabled = false;
				Pop.transform.localScale = Pop.to;
			}
		}
	}
}
