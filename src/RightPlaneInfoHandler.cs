using UnityEngine;

/// <summary>
/// The info panel beside the plane list: the selected plane's stats, whether it is owned, its
/// price, and the buy or fly button.
/// </summary>
public class RightPlaneInfoHandler : MonoBehaviour {
	public UILabel NameLabel;
	public UILabel SpeedLabel;
	public UILabel HandlingLabel;
	public UILabel WeightLabel;
	public UILabel FuelLabel;
	public UILabel SeatsLabel;
	public UILabel OwnedLabel;
	public UILabel PriceLabel;
	public UILabel LockLabel;

	public GameObject FlyButton;
	public UILabel FlyButtonLabel;
	public GameObject BuyButton;

	/// <summary>
	/// Speed, handling, weight and fuel are ratings from 0 to 1. Price already has any live
	/// discount taken off.
	/// </summary>
	public void SetValues(string PlaneName, float Speed, float Handling, float Weight, float Fuel, int Seats, bool HasPlane, bool HasCompletedTraining,
	                      bool HasRequiredPlaneLevel, bool IsRewardedOnly, string ShortRewardLockMessage, string RewardLockMessage, int Price) {
		NameLabel.text = "[FFC928]" + PlaneName + "[-]";
		SpeedLabel.text = "speed: " + GetRating(Speed);
		HandlingLabel.text = "handling: " + GetRating(Handling);
		WeightLabel.text = "weight: " + GetRating(Weight);
		FuelLabel.text = "fuel: " + GetRating(Fuel);
		SeatsLabel.text = "seats: " + Seats;

		if(HasPlane) {
			OwnedLabel.text = "owned";
			PriceLabel.text = string.Empty;
			LockLabel.text = string.Empty;
			// A plane not trained on yet flies its training mission first
			FlyButtonLabel.text = HasCompletedTraining ? "Fly" : "Training";
		} else {
			OwnedLabel.text = "not owned";
			if(IsRewardedOnly) {
				PriceLabel.text = ShortRewardLockMessage;
				LockLabel.text = RewardLockMessage;
			} else {
				PriceLabel.text = "[459F49]$[-]:space:" + Price.ToString("N0");
				LockLabel.text = HasRequiredPlaneLevel ? string.Empty : "Unlock more regions to buy this plane!";
			}
		}

		FlyButton.SetActive(HasPlane);
		BuyButton.SetActive(!HasPlane);
	} // End of SetValues()

	// A rating of 0.35 shows as 35%
	string GetRating(float Rating) {
		return Mathf.RoundToInt(Rating * 100) + "%";
	} // End of GetRating()
}
