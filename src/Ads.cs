/*
 * Drives MoPub banner, interstitial and rewarded video ads and the premium state that removes
 * banner and interstitial ads. Ad availability lives in flags set by MoPub load events and cleared
 * when an ad is shown, clicked, dismissed, fails or expires; most clearing handlers immediately
 * request a new ad. Rewarded video playback is tracked through OnApplicationPause, since the app
 * is paused while the ad covers it. Premium is persisted in PlayerPrefs and can also be switched
 * on by Update polling IAP ownership. In the FSAfterRV test group, only the first rewarded video
 * is a real one; later rewarded requests are served with interstitials.
 */
using UnityEngine;

public class Ads : Singleton<Ads>, Kernel.INewGame
{
	private const string BANNER_AD_UNIT = "YOUR_BANNER_AD_UNIT_ID";
	private const string INTERSTITIAL_AD_UNIT = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	private const string REWARDED_VIDEO_AD_UNIT = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

	/// <summary>
	/// Mirrors PlayerPrefs "premium" == 1; once true, nothing in this class sets it back to false.
	/// </summary>
	private bool isPremium;
	/// <summary>
	/// Set only by onInterstitialLoadedEvent and cleared by every other interstitial event handler.
	/// </summary>
	private bool hasInterstitial;
	/// <summary>
	/// Set to true only in ShowRewardedVideo for the FSAfterRV group and never reset here, so the
	/// switch lasts for the rest of the session.
	/// </summary>
	private bool nowShowInterstitials;
	private bool hasRewardedVideo;
	private OnRewardedVideoFinished rewardedVideoCallback;

	#region Ad Events Enum
	/// <summary>
	/// Steps of a rewarded video as seen through app pause and resume: None, then
	/// WillShowRewardedVideo when the ad is requested, then DisplayingRewardedVideo once the app
	/// pauses.
	/// </summary>
	private enum AdEvents
	{
		None,
		WillShowRewardedVideo,
		DisplayingRewardedVideo,
	}
	#endregion
	private AdEvents currentEvent;

	#region Unity Lifecycle
	private void Start()
	{
		InitializePremium();
		InitializeAds();
	}

	private void InitializePremium()
	{
		if (PlayerPrefs.GetInt("premium", 0) == 1)
		{
			BecomePremium();
			return;
		}

		// Reserves banner height: 50 density-independent units converted to pixels, e.g. on a 320
		// dpi screen 50 * 320 / 160 = 100 pixels.
		GameCamera.i.SyncBanner(50 * Screen.dpi / 160);
	}

	public void BecomePremium()
	{
		// The guard makes this safe to call repeatedly, which matters because Update and the
		// purchase handler can both call it.
		if (isPremium)
			return;

		isPremium = true;
		PlayerPrefs.SetInt("premium", 1);
		PlayerPrefs.Save();
		GameCamera.i.SyncBanner(0);
		// Only the banner is destroyed; interstitials are blocked later by the isPremium check in
		// ShowInterstitial, and rewarded videos stay available.
		MoPub.destroyBanner(BANNER_AD_UNIT);
	}

	private void Update()
	{
		// Polled every frame so a product already owned, for example after a restore, switches to
		// premium as soon as IAP is initialized.
		if (!isPremium && EasyMobile.IAPManager.IsInitialized() && EasyMobile.IAPManager.IsProductOwned("Premium"))
			BecomePremium();
	}
	#endregion

	#region Ads System
	private void InitializeAds()
	{
		// Rewarded video is set up before the premium check, so premium users can still watch
		// rewarded videos.
		MoPub.loadRewardedVideoPluginsForAdUnits(new string[] { REWARDED_VIDEO_AD_UNIT });
		MoPub.initializeRewardedVideo();
		MoPub.requestRewardedVideo(REWARDED_VIDEO_AD_UNIT, null, null, 99999, 99999);

		if (isPremium)
			return;

		MoPub.loadBannerPluginsForAdUnits(new string[] { BANNER_AD_UNIT });
		MoPub.loadInterstitialPluginsForAdUnits(new string[] { INTERSTITIAL_AD_UNIT });
		MoPub.createBanner(BANNER_AD_UNIT, MoPubAdPosition.BottomCenter);
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
	}

