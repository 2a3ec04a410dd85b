using System;
using UnityEngine;

/// <summary>
/// Pushes this widget's bottom anchor down by the banner's height and shows the top banner while
/// enabled.
/// </summary>
public class DisplayGoogleBannerSelfPos : MonoBehaviour {

	private UIWidget SelfWidget;
	
	//UI Scaling stuff
	private float ScrHeight; //Logical height
	private float ScrDPI; //Device DPI
	private int WantedAdHeight; //Ad spot height to make space for
	/// <summary>
	/// DP is ScrDPI/160, so a 320 DPI device gives 2 and a 160 DPI fallback gives 1.
	/// </summary>
	private float DP; //Density independent pixel, which is a multiplier based on the current backwards compatible UI size and the current scaled UI size
	
	// Use this for initialization
	void Awake() {
		//Get the self object that will be resized
		SelfWidget = GetComponent<UIWidget>();

		//Calculate the device information first to determine what size of an ad to ask for
		//Device DPI (dots per inch), which is retrieved from the Android device itself
		ScrDPI = JarLoader.GetDensity();

		//Make sure Android operating system could get the value for the density
		if(ScrDPI <= 0) {
			//Let us know what is going on
			GoogleAnalytics.Instance.LogError("DPI checks failed! Falling back to default!", false);

			//Use the default DPI value, which is pretty much for a legacy Android phone like the G1
			ScrDPI = 160;
		}
		
		//A DP (density independent pixel) is equal to 160 pixels on a device with a 160 DPI
		DP = ScrDPI / 160;
		
		//Divide the size of the screen in pixels by the DP multipler to determine the logical pixel height
		ScrHeight = Screen.height / DP;
	}

	// Use this for initialization
	void OnEnable() {
		//Check the resolution to determine how large of an ad we will want
		//320x50 (Small/Standard Phone Banner):
		//  Phones and Tablets
		//468x60 (Large Tablet Full Banner)
		//  Large 10'' tablets
		//728x90 (Extra Large Tablet Leaderboard)
		//  Large 10'' tablets, and any 7'' and above with a very high resolution aspect

		//Any smaller than 400x, we want to use 320x50
		WantedAdHeight = ScrHeight < 400.0f ? 32 : ScrHeight <= 720.0f ? 50 : 90;

		//Convert the physical wanted ad height to the local size of the UI
		WantedAdHeight = Mathf.RoundToInt(WantedAdHeight / (Screen.height / (float)SelfWidget.root.activeHeight) * SelfWidget.root.pixelSizeAdjustment);

		//Set the size of the bottom anchor to compensate for the ad's space
		SelfWidget.bottomAnchor.absolute = -Mathf.RoundToInt(WantedAdHeight / DP);
		
		//Make sure the banner advertisement is visible
		AdMob_Manager.Instance.LoadBanner(GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top, true);
	}
	
	/// <summary>
	/// Hides the banner whenever this screen is disabled, pairing with the LoadBanner call in
	/// OnEnable.
	/// </summary>
	void OnDisable() {
		//Hide the banner advertisement
		AdMob_Manager.Instance.HideBanner(false);
	}
}
