// Stand-in for the Google Analytics service plug-in: nothing is sent; every hit is kept in order in Hits
// and written with Debug.Log (never Debug.LogError, which GameManager forwards back here as an error hit).
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {
	public static GoogleAnalytics Instance;

	public string AppVersion = "1.0";

	/// <summary>
	/// Every hit so far: "event|category|action|label|value", "screen|name" or "error|text|fatal".
	/// </summary>
	public List<string> Hits = new List<string>();

	void Awake() {
		Instance = this;
	}

	public void Init() {
		Debug.Log("GoogleAnalytics: started, version " + AppVersion);
	}

	public void LogEvent(string Category, string Action, string Label = "", long Value = 0) {
		Hit("event|" + Category + "|" + Action + "|" + Label + "|" + Value);
	}

	public void LogScreen(string Name) {
		Hit("screen|" + Name);
	}

	public void LogError(string Text, bool Fatal) {
		Hit("error|" + Text + "|" + (Fatal ? "fatal" : "nonfatal"));
	}

	void Hit(string Entry) {
		Hits.Add(Entry);
		Debug.Log("GoogleAnalytics: " + Entry);
	}
}