	public void OnNewGame()
	{
		// Each new game retries any ad type not currently loaded, covering failures that did not
		// re-request on their own.
		if (!HasInterstitial())
			MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
		if (!HasRewardedVideo())
			MoPub.requestRewardedVideo(REWARDED_VIDEO_AD_UNIT, null, null, 99999, 99999);
	}

	public bool HasInterstitial()
	{
		return hasInterstitial;
	}

	public void ShowInterstitial()
	{
		if (!HasInterstitial() || isPremium)
			return;

		MoPub.showInterstitialAd(INTERSTITIAL_AD_UNIT);
	}

	public bool HasRewardedVideo()
	{
		// In interstitial mode a rewarded request is answered by whether an interstitial is
		// loaded; otherwise both the local flag and MoPub's own check must agree.
		if (nowShowInterstitials)
			return hasInterstitial;
		return hasRewardedVideo && MoPub.hasRewardedVideo(REWARDED_VIDEO_AD_UNIT);
	}

	public void ShowRewardedVideo(OnRewardedVideoFinished callback)
	{
		if (!HasRewardedVideo())
			return;

		// The reward callback runs before any ad is shown, so the player is rewarded as soon as an
		// ad is available, whatever happens during playback.
		callback();
		if (nowShowInterstitials)
		{
			FakeLoadingPage.i.Show();
			MoPub.showInterstitialAd(INTERSTITIAL_AD_UNIT);
		}
		else
		{
			// The first rewarded video in FSAfterRV still plays normally; setting the flag here
			// sends every later call through the interstitial branch above.
			if (ABTest.GetGroup() == ABTest.Group.FSAfterRV)
				nowShowInterstitials = true;
			currentEvent = AdEvents.WillShowRewardedVideo;
			FakeLoadingPage.i.Show();
			MoPub.showRewardedVideo(REWARDED_VIDEO_AD_UNIT);
		}
	}
	#endregion

	#region MoPub Events
	private void OnApplicationPause(bool pauseStatus)
	{
		// A pause while WillShowRewardedVideo marks the ad taking the screen and is logged as
		// watched; the next resume while DisplayingRewardedVideo marks its end and clears the
		// loading page.
		switch (currentEvent)
		{
			case AdEvents.WillShowRewardedVideo:
				{
					if (pauseStatus)
					{
						currentEvent = AdEvents.DisplayingRewardedVideo;
						ABTest.RewardedVideoWatched();
						CustomAnalytics.i.AdShown("Rewarded Video");
					}
					break;
				}
			case AdEvents.DisplayingRewardedVideo:
				{
					if (!pauseStatus)
					{
						currentEvent = AdEvents.None;
						// The played video is used up, so the flag is cleared and a fresh one
						// requested.
						hasRewardedVideo = false;
						FakeLoadingPage.i.Hide();
						MoPub.requestRewardedVideo(REWARDED_VIDEO_AD_UNIT, null, null, 99999, 99999);
					}
					break;
				}
		}
	}

	private void OnEnable()
	{
		MoPubManager.onAdLoadedEvent += onAdLoadedEvent;
		MoPubManager.onAdClickedEvent += onAdClickedEvent;

		MoPubManager.onInterstitialShownEvent += onInterstitialShownEvent;
		MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissedEvent;
		MoPubManager.onInterstitialLoadedEvent += onInterstitialLoadedEvent;
		MoPubManager.onInterstitialFailedEvent += onInterstitialFailedEvent;
		MoPubManager.onInterstitialClickedEvent += onInterstitialClickedEvent;
		MoPubManager.onInterstitialExpiredEvent += onInterstitialExpiredEvent;

		MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
		MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
		MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpiredEvent;
		MoPubManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;
		MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlayEvent;
	}

