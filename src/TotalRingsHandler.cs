using UnityEngine;

/// <summary>
/// Shows the free flight rings collected of the 100 there are, on the UILabel beside it.
/// </summary>
public class TotalRingsHandler : MonoBehaviour {
	// Rings placed in free flight (LevelManager spawns 100 minus those collected).
	public const int TotalRings = 100;

	public void UpdateTotalRingsLabel(){
		// Looked up on each call, since the label may not have been active yet to run Awake.
		GetComponent<UILabel>().text = SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected + "/" + TotalRings;
	}
}
