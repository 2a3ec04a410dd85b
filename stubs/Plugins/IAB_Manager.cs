// Stand-in for the in-app billing plug-in and its wrapper: the store answers unpaid, so no product is
// owned and no price is known, and every price label says so. Only a test's own call to
// SetPurchasedForTest marks a product owned; nothing in the game or the host calls it.
using System.Collections.Generic;
using UnityEngine;

public class IAB_Manager : MonoBehaviour {
	public static IAB_Manager Instance;

	public bool IsInitialised;
	public List<string> OwnedProducts = new List<string>();

	void Awake() {
		Instance = this;
	}

	public void Init() {
		IsInitialised = true;
	}

	/// <summary>
	/// Asks the store for prices; none comes back, so each handler shows its product as unavailable
	/// (or owned, for a product a test marked).
	/// </summary>
	public void UpdateIABPrices() {
		if(GameManager.Instance == null) return;
		foreach(IAB_PriceHandler Handler in GameManager.Instance.PriceHandlers) {
			if(Handler == null) continue;
			Handler.ShowPrice(OwnedProducts.Contains(Handler.ProductID) ? IAB_PriceHandler.OwnedText : IAB_PriceHandler.UnavailableText);
		}
	}

	public bool IsOwned(string ProductID) {
		return OwnedProducts.Contains(ProductID);
	}

	/// <summary>
	/// For tests only: marks a product as bought.
	/// </summary>
	public void SetPurchasedForTest(string ProductID) {
		if(!OwnedProducts.Contains(ProductID)) OwnedProducts.Add(ProductID);
	}
}