	private void OnDisable()
	{
		MoPubManager.onAdLoadedEvent -= onAdLoadedEvent;
		MoPubManager.onAdClickedEvent -= onAdClickedEvent;

		MoPubManager.onInterstitialShownEvent -= onInterstitialShownEvent;
		MoPubManager.onInterstitialDismissedEvent -= onInterstitialDismissedEvent;
		MoPubManager.onInterstitialLoadedEvent -= onInterstitialLoadedEvent;
		MoPubManager.onInterstitialFailedEvent -= onInterstitialFailedEvent;
		MoPubManager.onInterstitialClickedEvent -= onInterstitialClickedEvent;
		MoPubManager.onInterstitialExpiredEvent -= onInterstitialExpiredEvent;

		MoPubManager.onRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
		MoPubManager.onRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
		MoPubManager.onRewardedVideoExpiredEvent -= onRewardedVideoExpiredEvent;
		MoPubManager.onRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;
		MoPubManager.onRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlayEvent;
	}

	private void onAdLoadedEvent(float height)
	{
		CustomAnalytics.i.AdShown("Banner");
	}

	private void onAdClickedEvent(string adUnitId)
	{
		// A banner click leaves the app, so a running game is paused first.
		if (Kernel.i.GetState() == Kernel.State.Play)
			Kernel.i.Pause();
		CustomAnalytics.i.AdClicked("Banner");
	}

	private void onInterstitialShownEvent(string adUnitId)
	{
		// Clearing the flag and requesting the next interstitial here means a new one can load
		// while this one is still on screen; hiding the loading page undoes the Show done in
		// ShowRewardedVideo.
		hasInterstitial = false;
		FakeLoadingPage.i.Hide();
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
		CustomAnalytics.i.AdShown("Interstitial");
		ABTest.InterstitialShown();
	}

	private void onInterstitialDismissedEvent(string adUnitId)
	{
		hasInterstitial = false;
		FakeLoadingPage.i.Hide();
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
	}

	private void onInterstitialLoadedEvent(string adUnitId)
	{
		hasInterstitial = true;
	}

	private void onInterstitialClickedEvent(string adUnitId)
	{
		// No new request here; the dismiss event that follows requests the next interstitial.
		hasInterstitial = false;
		FakeLoadingPage.i.Hide();
		CustomAnalytics.i.AdClicked("Interstitial");
		ABTest.InterstitialClicked();
	}

	private void onInterstitialFailedEvent(string errorMsg)
	{
		hasInterstitial = false;
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
	}

	private void onInterstitialExpiredEvent(string adUnitId)
	{
		hasInterstitial = false;
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
	}

	private void onRewardedVideoLoadedEvent(string adUnitId)
	{
		hasRewardedVideo = true;
	}

	private void onRewardedVideoFailedEvent(string errorMsg)
	{
		// The availability flag is left unchanged on a failed load; only a new request is made.
		MoPub.requestRewardedVideo(REWARDED_VIDEO_AD_UNIT, null, null, 99999, 99999);
	}

	private void onRewardedVideoExpiredEvent(string adUnitId)
	{
		hasRewardedVideo = false;
		MoPub.requestRewardedVideo(REWARDED_VIDEO_AD_UNIT, null, null, 99999, 99999);
	}

	private void onRewardedVideoClickedEvent(string adUnitId)
	{
		CustomAnalytics.i.AdClicked("Rewarded Video");
	}

	private void onRewardedVideoFailedToPlayEvent(string errorMsg)
	{
		// Unlike the failed-load handler, no new request is made here; the next OnNewGame requests
		// one because the flag is now false.
		FakeLoadingPage.i.DelayOut();
		hasRewardedVideo = false;
	}

	public delegate void OnRewardedVideoFinished();
	#endregion
}
