// Stand-in for the in-app billing wrapper's price label: shows the store's price of one product.
using UnityEngine;

public class IAB_PriceHandler : MonoBehaviour {
	public const string UnavailableText = "Unavailable";

	/// <summary>
	/// The label to fill; the UILabel on this object when not set.
	/// </summary>
	public UILabel PriceLabel;

	public void ShowPrice(string Text) {
		if(PriceLabel == null) PriceLabel = GetComponent<UILabel>();
		if(PriceLabel != null) PriceLabel.text = Text;
	}
}
