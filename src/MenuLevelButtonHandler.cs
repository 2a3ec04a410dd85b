using UnityEngine;

/// <summary>
/// A level icon on the level selection pages. Tapping an unlocked level opens plane selection for
/// it, tapping a locked one says why it is locked.
/// </summary>
public class MenuLevelButtonHandler : MonoBehaviour {
	private int _LevelID = -1;

	// Level this icon starts, set when the level list is generated
	public int LevelID {
		get {
			return _LevelID;
		}
		set {
			_LevelID = value;
			// Name the icon after its level so each one can be found
			gameObject.name = "Level_" + value;
		}
	}

	// Sent by the GUI when the icon is tapped
	void OnClick() {
		if(LevelID < 0) {
			return;
		}

		if(LevelManager.Instance.IsLevelLocked(LevelID)) {
			MessagePopupHandler.Instance.SetValues("Level locked!", GetLockReason(), "Tap to continue!", false);
			return;
		}

		LevelManager.Instance.SetActiveLevelID(LevelID);
		LevelManager.Instance.LastBriefLevel = LevelID;
		LevelManager.Instance.SetLevelState(LevelManager.PlayerLevelStates.PlaneSelection);
		MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.PlaneSelect, true);
	} // End of OnClick()

	// What the player must do to unlock this level
	string GetLockReason() {
		LevelManager Levels = LevelManager.Instance;
		int PageID = Mathf.FloorToInt((LevelID - 1) / Levels.LevelsPerPage);

		if(Levels.IsPageLocked(PageID)) {
			if(PageID >= Levels.GetTotalPages()) {
				return "New exciting levels are coming soon!";
			}
			// A page opens with the boss level of the page before it
			int BossLevelID = 3 + ((PageID - 1) * Levels.LevelsPerPage);
			return "Complete the [FFFF11]" + Levels.GetLevelName(BossLevelID).ToLower() + "[-] mission to unlock the " + Levels.PageNames[PageID].ToLower() + "!";
		} else if(Levels.IsLevelFreeFlight(LevelID)) {
			return "Earn [FFFF11]" + Levels.GetStarsRequiredToUnlock(LevelID) + "[-] :star: to unlock this free flight!";
		}
		return "Complete the [FFFF11]" + Levels.GetLevelName(LevelID - 1).ToLower() + "[-] mission to unlock this one!";
	} // End of GetLockReason()
}
