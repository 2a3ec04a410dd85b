/*
 * Logs one analytics event each time this object is enabled, the first time the options scroll bar
 * reaches 0.8 or more; OnEnable rearms it.
 */
using UnityEngine;

public class OptionsScrollDownAnalytics : MonoBehaviour {
	public UIScrollBar SelfScrollBar;

	private bool HasLoggedScrollThisOpen;

	void OnEnable(){
		HasLoggedScrollThisOpen = false;
	}

	public void ScrollValueChanged(){
		if(SelfScrollBar.value >= 0.8f && !HasLoggedScrollThisOpen){
			GoogleAnalytics.Instance.LogEvent("Manual Tap Events","Options Scrolled Bottom",string.Empty,0);
			HasLoggedScrollThisOpen = true;
		}
	}
}
