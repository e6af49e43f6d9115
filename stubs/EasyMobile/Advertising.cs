// Stand-in for EasyMobile's Advertising, AdLocation and AdPlacement: an ad is always ready and completes as soon as it is shown.
using System;
using UnityEngine;

namespace EasyMobile
{
    /// <summary>A named place in the game where an ad is shown (the older name of AdPlacement).</summary>
    public class AdLocation
    {
        public static readonly AdLocation Default = new AdLocation("Default");

        public string Name { get; private set; }

        internal AdLocation(string name)
        {
            Name = name;
        }
    }

    public class AdPlacement : AdLocation
    {
        public new static readonly AdPlacement Default = new AdPlacement("Default");

        internal AdPlacement(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// No ad network runs here: the ad shown is no network's (None), at the default placement, and
    /// it is watched to the end at once, so a rewarded ad is never skipped.
    /// </summary>
    public static class Advertising
    {
        private static ConsentStatus s_dataPrivacyConsent = ConsentStatus.Unknown;

        public static event Action<InterstitialAdNetwork, AdPlacement> InterstitialAdCompleted;
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdCompleted;
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdSkipped;

        public static void GrantDataPrivacyConsent()
        {
            s_dataPrivacyConsent = ConsentStatus.Granted;
        }

        public static bool IsInterstitialAdReady()
        {
            return true;
        }

        public static bool IsRewardedAdReady()
        {
            return true;
        }

        public static void ShowInterstitialAd()
        {
            Debug.Log("Advertising: an interstitial ad was shown");
            InterstitialAdCompleted?.Invoke(InterstitialAdNetwork.None, AdPlacement.Default);
        }

        public static void ShowRewardedAd()
        {
            Debug.Log("Advertising: a rewarded ad was shown and watched to the end");
            RewardedAdCompleted?.Invoke(RewardedAdNetwork.None, AdPlacement.Default);
        }
    }
}
