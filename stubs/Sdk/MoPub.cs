// Stand-in for the MoPub ad SDK (an ad service): requests load when the device is online (an ad already
// loaded is reported again, not loaded twice) and fail when it is not, a frame later as native callbacks arrive; shows raise the shown and dismissed events,
// and a rewarded video pauses and resumes the app as the SDK's video screen does.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition
{
    BottomCenter,
}

public static class MoPub
{
    private static readonly HashSet<string> loaded = new HashSet<string>();

    private static bool Online => Application.internetReachability != NetworkReachability.NotReachable;

    /// <summary>
    /// These set nothing up, while the real SDK loads its native plugins for the listed ad units.
    /// </summary>
    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { }
    public static void loadBannerPluginsForAdUnits(string[] adUnitIds) { }
    public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds) { }
    public static void initializeRewardedVideo() { }

    /// <summary>
    /// Mediation settings, keywords and location are ignored, though the real SDK passes them on
    /// with the ad request.
    /// </summary>
    public static void requestRewardedVideo(string adUnitId, object mediationSettings, string keywords, double latitude, double longitude) =>
        Request(adUnitId, "rewarded video", MoPubManager.RaiseRewardedVideoLoaded, MoPubManager.RaiseRewardedVideoFailed);

    public static void requestInterstitialAd(string adUnitId) =>
        Request(adUnitId, "interstitial", MoPubManager.RaiseInterstitialLoaded, MoPubManager.RaiseInterstitialFailed);

    public static bool hasRewardedVideo(string adUnitId) => loaded.Contains(adUnitId);

    public static void showRewardedVideo(string adUnitId)
    {
        if (!Online || !loaded.Remove(adUnitId))
        {
            Debug.Log("MoPub: rewarded video failed to play");
            EngineHost.Post(() => MoPubManager.RaiseRewardedVideoFailedToPlay("The video could not play."));
            return;
        }
        // No rewarded-video event follows a played video, not even a reward, while the real SDK
        // reports the video shown, the reward received and the video closed.
        Debug.Log("MoPub: rewarded video shown");
        EngineHost.Post(() =>
        {
            EngineHost.SendApplicationPause(true);
            EngineHost.Post(() => EngineHost.SendApplicationPause(false));
        });
    }

    public static void showInterstitialAd(string adUnitId)
    {
        if (!Online || !loaded.Remove(adUnitId))
        {
            EngineHost.Post(() => MoPubManager.RaiseInterstitialFailed("No interstitial is loaded."));
            return;
        }
        Debug.Log("MoPub: interstitial shown");
        EngineHost.Post(() =>
        {
            MoPubManager.RaiseInterstitialShown(adUnitId);
            MoPubManager.RaiseInterstitialDismissed(adUnitId);
        });
    }

    public static void createBanner(string adUnitId, MoPubAdPosition position)
    {
        Debug.Log($"MoPub: banner shown at {position}");
        EngineHost.Post(() =>
        {
            if (Online) MoPubManager.RaiseAdLoaded(50f * Screen.dpi / 160f);
        });
    }

    public static void destroyBanner(string adUnitId) => Debug.Log("MoPub: banner removed");

    private static void Request(string adUnitId, string kind, Action<string> onLoaded, Action<string> onFailed)
    {
        EngineHost.Post(() =>
        {
            if (!Online)
            {
                onFailed("No connection.");
                return;
            }
            if (loaded.Add(adUnitId)) Debug.Log($"MoPub: {kind} loaded");
            onLoaded(adUnitId);
        });
    }
}

public class MoPubManager
{
    public static event Action<float> onAdLoadedEvent;
    public static event Action<string> onAdClickedEvent;
    public static event Action<string> onInterstitialShownEvent;
    public static event Action<string> onInterstitialDismissedEvent;
    public static event Action<string> onInterstitialLoadedEvent;
    public static event Action<string> onInterstitialFailedEvent;
    public static event Action<string> onInterstitialClickedEvent;
    public static event Action<string> onInterstitialExpiredEvent;
    public static event Action<string> onRewardedVideoLoadedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;
    public static event Action<string> onRewardedVideoExpiredEvent;
    public static event Action<string> onRewardedVideoClickedEvent;
    public static event Action<string> onRewardedVideoFailedToPlayEvent;

    internal static void RaiseAdLoaded(float height) => onAdLoadedEvent?.Invoke(height);
    internal static void RaiseInterstitialShown(string adUnitId) => onInterstitialShownEvent?.Invoke(adUnitId);
    internal static void RaiseInterstitialDismissed(string adUnitId) => onInterstitialDismissedEvent?.Invoke(adUnitId);
    internal static void RaiseInterstitialLoaded(string adUnitId) => onInterstitialLoadedEvent?.Invoke(adUnitId);
    internal static void RaiseInterstitialFailed(string error) => onInterstitialFailedEvent?.Invoke(error);
    internal static void RaiseRewardedVideoLoaded(string adUnitId) => onRewardedVideoLoadedEvent?.Invoke(adUnitId);
    internal static void RaiseRewardedVideoFailed(string error) => onRewardedVideoFailedEvent?.Invoke(error);
    internal static void RaiseRewardedVideoFailedToPlay(string error) => onRewardedVideoFailedToPlayEvent?.Invoke(error);
}
