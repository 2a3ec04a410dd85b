using UnityEngine;

/// <summary>
/// Assumes PlaneManager.Instance and its CurrentPlane index are valid when this label is enabled.
/// </summary>
public class DisplaySelectedPlane : MonoBehaviour {
	private UILabel SelfUILabel;

	// Use this for initialization
	void Awake() {
		//Get the specific object label component it's attached to
		SelfUILabel = GetComponent<UILabel>();
	}

	// Use this for initialization
	void OnEnable() {
		//Show the name of the currently acquired plane
		SelfUILabel.text = "[FFC928]"+PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].PlaneName+"[-]";
	}
}
