using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

	//Handle this script's initial activity
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
}
