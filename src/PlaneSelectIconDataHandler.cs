using UnityEngine;

/// <summary>
/// One plane icon in the plane selection list. Tapping it selects the plane when the mission
/// allows it.
/// </summary>
public class PlaneSelectIconDataHandler : MonoBehaviour {
	public UISprite Background;
	public UISprite PlaneIcon;
	public UILabel PlaneName;
	public UILabel DiscountLabel;
	public GameObject SelectedMarker;
	public GameObject NotUsableOverlay;

	// Plane this icon stands for
	public int PlaneID { get; private set; }

	// Whether the plane may fly the active level
	public bool IsUsable { get; private set; }

	// Colour of a plane that can't fly the active level
	private static readonly Color NotUsableColor = new Color(0.4f, 0.4f, 0.4f, 1f);

	/// <summary>
	/// The model is shown by PlaneManager.SelectPlane, the icon only shows the plane's name,
	/// sprite and discount.
	/// </summary>
	public void SetValues(int InPlaneID, Color DiscountedColor, string IconSpriteName, string ShortName, bool IsDiscounted, GameObject PlaneModel, bool InIsUsable, int DiscountPercentage) {
		PlaneID = InPlaneID;
		IsUsable = InIsUsable;
		// Name the icon after its plane so each one can be found
		gameObject.name = "PlaneIcon_" + PlaneID;

		Background.color = DiscountedColor;
		PlaneIcon.spriteName = IconSpriteName;
		PlaneIcon.color = IsUsable ? Color.white : NotUsableColor;
		PlaneName.text = ShortName;

		DiscountLabel.gameObject.SetActive(IsDiscounted);
		DiscountLabel.text = "-" + DiscountPercentage + "%";

		NotUsableOverlay.SetActive(!IsUsable);
	} // End of SetValues()

	public void SetSelectedState(bool Selected) {
		SelectedMarker.SetActive(Selected);
	} // End of SetSelectedState()

	// Sent by the GUI when the icon is tapped
	void OnClick() {
		// Planes not allowed on this mission can't be picked
		if(!IsUsable) {
			return;
		}
		PlaneManager.Instance.SelectPlane(PlaneID);
	} // End of OnClick()
}
