using UnityEngine;

/// <summary>
/// An options screen button; shows its on/off state and asks OptionsButtonManager to flip it when
/// tapped.
/// </summary>
public class OptionsButtonHandler : MonoBehaviour {
	public OptionsButtonManager.ButtonAction CurrentButtonAction;

	// Whether the button is shown as on
	public bool IsEnabled {get; private set;}

	private UISprite SelfSprite;

	/// <summary>
	/// Saved settings are applied while the options screen is still closed, so the sprite is looked
	/// up here rather than in Awake.
	/// </summary>
	public void ToggleState(bool Enabled){
		IsEnabled = Enabled;

		if(SelfSprite == null) SelfSprite = GetComponent<UISprite>();

		if(SelfSprite != null){
			SelfSprite.spriteName = Enabled ? OptionsButtonManager.Instance.EnabledSpriteName : OptionsButtonManager.Instance.DisabledSpriteName;
		}
	}

	// Asks for the opposite state; the manager refuses switching off a one-active group's button
	void OnClick(){
		OptionsButtonManager.Instance.SetButton(CurrentButtonAction, !IsEnabled);
	}
}
