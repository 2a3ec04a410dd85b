// Stand-in for the AdMob advertising plug-in and its wrapper: it keeps what the game asked for (banner
// size, place and visibility, interstitial wanted) and never gets an ad, so nothing is shown and no
// interstitial is ever ready.
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top }
}

public class AdMob_Manager : MonoBehaviour {
	public static AdMob_Manager Instance;

	// Banner: the last request, whether the game wants it on screen, and whether a popup covers it.
	public bool BannerRequested;
	public GoogleMobileAds.Api.AdSize BannerSize;
	public GoogleMobileAds.Api.AdPosition BannerPosition;
	public bool BannerWantedVisible;
	public bool BannerHiddenByOverlay;

	// Interstitial: asked for and wanted on screen once loaded; loading never finishes.
	public bool IntRequested;
	public bool IntWantedVisible;
	public int InterstitialRequests;

	/// <summary>
	/// No ad is ever filled.
	/// </summary>
	public bool IntIsReady { get { return false; } }

	void Awake() {
		Instance = this;
	}

	public void Init() {
	}

	public void LoadBanner(GoogleMobileAds.Api.AdSize Size, GoogleMobileAds.Api.AdPosition Position, bool Show) {
		BannerRequested = true;
		BannerSize = Size;
		BannerPosition = Position;
		BannerWantedVisible = Show;
		BannerHiddenByOverlay = false;
	}

	public void ShowBanner() {
		BannerWantedVisible = true;
		BannerHiddenByOverlay = false;
	}

	/// <summary>
	/// IsOverlay: hidden only while something covers it (ShowBanner brings it back).
	/// </summary>
	public void HideBanner(bool IsOverlay) {
		BannerWantedVisible = false;
		BannerHiddenByOverlay = IsOverlay;
	}

	public void LoadInterstitial(bool Show) {
		IntRequested = true;
		IntWantedVisible = Show;
		InterstitialRequests++;
	}

	public void CancelInterstitial() {
		IntWantedVisible = false;
	}
}
