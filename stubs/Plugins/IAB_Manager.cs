// Stand-in for the in-app billing plug-in and its wrapper: the store here sells nothing, so asking for
// prices fills every price label with "Unavailable".
using UnityEngine;

public class IAB_Manager : MonoBehaviour {
	public static IAB_Manager Instance;

	void Awake() {
		Instance = this;
	}

	public void Init() {
	}

	/// <summary>
	/// Asks the store for prices; none comes back, so each handler shows its product as unavailable.
	/// </summary>
	public void UpdateIABPrices() {
		if(GameManager.Instance == null) return;
		foreach(IAB_PriceHandler Handler in GameManager.Instance.PriceHandlers) {
			if(Handler == null) continue;
			Handler.ShowPrice(IAB_PriceHandler.UnavailableText);
		}
	}
}
