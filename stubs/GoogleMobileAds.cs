// Stand-in for the Google Mobile Ads (AdMob) plugin: the banner, interstitial and reward-video
// members that AdmobManager and ADManager call. No ads are fetched: loads succeed at once, and
// showing or hiding an ad is written to StandIns.Record.
using System;

namespace GoogleMobileAds.Api {
	public enum AdPosition {
		Bottom
	}

	public class AdSize {
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class Reward : EventArgs {
	}

	public class BannerView {
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
		}

		public void LoadAd(AdRequest request) {
		}

		public void Show() {
			StandIns.Record.Add("ad: banner shown");
		}

		public void Hide() {
			StandIns.Record.Add("ad: banner hidden");
		}
	}

	public class InterstitialAd {
		bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) {
		}

		public void LoadAd(AdRequest request) {
			loaded = true;
		}

		public bool IsLoaded() {
			return loaded;
		}

		// The ad is shown and closed at once; the game reloads it from OnAdClosed.
		public void Show() {
			StandIns.Record.Add("ad: interstitial shown");
			loaded = false;
			if (OnAdClosed != null) {
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}

	// The game subscribes to these events but never loads a reward video through this plugin
	// (its rewarded video comes from Unity Ads), so none of them is raised.
#pragma warning disable CS0067
	public class RewardBasedVideoAd {
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public bool IsLoaded() {
			return false;
		}
	}
#pragma warning restore CS0067
}
