/*
 * Controls when ads appear. AdMob banners and interstitials go through AdmobManager, but only
 * after Init_Admob has run once and only while DataManager reports that the no-ads item has not
 * been bought. Rewarded video goes through Unity Ads instead: ViewVideo stores the caller's
 * callback, and HandleShowResult reduces the show result to a bool that it passes back. The AdMob
 * event handler methods have empty bodies.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using UnityEngine.Advertisements;


public class ADManager : MonoSingleton<ADManager>
{
	/// <summary>
	/// Set only by Init_Admob. ViewBanner and ViewInterstitail do nothing while it is false, but
	/// CloseBanner does not check it.
	/// </summary>
	bool isInit_ADMob = false;

	void Awake ()
	{
		DontDestroyOnLoad (this.gameObject);
	}

	/// <summary>
	/// A second call returns early, so AdmobManager.Init does not create the banner and
	/// interstitial again.
	/// </summary>
	public void Init_Admob ()
	{
		if (isInit_ADMob) {
			//이미 셋업 된 상태이므로 리턴
			return;
		}

		AdmobManager.Instance.Init ();
		isInit_ADMob = true;
	}

	/*
		배너
	 */
	public void ViewBanner ()
	{
		if (isInit_ADMob == false) {
			return;
		}

		//인기템 구매 하였으면 노출 안 시킴
		if (DataManager.GetData.commonInfo.GetPurchasedNoAds ()) {
			return;
		}

		AdmobManager.Instance.ShowBanner ();
	}

	public void CloseBanner ()
	{
		AdmobManager.Instance.HideBanner ();
	}

	public void ViewInterstitail ()
	{
		if (isInit_ADMob == false) {
			return;
		}

		// This is the same no-ads rule that ViewBanner applies.
		if (DataManager.GetData.commonInfo.GetPurchasedNoAds ()) {
			return;
		}

		AdmobManager.Instance.ShowInterstitial ();
	}

	public void HandleOnAdLoaded (object sender, EventArgs args)
	{
	}

	public void HandleOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
	}

	public void HandleOnAdOpened (object sender, EventArgs args)
	{
	}

	public void HandleOnAdClosed (object sender, EventArgs args)
	{
	}

	public void HandleOnAdLeftApplication (object sender, EventArgs args)
	{
	}

	public void HandleOnAdLoaded_Interstitial (object sender, EventArgs args)
	{
	}

	public void HandleOnAdFailedToLoad_Interstitial (object sender, AdFailedToLoadEventArgs args)
	{
	}

	public void HandleOnAdOpened_Interstitial (object sender, EventArgs args)
	{
	}

	public void HandleOnAdClosed_Interstitial (object sender, EventArgs args)
	{
	}

	public void HandleOnAdLeftApplication_Interstitial (object sender, EventArgs args)
	{
	}

	/* 유니티에드
		광고 보기 완료 이벤트
	 */
	static Action<bool> uy;
	/// <summary>
	/// Starts as a no-op so HandleShowResult always has a delegate to call. Each ViewVideo call
	/// replaces it, so only the most recent caller is notified.
	/// </summary>
	Action<bool> OnVideoFinished = x => {
	};

	public void ViewVideo (Action<bool> callback)
	{
		OnVideoFinished = callback;

		// When the "rewardedVideo" placement is not ready, the callback still runs with false,
		// synchronously inside this call.
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions {
				resultCallback = HandleShowResult
			};
			Advertisement.Show ("rewardedVideo", options);
		} else {
			HandleShowResult (ShowResult.Failed);
		}
	}

	/// <summary>
	/// Finished maps to true, and Skipped and Failed both map to false, so callers cannot tell a
	/// skip from a failure.
	/// </summary>
	void HandleShowResult (ShowResult result)
	{
		bool res = false;

		switch (result) {
			case ShowResult.Finished:
				res = true;
				break;
			case ShowResult.Skipped:
				res = false;
				break;
			case ShowResult.Failed:
				res = false;
				break;
		}

		// Needed because ViewVideo may have stored a null callback.
		if (OnVideoFinished != null) {
			OnVideoFinished (res);
		}
	}
}
