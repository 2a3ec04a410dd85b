/*
 * Sets up one level-select page: it anchors the page into the scroll container by page ID, fills a
 * stats block and a title with the reward per star, and shows a lock screen when the page is
 * locked. It also registers its transform with LevelSelectScreenManager, so the order in which
 * pages call SetValues decides their index there.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectionPageHandler : MonoBehaviour
{
	public UIWidget SelfWidget;

	//contains lockscreen information
	public GameObject Lockscreen;
	public UILabel LockscreenLabel;
	public UISprite LockscreenSprite;
	public UILabel PageTitle;
	public UILabel StatsLabel;

	public List<GameObject> LevelIconList = new List<GameObject>();

	public List<GameObject> GetIcons()
	{
		// A wrong count is only logged, and the list is returned anyway.
		if(LevelIconList.Count != LevelManager.Instance.LevelsPerPage)
		{
			Debug.Log("Level icon list count is incorrect! (" + LevelIconList.Count + "/" + LevelManager.Instance.LevelsPerPage + ")");
		}

		return LevelIconList;
	}

	public void SetValues(int PageID, string PageName, bool IsPageLocked, GameObject LevelSelectContainer, int TotalPageStars,
	                      int CurrentPageStars, int TotalPagePlaytimeHours, int TotalPagePlaytimeMinutes, int TotalPageMoneyEarned,
	                      int TotalPageAttempts)
	{		
		//set anchors
		SelfWidget.SetAnchor(LevelSelectContainer, PageID, 0, 0, 0, PageID + 1, 0, 1, 0);
		SelfWidget.ResetAndUpdateAnchors();
		
		//stats
		string Stats = ":star::space:" + CurrentPageStars + ":space:/:space:" + TotalPageStars + "\n";
		Stats += "[FFDD00]:time:[-]:space:" + TotalPagePlaytimeHours + ":space:hr " + TotalPagePlaytimeMinutes + ":space:m\n";
		// "N0" adds thousands separators and no decimals, so 12345 shows as 12,345.
		Stats += "[459F49]$[-]:space::space:" + TotalPageMoneyEarned.ToString("N0") + "\n";
		Stats += "[44DD00]Plays[-] " + TotalPageAttempts + "";
		StatsLabel.text = Stats;
		
		//title
		if(PageID >= LevelManager.Instance.GetTotalPages() - 1)
		{
			PageTitle.text = PageName.ToLower() + " - [459F49]$[-]:space:???? per :star:";
		}
		else
		{
			// Reads the reward from the level at index LevelsPerPage * PageID + 1; with 10 per
			// page, page 2 reads level 21.
			PageTitle.text = PageName.ToLower() + " - [459F49]$[-]:space:" + LevelManager.Instance.Levels[(LevelManager.Instance.LevelsPerPage * (PageID)) + 1].RewardPerStar + " per :star:";
		}
		
		//lockscreen
		if(IsPageLocked)
		{
			// Names the last level of the previous page: with 10 per page, page 2 gives 9 + 1 * 10
			// = 19.
			string UnlockLevel = LevelManager.Instance.Levels[LevelManager.Instance.LevelsPerPage - 1 + (PageID - 1) * LevelManager.Instance.LevelsPerPage].LevelName;
			
			Lockscreen.SetActive(true);
			
			// Page IDs past the known pages show a "coming soon" message instead of an unlock
			// condition.
			if(PageID >= LevelManager.Instance.GetTotalPages())
			{
				LockscreenLabel.text = "[c][FFFF11]20[-][/c] new exciting levels coming soon!";
				LockscreenSprite.spriteName = "AirplaneFront";
			}
			else
			{
			LockscreenLabel.text = "complete [FFFF11]" + UnlockLevel.ToLower() + "[-] " + LevelManager.Instance.PageNames[PageID - 1].ToLower() + " mission to unlock!";
				LockscreenSprite.spriteName = "lock";
			}
		}
		else
		{
			Lockscreen.SetActive(false);
		}
		
		// Appended on every call, so calling SetValues twice for a page adds it twice.
		LevelSelectScreenManager.Instance.PageTransforms.Add(transform);
	}
}
