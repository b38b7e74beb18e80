/*
 * Wraps the Google Mobile Ads SDK in a plain singleton created lazily through Instance. Init picks
 * the ad unit IDs for the platform, creates a bottom banner that is loaded and then hidden, and
 * creates an interstitial that is loaded at once and reloaded every time it closes. The show, hide
 * and query methods act on those objects, so Init must run before them. Nearly every method
 * returns early in the Unity editor, where no ad objects are created. Reward-video events only
 * forward status text to the optional action set by SetMessageAction.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdmobManager
{
	/// <summary>
	/// Created on the first read of Instance and then kept for the life of the process.
	/// </summary>
	static AdmobManager instance = null;

	static public AdmobManager Instance {
		get {
			if (instance == null) {
				instance = new AdmobManager ();
			}

			return instance;
		}
	}


	//ANDROID
	private const string ANDROID_ADMOB_APPID = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
	private const string ANDROID_ADMOB_BANNER = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	private const string ANDROID_ADMOB_INTERSTITIAL = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";


	//iOS
	private const string IOS_ADMOB_APPID = "ca-app-pub-XXXXXXXXXXXXXXXX~YYYYYYYYYY";
	private const string IOS_ADMOB_BANNER = "ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ";
	private const string IOS_ADMOB_INTERSTITIAL = "ca-app-pub-XXXXXXXXXXXXXXXX/WWWWWWWWWW";

	GoogleMobileAds.Api.BannerView banner;
	GoogleMobileAds.Api.BannerView big_banner;
	GoogleMobileAds.Api.InterstitialAd interstitial;

	string bannerID;
	string interstitialID;

	/// <summary>
	/// Optional receiver for reward-video status strings. Each handler checks it for null, so
	/// events raised before SetMessageAction are dropped.
	/// </summary>
	UnityEngine.Events.UnityAction<string> actionMessage;

	/**
	 * 광고 조정용 이벤트 핸들러
	 * **/
	System.Action interstitailClosedCallBack;

	/// <summary>
	/// Each read builds a fresh AdRequest with default settings, so every load gets its own
	/// request.
	/// </summary>
	AdRequest adRequest {
		get {
			return new AdRequest.Builder ()
				.Build ();
		}
	}

	public void SetMessageAction (UnityEngine.Events.UnityAction<string> actionMessage)
	{
		this.actionMessage = actionMessage;
	}

	public void Init ()
	{

		// In the editor, banner and interstitial stay null. The matching editor checks in the
		// other methods keep them from touching those fields.
		if (Application.isEditor) {
			return;
		}

		SetAdID ();

		// Uses the standard banner size at the bottom of the screen. It is loaded immediately but
		// stays hidden until ShowBanner is called.
		banner = new BannerView (bannerID, AdSize.Banner, AdPosition.Bottom);
        banner.LoadAd(adRequest);
        banner.Hide();

		interstitial = new InterstitialAd (interstitialID);
		LoadInterstitial ();

		// Reloading on close keeps a new interstitial ready for the next ShowInterstitial. The
		// first load happens just above, before this handler is attached.
		interstitial.OnAdClosed += (object sender, EventArgs args) => {
			LoadInterstitial ();
		};
	}

	void SetAdID ()
	{

		// On any platform other than Android or iPhone, both IDs remain null.
		if (Application.platform == RuntimePlatform.Android) {
			bannerID = ANDROID_ADMOB_BANNER;
			interstitialID = ANDROID_ADMOB_INTERSTITIAL;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {

			bannerID = IOS_ADMOB_BANNER;
			interstitialID = IOS_ADMOB_INTERSTITIAL;
		}
	}
	

	void SetRewardEvent ()
	{
		if (Application.isEditor) {
			return;
		}

		// Each call of SetRewardEvent adds another full set of handlers to the SDK's shared
		// reward-video instance.
		RewardBasedVideoAd.Instance.OnAdLoaded += (object sender, EventArgs args) => {

			if (actionMessage != null) {
				actionMessage ("Reward OnAdLoaded");
			}
		};

		RewardBasedVideoAd.Instance.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {

			if (actionMessage != null) {
				actionMessage ("Reward OnAdFailedToLoad = " + args.Message);
			}
		};

		RewardBasedVideoAd.Instance.OnAdOpening += (object sender, EventArgs args) => {

			if (actionMessage != null) {
				actionMessage ("Reward OnAdOpening");
			}
		};

		RewardBasedVideoAd.Instance.OnAdStarted += (object sender, EventArgs args) => {

			if (actionMessage != null) {
				actionMessage ("Reward OnAdStarted");
			}
		};

		RewardBasedVideoAd.Instance.OnAdRewarded += (object sender, Reward args) => {

			if (actionMessage != null) {
				actionMessage ("Reward OnAdRewarded");
			}
		};

		RewardBasedVideoAd.Instance.OnAdClosed += (object sender, EventArgs args) => {

			if (actionMessage != null) {
				actionMessage ("Reward OnAdClosed");
			}
		};

		RewardBasedVideoAd.Instance.OnAdLeavingApplication += (object sender, EventArgs args) => {
			if (actionMessage != null) {
				actionMessage ("Reward OnAdLeavingApplication");
			}

		};

	}

	void LoadInterstitial ()
	{
		if (Application.isEditor) {
			return;
		}

		interstitial.LoadAd (adRequest);
	}

	public void ShowBanner ()
	{
		if (Application.isEditor) {
			return;
		}

		banner.Show ();
	}

	public void HideBanner ()
	{
		if (Application.isEditor) {
			return;
		}

		banner.Hide ();
	}

	public void ShowBicBanner ()
	{
		if (Application.isEditor) {
			return;
		}
	}

	public void HideBicBanner ()
	{
		if (Application.isEditor) {
			return;
		}
	}




	public void ShowInterstitial ()
	{
		if (Application.isEditor) {
			return;
		}

		interstitial.Show ();
	}

	/// <summary>
	/// Returns false in the editor, so callers there always see the interstitial as not ready.
	/// </summary>
	public bool IsInterstitialLoaded ()
	{
		if (Application.isEditor) {
			return false;
		}

		return interstitial.IsLoaded ();
	}

	/***************
	 * 리워드비디오
	 * ****************/
	public bool isRewardLoaded ()
	{
		if (Application.isEditor) {
			return false;
		}

		// Reads load state from the SDK's shared reward-video instance rather than from a field of
		// this class.
		return RewardBasedVideoAd.Instance.IsLoaded ();
	}

	public void ShowReward ()
	{
		
	}

}
