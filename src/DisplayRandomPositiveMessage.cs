using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PositivePhrases must hold at least one entry, as an empty list makes the index out of range.
/// </summary>
public class DisplayRandomPositiveMessage : MonoBehaviour {
	//Put a list of possible phrases to function as random positive reinforcements
	public List<string> PositivePhrases = new List<string>();

	private UILabel SelfUILabel;

	// Use this for initialization
	void Awake() {
		//Get the specific object label component it's attached to
		SelfUILabel = GetComponent<UILabel>();
	}
	
	// When enabled, the text is updated
	void OnEnable() {
		//Show a random message from the list
		SelfUILabel.text = PositivePhrases[UnityEngine.Random.Range(0, PositivePhrases.Count)];
	}
}
