using UnityEngine;

/// <summary>
/// Tells the player on the pass screen what is still missing for every star of the level, or that
/// they have them all.
/// </summary>
public class Display5StarsHint : MonoBehaviour
{
	public static Display5StarsHint Instance;

	private UILabel SelfUILabel;

	void Awake()
	{
		Instance = this;
		SelfUILabel = GetComponent<UILabel>();
	}

	// BonusStar is whether this flight found the bonus star, Stars the level's best star count
	public void UpdateMessage(bool BonusStar, int Stars)
	{
		if (Stars >= 3)
		{
			SelfUILabel.text = "[FFCA28]Every star of this level unlocked, well done pilot![-]";
		}
		else if (!BonusStar)
		{
			// The pilot report gives at most two stars, the third is the hidden bonus star
			SelfUILabel.text = "Hint: find the hidden [FFCA28]bonus star[-] on this level for an extra star!";
		}
		else
		{
			SelfUILabel.text = "Hint: land smoothly, on time and without crashing to score [55FF33]80%[-] for two stars!";
		}
	}
}
