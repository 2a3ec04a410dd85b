using UnityEngine;

/// <summary>
/// Gives and takes the player's coins (SaveDataManager.CoinInfo) and keeps the coin label up to
/// date.
/// </summary>
public class CoinsManager : MonoBehaviour {
	public static CoinsManager Instance;

	public UILabel CoinLabel;

	void Awake(){
		Instance = this;
	}

	public void GiveCoins(int Amount){
		SaveDataManager.Instance.CoinInfo += Amount;
		OnCoinValueChanged(true);
	}

	/// <summary>
	/// Takes no notice of the balance; callers check it first (PlaneManager.CanAffordPlanePrice).
	/// </summary>
	public void RemoveCoins(int Amount){
		SaveDataManager.Instance.CoinInfo -= Amount;
		OnCoinValueChanged(true);
	}

	/// <summary>
	/// Shows the current total on the coin label, and saves the coins when SaveChange is set.
	/// </summary>
	public void OnCoinValueChanged(bool SaveChange){
		if(SaveChange){
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Coins);
		}

		CoinLabel.text = SaveDataManager.Instance.CoinInfo.ToString();
	}
}
