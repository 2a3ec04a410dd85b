/*
 * Turns an options-menu action into a button state change, a game setting, an analytics event and
 * a settings save. Buttons sit in groups, and SetButton finds the group and the handler for an
 * action by a linear scan. A group with OnlyAllowOneActive acts like a radio set: every member is
 * turned off, then the chosen one is turned on. Each action the switch knows is forwarded to
 * GameManager, logged as a tap event unless the call came from script, and may open a popup. The
 * settings slot is saved only for those actions. Instance is set in Awake, so callers need that to
 * have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsButtonManager : MonoBehaviour {
	/// <summary>
	/// Members are compared by value in the scans below; ToggleNotifications is pinned to 0 and the
	/// rest follow in declaration order, so inserting a member renumbers every later one.
	/// </summary>
	public enum ButtonAction{
		ToggleNotifications = 0,
		ToggleNotificationsVibration,
		ToggleNotificationsSound,
		
		ToggleSound,
		ToggleSoundMusic,
		ToggleSoundEffects,
		
		SetQualityHigh,
		SetQualityMedium,
		SetQualityLow,


		SetTiltControls,
		SetButtonControls,
		ToggleBatterySave,

		SetDifficultyHard,
		SetDifficultyNormal,
		SetDifficultyEasy
	};

	/// <summary>
	/// Overwritten by each Awake, so with two managers in a scene the later one wins.
	/// </summary>
	public static OptionsButtonManager Instance;
	

	public string EnabledSpriteName, DisabledSpriteName;

	/// <summary>
	/// Searched in list order; the first group holding a handler for an action wins, so a duplicate
	/// action in a later group is never reached.
	/// </summary>
	public List<OptionHandlerGroups> OptionButtonHandlers = new List<OptionHandlerGroups>();

	void Awake(){
		Instance = this;
	}

	/// <summary>
	/// Returns the first group that holds a handler for the action, or null when none does; the
	/// cost grows with the total number of handlers.
	/// </summary>
	public OptionHandlerGroups FindOptionButtonGroup(ButtonAction RequestedButtonAction){
		foreach (OptionHandlerGroups Group in OptionButtonHandlers) {
			foreach(OptionsButtonHandler Handler in Group.OptionButtonHandlers){
				if(Handler.CurrentButtonAction == RequestedButtonAction) return Group;
			}
		}

		return null;
	}

	/// <summary>
	/// Same scan as FindOptionButtonGroup but returns the handler; both stop at the first match, so
	/// the handler always belongs to the group that method returns.
	/// </summary>
	public OptionsButtonHandler FindOptionButtonHandler(ButtonAction RequestedButtonAction){
		foreach (OptionHandlerGroups Group in OptionButtonHandlers) {
			foreach(OptionsButtonHandler Handler in Group.OptionButtonHandlers){
				if(Handler.CurrentButtonAction == RequestedButtonAction) return Handler;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns false when no handler matches, when a one-active group is asked to disable, or when
	/// the action has no case below; true means the setting was applied and saved. ScriptAction
	/// true suppresses the tap events and most popups.
	/// </summary>
	public bool SetButton(ButtonAction RequestedButtonAction, bool Enabled,  bool ScriptAction = false){
		bool ActionTaken = true;

		OptionHandlerGroups Group = FindOptionButtonGroup(RequestedButtonAction);
		OptionsButtonHandler Handler = FindOptionButtonHandler(RequestedButtonAction);

		if(Handler == null || Group == null) return false;

		// Enabling clears every member, including the requested one, which is set again at the
		// next step; a disable request is refused before anything changes, so a member stays on.
		if(Group.OnlyAllowOneActive) {
			if(Enabled){
				foreach (OptionsButtonHandler ChildHandler in Group.OptionButtonHandlers) {
					ChildHandler.ToggleState(false);
				}
			}
			else{
				return false;
			}
		}
		
		Handler.ToggleState(Enabled); 



		// Quality, control and difficulty cases ignore Enabled and always apply their level, so
		// they are only meant to be turned on within their group.
		switch (RequestedButtonAction) {
		case ButtonAction.ToggleNotifications :
			GameManager.Instance.SetNotifications(Enabled);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Notifications " + (Enabled ? "enabled" : "disabled"),string.Empty,0);
			}
			break;

		case ButtonAction.ToggleNotificationsSound :
			GameManager.Instance.SetNotificationsSound(Enabled);
			
			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Notification sound " + (Enabled ? "enabled" : "disabled"),string.Empty,0);
			}

			break;
		case ButtonAction.ToggleNotificationsVibration :
			GameManager.Instance.SetNotificationsVibration(Enabled);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Notification vibration " + (Enabled ? "enabled" : "disabled"),string.Empty,0);
			}
			break;

		case ButtonAction.ToggleSound :
			GameManager.Instance.SetSound(Enabled);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Master sound " + (Enabled ? "enabled" : "disabled"),string.Empty,0);
			}
			break;
		case ButtonAction.ToggleSoundMusic :
			GameManager.Instance.SetSoundMusic(Enabled);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Music " + (Enabled ? "enabled" : "disabled"),string.Empty,0);
			}
			break;
		case ButtonAction.ToggleSoundEffects :
			GameManager.Instance.SetSoundEffects(Enabled);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Effects " + (Enabled ? "enabled" : "disabled"),string.Empty,0);
			}
			break;


		// The explanation popup appears only when turning the mode on from a tap; the GameManager
		// call runs for script calls as well.
		case ButtonAction.ToggleBatterySave :
			if(!ScriptAction){
				if(Enabled){
					MessagePopupHandler.Instance.SetValues("Battery Save Mode","Battery save mode limits the framerate of the game so your device doesn't need to work as hard!\n\n[c][FF3333]Lowering quality level will also improve battery usage![-][/c]","Tap to continue!",false);
				}

				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Battery save " + (Enabled ? "enabled" : "disabled"),string.Empty,0);
			}
			GameManager.Instance.SetBatterySave(Enabled);

			break;


		case ButtonAction.SetQualityHigh:
			GameManager.Instance.SetQualityLevel(GameManager.QualityLevels.High, true);
			
			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","High quality set",string.Empty,0);
			}
			break;
		case ButtonAction.SetQualityMedium:
			GameManager.Instance.SetQualityLevel(GameManager.QualityLevels.Mid, true);
			
			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Medium quality set",string.Empty,0);
			}
			break;
		case ButtonAction.SetQualityLow:
			GameManager.Instance.SetQualityLevel(GameManager.QualityLevels.Low, true);
			
			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Low quality set",string.Empty,0);
			}
			break;



		case ButtonAction.SetTiltControls:
			GameManager.Instance.SetControlMethod(GameManager.ControlModes.Accelerometer);
			
			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Options tilt controls set",string.Empty,0);
			}
			break;
		case ButtonAction.SetButtonControls:
			GameManager.Instance.SetControlMethod(GameManager.ControlModes.Buttons);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Options button controls set",string.Empty,0);
			}
			break;



		// Each difficulty popup shows only for a tap that enables it; the bonus percentages exist
		// only as text in these strings.
		case ButtonAction.SetDifficultyHard:
			GameManager.Instance.SetDifficultyLevel(GameManager.DifficultyLevels.Hard, true);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Hard difficulty set",string.Empty,0);
				
				if(Enabled){
					MessagePopupHandler.Instance.SetValues("Hard Difficulty Mode","Difficulty affects plane landings, you must land gentler at higher difficulties!\n\n[c][FF3333]Hard mode rewards a [FF9933]10% bonus[-]![-][/c]","Tap to continue!",false);
				}
			}
			break;
		case ButtonAction.SetDifficultyNormal:
			GameManager.Instance.SetDifficultyLevel(GameManager.DifficultyLevels.Normal, true);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Normal difficulty set",string.Empty,0);

				if(Enabled){
					MessagePopupHandler.Instance.SetValues("Normal Difficulty Mode","Difficulty affects plane landings, you must land gentler at higher difficulties!\n\n[c][FF3333]Normal mode rewards a [FF9933]5% bonus[-]![-][/c]","Tap to continue!",false);
				}
			}
			break;
		case ButtonAction.SetDifficultyEasy:
			GameManager.Instance.SetDifficultyLevel(GameManager.DifficultyLevels.Easy, true);

			if(!ScriptAction){
				GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Easy difficulty set",string.Empty,0);

				if(Enabled){
					MessagePopupHandler.Instance.SetValues("Easy Difficulty Mode","Difficulty affects plane landings, you must land gentler at higher difficulties!\n\n[c][FF3333]Easy mode rewards [ff9933]no bonus[-]![-][/c]","Tap to continue!",false);
				}
			}
			break;

		// An action with a handler but no case here has already had its button state changed
		// above, yet no setting is applied or saved and false is returned.
		default:
			ActionTaken = false;
			break;
		}



		// One save of the settings slot per successful call, after the GameManager setter has run.
		if(ActionTaken) SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

		return ActionTaken;
	}
}
