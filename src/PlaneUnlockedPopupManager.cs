using UnityEngine;

/// <summary>
/// Shows the plane just bought, by name and icon. A tap closes it.
/// </summary>
public class PlaneUnlockedPopupManager : MonoBehaviour {
	public static PlaneUnlockedPopupManager Instance;

	public GameObject PopupContainer;

	public UILabel PlaneNameLabel;
	public UISprite PlaneIconSprite;

	void Awake(){
		Instance = this;
	}

	public void SetValues(int PlaneID){
		PlaneInternalData Plane = PlaneManager.Instance.GetPlaneData(PlaneID);
		PlaneNameLabel.text = Plane.PlaneName;
		PlaneIconSprite.spriteName = Plane.IconSpriteName;

		PopupContainer.SetActive(true);
	}

	public void Close(){
		PopupContainer.SetActive(false);
	}
}
