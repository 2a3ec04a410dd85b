using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Opens and closes the GUI screens, one root object a screen, indexed by ScreenNames.
/// </summary>
public class MenuScreenManager : MonoBehaviour {
	// Static instance of this class
	public static MenuScreenManager Instance;

	// Every screen of the GUI, the order of the list follows this enum
	public enum ScreenNames {
		Intro,
		LevelSelect,
		PlaneSelect,
		Loading,
		Ingame,
		Pass,
		Fail,
		TrainingFail,
		ControlSelection,
		Options
	} // End of enum ScreenNames

	// Root objects of the screens, indexed by (int)ScreenNames
	public List<GameObject> Screens = new List<GameObject>();

	// The world map, only enabled while flying
	public GameObject MainMap;

	// World objects only enabled while flying
	public List<GameObject> IngameOnlyObjects = new List<GameObject>();

	// Overlay of the ingame screen shown while the game is paused
	public GameObject PauseMenu;

	void Awake() {
		Instance = this;
	} // End of Awake()

	// Opens a screen and runs what that screen needs on entering
	public void OpenScreen(ScreenNames ScreenName, bool CloseOthers) {
		if(CloseOthers) {
			CloseAllScreens(false);
		}

		Screens[(int)ScreenName].SetActive(true);

		switch(ScreenName) {
		case ScreenNames.Intro:
			GameManager.Instance.OnEnterIntroScreen();
			break;
		case ScreenNames.LevelSelect:
			LevelManager.Instance.OnEnterLevelSelection();
			// Show the page the scroller is on, which starts the move to the remembered page
			LevelSelectScreenManager.Instance.ScreenScrollMoved();
			StartCoroutine(ScrollPaperToDefault());
			break;
		case ScreenNames.PlaneSelect:
			PlaneManager.Instance.OnEnterPlaneSelection();
			break;
		case ScreenNames.Ingame:
			UpdateButtonStateHandlers();
			break;
		}
	} // End of OpenScreen()

	public void CloseScreen(ScreenNames ScreenName) {
		Screens[(int)ScreenName].SetActive(false);
	} // End of CloseScreen()

	// Closes every screen, leaving the ingame screen open when KeepIngame is set
	public void CloseAllScreens(bool KeepIngame) {
		for(int ScreenID = 0; ScreenID < Screens.Count; ScreenID++) {
			if(KeepIngame && ScreenID == (int)ScreenNames.Ingame) {
				continue;
			}
			CloseScreen((ScreenNames)ScreenID);
		}
	} // End of CloseAllScreens()

	// Turns every screen object off, also the ones open in the scene from the start
	public void ForceCloseAllScreens() {
		foreach(GameObject CurScreen in Screens) {
			if(CurScreen != null) {
				CurScreen.SetActive(false);
			}
		}
	} // End of ForceCloseAllScreens()

	// Makes each ingame button show the state that it toggles
	public void UpdateButtonStateHandlers() {
		if(Screens.Count <= (int)ScreenNames.Ingame) {
			return;
		}

		foreach(MenuButtonHandler Handler in Screens[(int)ScreenNames.Ingame].GetComponentsInChildren<MenuButtonHandler>(true)) {
			Handler.UpdateState();
		}

		if(PauseMenu != null) {
			PauseMenu.SetActive(GameManager.Instance.IsPaused);
		}
	} // End of UpdateButtonStateHandlers()

	// The paper map rolls back to its top, one step a frame
	IEnumerator ScrollPaperToDefault() {
		while(DragPaper.Instance != null && !DragPaper.Instance.ScrollBackToDefault()) {
			yield return null;
		}
	} // End of ScrollPaperToDefault()
}
