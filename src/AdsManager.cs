/*
 * Wraps the Heyzap ads SDK for the game. Start launches the SDK, prefetches the three ad kinds and
 * routes each kind's display events into HeyzapCallback, tagged with its type. Callers add
 * one-shot handlers to AdCallbacks or IncentivizedAdCallbacks and then call a Show method.
 * Handlers run when no ad is available or when the SDK reports hide, failure or a rewarded result,
 * and the list is cleared after each dispatch. Showing an ad also bumps the saved watch count and
 * reports to analytics, while the audio events mute and unmute the game.
 */
using Heyzap;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : SingletonSerialized<AdsManager>
{
    /// <summary>
    /// Tags which SDK listener an event came from, so the shared handler can pick the right
    /// availability check and decide whether plain handlers are resolved on failure.
    /// </summary>
    private enum HeyzapAdType
    {
        Interstitial,
        Incentivized,
        Video
    }

    public enum IncentivizedAdResult
    {
        NotAvailable,
        Incomplete,
        Complete
    }

    /// <summary>
    /// Set true by the SDK's show event and false by its hide event, and nothing else here changes
    /// it.
    /// </summary>
    [HideInInspector]
    public bool IsAdPlaying { get; private set; }

    /// <summary>
    /// One-shot handlers that get true after an ad hides and false when none is available or
    /// showing fails. Add them before calling a Show method, because each dispatch clears the list.
    /// </summary>
    [HideInInspector]
    public List<Action<bool>>               AdCallbacks = new List<Action<bool>>();
    [HideInInspector]
    public List<Action<IncentivizedAdResult>> IncentivizedAdCallbacks = new List<Action<IncentivizedAdResult>>();

    public HZIncentivizedShowOptions showOptions;

    void Start()
    {
        // Start the Heyzap SDK, you need to do this before anything else
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        // Prefetch each kind so that later IsAvailable checks have a cached ad to report.
        HZVideoAd.Fetch();
        HZIncentivizedAd.Fetch();
        HZInterstitialAd.Fetch();
        // setup callback listeners
        HZInterstitialAd.SetDisplayListener(HeyzapInterstitialCallback);
        HZVideoAd.SetDisplayListener(HeyzapVideoCallback);
        HZIncentivizedAd.SetDisplayListener(HeyzapIncentivizedCallback);
    }

    /// <summary>
    /// Returns true only for carrier data or local network reachability, and false for
    /// NotReachable. It reports a possible route, not a confirmed working connection.
    /// </summary>
    public bool IsInternetConnected()
    {
        Debug.Log("Monetization - Checking availability of the network...");
        return (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
    }

    public bool ShowVideoAds()
    {
        // When nothing is cached, pending plain handlers are told false at once and dropped, and
        // neither the saved counter nor analytics is touched.
        if (!HZIncentivizedAd.IsAvailable())
        {
            AnalyticsManager.instance.LogError(GameAnalyticsSDK.GAErrorSeverity.Error,
                "Tried to play video ad but none available!");
            foreach (var action in AdCallbacks)
            {
                action(false);
            }
            AdCallbacks.Clear();
            return false;
        }
        Debug.Log("Monetization - Showing video ad...");
        // The count and the analytics tally are taken when Show is called, before the SDK reports
        // whether the ad actually displayed.
        SaveManager.instance.saveData.adsWatched++;
        AnalyticsManager.instance.AdShown();
        HZIncentivizedAd.Show();
        return true;
    }

    public bool ShowInterstitial()
    {
        if (!HZInterstitialAd.IsAvailable())
        {
            AnalyticsManager.instance.LogError(GameAnalyticsSDK.GAErrorSeverity.Error,
                "Tried to play interstitial ad but none available!");
            foreach (var action in AdCallbacks)
            {
                action(false);
            }
            AdCallbacks.Clear();
            return false;
        }
        SaveManager.instance.saveData.adsWatched++;
        AnalyticsManager.instance.AdShown();
        HZInterstitialAd.Show();
        return true;
    }

    public bool ShowIncentivized()
    {
        // Same flow as ShowInterstitial, but on this path the rewarded handler list gets
        // NotAvailable.
        if (!HZIncentivizedAd.IsAvailable())
        {
            AnalyticsManager.instance.LogError(GameAnalyticsSDK.GAErrorSeverity.Error,
                "Tried to play ad but incentivized none available!");
            foreach (var action in IncentivizedAdCallbacks)
            {
                action(IncentivizedAdResult.NotAvailable);
            }
            IncentivizedAdCallbacks.Clear();
            return false;
        }
        SaveManager.instance.saveData.adsWatched++;
        AnalyticsManager.instance.AdShown();
        HZIncentivizedAd.Show();
        return true;
    }

    /// <summary>
    /// Shared handler for all three listeners, where adState is the SDK's event string and adType
    /// names the listener that forwarded it. States it does not recognise are logged as warnings
    /// and not thrown.
    /// </summary>
    void HeyzapCallback(string adState, string adTag, HeyzapAdType adType)
    {
        string extraInfo = string.Format("Ad type: {0}, tag: {1}", adType.ToString(), adTag);
        switch (adState)
        {
            case ("show"):
                // called when the ad starts showing
                IsAdPlaying = true;
                break;
            // Hide resolves plain handlers with true for every ad type, so the hide of a rewarded
            // ad also fires AdCallbacks.
            case ("hide"):
                // called after the ad has finished showing and the user has returned to the game.
                IsAdPlaying = false;
                foreach (var action in AdCallbacks)
                    action(true);
                AdCallbacks.Clear();
                break;
            case ("click"):
                // the ad has been clicked and the user is leaving your game to go to the advertiser's content
                AnalyticsManager.instance.AdClicked();
                break;
            case ("failed"):
                // the finish() method was called, or the ad failed to load

                bool adAvailable = IsAdAvailableGeneric(adType);

                // Re-checking availability separates a display failure with a cached ad, which is
                // logged as an error, from a plain lack of inventory, which is logged as a
                // warning.
                if (adAvailable)
                {
                    AnalyticsManager.instance.LogError(GameAnalyticsSDK.GAErrorSeverity.Error,
                        "Ad is available but failed to show! " + extraInfo);
                }
                else
                {
                    AnalyticsManager.instance.LogError(GameAnalyticsSDK.GAErrorSeverity.Warning,
                        "Ad failed to show, no ad is available. " + extraInfo);
                }

                // A failed incentivized ad leaves both lists pending, and its rewarded handlers
                // are resolved only by a later result state.
                if (adType != HeyzapAdType.Incentivized)
                {
                    foreach (var action in AdCallbacks)
                    {
                        action(false);
                    }
                    AdCallbacks.Clear();
                }
                break;
            case ("available"):
                // called right after an ad has been fetched and is ready to be shown
                Debug.Log("heyzap ad available");
                break;
            case ("fetch_failed"):
                // called right after an ad failed to load
                AnalyticsManager.instance.LogError(GameAnalyticsSDK.GAErrorSeverity.Warning,
                        "Heyzap ad fetch failed! " + extraInfo);
                break;
            case ("audio_starting"):
                // called right before heyzap displays and ad and turns off your game's audio, do any audio
                // processing you want here
                Debug.Log("ad started playing, audio temporarily muted");
                // This mute is undone by AdMuteState(false) in the audio_finished case.
                AudioManager.instance.AdMuteState(true);
                break;
            case ("audio_finished"):
                // hide was called - called right after an ad has finished, you can turn your audio back on
                Debug.Log("ad ended playing, audio unmuted if not already muted");
                AudioManager.instance.AdMuteState(false);
                break;
            // Rewarded results clear only IncentivizedAdCallbacks, and AdCallbacks are resolved
            // separately by hide.
            case "incentivized_result_complete":
                foreach (var action in IncentivizedAdCallbacks)
                {
                    action(IncentivizedAdResult.Complete);
                }
                IncentivizedAdCallbacks.Clear();
                break;
            case "incentivized_result_incomplete":
                foreach (var action in IncentivizedAdCallbacks)
                {
                    action(IncentivizedAdResult.Incomplete);
                }
                IncentivizedAdCallbacks.Clear();
                break;
            default:
                AnalyticsManager.instance.LogError(GameAnalyticsSDK.GAErrorSeverity.Warning,
                    "Unknown ad state from Heyzap: " + adState + ". " + extraInfo);
                break;
        }
    }

    void HeyzapInterstitialCallback(string adState, string adTag)
    {
        HeyzapCallback(adState, adTag, HeyzapAdType.Interstitial);
    }

    void HeyzapVideoCallback(string adState, string adTag)
    {
        HeyzapCallback(adState, adTag, HeyzapAdType.Video);
    }

    void HeyzapIncentivizedCallback(string adState, string adTag)
    {
        HeyzapCallback(adState, adTag, HeyzapAdType.Incentivized);
    }

    /// <summary>
    /// Throws for any enum value without a case, so a new HeyzapAdType needs one here before a
    /// failed event for it arrives.
    /// </summary>
    bool IsAdAvailableGeneric(HeyzapAdType type)
    {
        switch (type)
        {
            case HeyzapAdType.Incentivized:
                return HZIncentivizedAd.IsAvailable();
            case HeyzapAdType.Interstitial:
                return HZInterstitialAd.IsAvailable();
            case HeyzapAdType.Video:
                return HZVideoAd.IsAvailable();
            default:
                throw new NotImplementedException("HeyZap ad type " + type +
                    " isn't handled by IsAdAvailableGeneric.");
        }
    }
}
