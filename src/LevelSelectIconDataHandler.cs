/*
 * Fills one level-select icon with the values its caller passes: title, sprite, border tint and
 * lock overlay, plus either a coin reward with up to three star sprites or, for free-flight
 * levels, a required-star count or the total flight time. SetValues is the only entry point and
 * sets everything in one call, so calling it again refreshes the icon.
 */
using UnityEngine;

public class LevelSelectIconDataHandler : MonoBehaviour
{
	public TweenScale NewLevelTween;
	public UILabel LevelTitle;
	public UISprite LevelIcon;
	public UISprite LevelBorder;
	public UILabel LevelReward;
	public UILabel LevelNew;
	public GameObject LockOverlay;
	public UILabel ReqStarCount;
	public UISprite Star1;
	public UISprite Star2;
	public UISprite Star3;

	public void SetValues(string LevelSpriteName, string LevelName, int TotalStarsEarned, int StarsReqFreeFlight, int BaseCoinReward, bool IsLocked, bool IsFreeFlight, bool IsBossLevel,
	                      bool IsNewLevel, float TotalFlightTime = 0.0f)
	{		
		//new level
		if(IsNewLevel && !IsBossLevel && !IsLocked && !IsFreeFlight)
		{
			NewLevelTween.PlayForward();
			LevelNew.cachedGameObject.SetActive(true);
		}
		else
		{
			NewLevelTween.enabled = false;
			LevelNew.cachedGameObject.SetActive(false);
		}
		
		//space the text down if stats are showing
		if(LevelManager.Instance.DebugLevelSelectShowStats)
		{ 
			// Pushes the top anchor of the widget the title is anchored to down to 0.8 of its
			// target, making room for the stats text.
			LevelTitle.topAnchor.target.GetComponent<UIWidget>().topAnchor.relative = 0.8f;
			LevelTitle.topAnchor.target.GetComponent<UIWidget>().ResetAndUpdateAnchors();
		}

		//rest is straight forward
		LevelTitle.text = LevelName.ToLower();
		LevelIcon.spriteName = LevelSpriteName;
		// Boss levels get a fixed gold-like border tint and all others white, so a reused icon
		// never keeps the wrong tint.
		LevelBorder.color = (IsBossLevel ? new Color(1.0f, 0.784f, 0.211f) : Color.white);
		
		//display default
		if(!IsFreeFlight)
		{
			// A reward of 0 is shown as "???" instead of a number.
			LevelReward.text = "+:space::space:[459F49]$[-]:space:" + (BaseCoinReward == 0 ? "???" : BaseCoinReward.ToString());

			// Star sprites are optional and null-checked. With 2 stars earned, Star1 and Star2
			// turn white and Star3 black.
			if(Star1 != null)
			{
				Star1.color = (TotalStarsEarned >= 1 ? Color.white : Color.black);
			}

			if(Star2 != null)
			{
				Star2.color = (TotalStarsEarned >= 2 ? Color.white : Color.black);
			}

			if(Star3 != null)
			{
				Star3.color = (TotalStarsEarned >= 3 ? Color.white : Color.black);
			}
		}
		//free flight
		else
		{
			if(IsLocked)
			{
				// In this branch LevelReward is left as it was, and in the non-free-flight branch
				// ReqStarCount is left as it was.
				ReqStarCount.text = StarsReqFreeFlight.ToString() + " :star:";
			}
			else
			{
				// 125.6 seconds rounds to 126, which gives 2 minutes and 126 % 60 = 6 seconds, shown as "02 : 06".
				int Minutes = Mathf.RoundToInt(TotalFlightTime) / 60;
				int Seconds = Mathf.RoundToInt(TotalFlightTime) % 60;
				// Numbers with one digit get a leading "0", so 5 minutes shows as "05".
				LevelReward.text = "total flight time: [FF8800]" +
					(Minutes.ToString().Length < 1 ? "00" : (Minutes.ToString().Length < 2 ? "0" : string.Empty))
					+ Minutes.ToString() + " : " +

					(Seconds.ToString().Length < 1 ? "00" : (Seconds.ToString().Length < 2 ? "0" : string.Empty))
					+ Seconds.ToString() + "[-]";
			}
		}

		// Runs on every path, so the overlay always matches IsLocked.
		LockOverlay.SetActive(IsLocked);
	}
}
