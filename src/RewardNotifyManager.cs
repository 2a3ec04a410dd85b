using UnityEngine;

/// <summary>
/// Shows a reward a push notification gave: a plane discount or coins. A tap closes it.
/// </summary>
public class RewardNotifyManager : MonoBehaviour {
	public enum RewardType{
		Discount,
		Coins
	}

	public static RewardNotifyManager Instance;

	public GameObject RewardContainer;

	public UILabel RewardLabel, BadgeLabel;
	public UISprite RewardSprite;

	// Shown for coin rewards, which come with no sprite of their own.
	public string CoinsSpriteName;

	void Awake(){
		Instance = this;
	}

	/// <summary>
	/// Sprite is the discounted plane's icon; Badge is the text on the icon (e.g. "-30%"), hidden
	/// when empty.
	/// </summary>
	public void SetValues(RewardType Type, string Text, string Sprite, string Badge){
		RewardLabel.text = Text;
		RewardSprite.spriteName = Type == RewardType.Coins ? CoinsSpriteName : Sprite;

		BadgeLabel.text = Badge;
		BadgeLabel.gameObject.SetActive(!string.IsNullOrEmpty(Badge));

		RewardContainer.SetActive(true);
	}

	public void Close(){
		RewardContainer.SetActive(false);
	}
}
