using UnityEngine;

/// <summary>
/// Shows the stars earned of those possible ("earned/possible") on the UILabel beside it.
/// </summary>
public class TotalStarsHandler : MonoBehaviour {
	public void UpdateTotalStarsLabel(){
		// Looked up on each call, since the label may not have been active yet to run Awake.
		GetComponent<UILabel>().text = GameManager.Instance.TotalStarsEarned + "/" + GameManager.Instance.TotalStarsPossible;
	}
}
