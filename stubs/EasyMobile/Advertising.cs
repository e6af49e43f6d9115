// Stand-in for EasyMobile's Advertising, AdLocation and AdPlacement: an ad is always ready and completes on the frame after it is shown.
using System;
using System.Collections.Generic;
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
    /// it is watched to the end by the next frame (as an ad covers the game and ends later), so a
    /// rewarded ad is never skipped.
    /// </summary>
    public static class Advertising
    {
        private static ConsentStatus s_dataPrivacyConsent = ConsentStatus.Unknown;
        private static readonly List<Action> s_shown = new List<Action>();

        static Advertising()
        {
            EngineLoop.frameUpdate += (scaled, unscaled) =>
            {
                List<Action> ended = new List<Action>(s_shown);
                s_shown.Clear();
                foreach (Action end in ended) end();
            };
            EngineLoop.reset += s_shown.Clear;
        }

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
            s_shown.Add(() => InterstitialAdCompleted?.Invoke(InterstitialAdNetwork.None, AdPlacement.Default));
        }

        public static void ShowRewardedAd()
        {
            Debug.Log("Advertising: a rewarded ad was shown and watched to the end");
            s_shown.Add(() => RewardedAdCompleted?.Invoke(RewardedAdNetwork.None, AdPlacement.Default));
        }
    }
}
