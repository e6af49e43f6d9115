/*
 * Defines the option sets and callback shapes shared across the ads, consent, notification, in-app
 * purchase and saved-game features. The ad network enums mirror one another: they share names, and
 * the banner set also shares numeric values, so a value can be cast from one enum to another. A
 * saved-game conflict resolver delegate picks which version to keep, and a consent interface
 * reports status changes through an event.
 */
using System;

namespace EasyMobile
{
    public enum AdChildDirectedTreatment
    {
        Unspecified, Yes, No
    }

    public enum AdNetwork
    {
        None, AdColony, AdMob, AudienceNetwork, Chartboost, Heyzap, IronSource, MoPub, TapJoy, UnityAds
    }

    public enum AdOrientation
    {
        AdOrientationPortrait, AdOrientationLandscape, AdOrientationAll
    }

    public enum AdType
    {
        Banner, Interstitial, Rewarded
    }

    public enum AutoAdLoadingMode
    {
        None, LoadDefaultAds, LoadAllDefinedPlacements
    }

    /// <summary>
    /// Values are pinned to the ordinals of the same networks in AdNetwork (AdMob 2,
    /// AudienceNetwork 3, Heyzap 5, IronSource 6, MoPub 7), so a cast between the two keeps the
    /// network; networks missing here leave gaps.
    /// </summary>
    public enum BannerAdNetwork
    {
        None = 0,
        AdMob = 2,
        AudienceNetwork = 3,
        Heyzap = 5,
        IronSource = 6,
        MoPub = 7
    }

    public enum BannerAdPosition
    {
        Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight
    }

    public enum ConsentStatus
    {
        Unknown, Granted, Revoked
    }

    public enum EEACountries
    {
        None, AT, BE, BG, HR, CY, CZ, DK, EE, FI, FR, DE, GR, HU, IE, IT, LV, LT, LU, MT, NL, PL, PT, RO, SK, SI, ES, SE, GB,
        GF, PF, TF, EL, UK, IS, LI, NO, CH, AL, BA, MK, XK, ME, RS, TR
    }

    public enum EEARegionStatus
    {
        Unknown, InEEA, NotInEEA
    }

    public enum EEARegionValidationMethods
    {
        GoogleService, Telephony, Timezone, Locale
    }

    public enum GPGSSavedGameDataSource
    {
        ReadCacheOrNetwork, ReadNetworkOnly
    }

    /// <summary>
    /// The first five members have the same names and ordinals as in IAPStore, GooglePlay 0 through
    /// XiaomiMiPay 4; NotSpecified, at 5, has no member of the same name there.
    /// </summary>
    public enum IAPAndroidStore
    {
        GooglePlay, AmazonAppStore, CloudMoolah, SamsungApps, XiaomiMiPay, NotSpecified
    }

    public enum IAPProductType
    {
        Consumable, NonConsumable, Subscription
    }

    public enum IAPStore
    {
        GooglePlay, AmazonAppStore, CloudMoolah, SamsungApps, XiaomiMiPay, MacAppStore, AppleAppStore, WinRT, TizenStore, FacebookStore
    }

    public enum InterstitialAdNetwork
    {
        None, AdColony, AdMob, AudienceNetwork, Chartboost, Heyzap, IronSource, MoPub, TapJoy, UnityAds
    }

    [Flags]
    public enum NotificationAuthOptions
    {
        /// <summary>
        /// Each option has its own bit so options can be combined; for example, Alert | Sound is 1
        /// + 4 = 5.
        /// </summary>
        Alert = 1 << 0,
        Badge = 1 << 1,
        Sound = 1 << 2
    }

    public enum NotificationRepeat
    {
        None, EveryMinute, EveryHour, EveryDay, EveryWeek
    }

    public enum PushNotificationProvider
    {
        None, OneSignal, Firebase
    }

    public enum RewardedAdNetwork
    {
        None, AdColony, AdMob, AudienceNetwork, Chartboost, Heyzap, IronSource, MoPub, TapJoy, UnityAds
    }

    public enum SavedGameConflictResolutionStrategy
    {
        UseBase, UseRemote
    }

    /// <summary>
    /// Receives both versions' metadata and bytes and returns which one to keep, UseBase or
    /// UseRemote.
    /// </summary>
    public delegate SavedGameConflictResolutionStrategy SavedGameConflictResolver(SavedGame baseVersion, byte[] baseVersionData, SavedGame remoteVersion, byte[] remoteVersionData);

    public interface IConsentRequirable
    {
        event Action<ConsentStatus> DataPrivacyConsentUpdated;
        ConsentStatus DataPrivacyConsent { get; }
        void GrantDataPrivacyConsent();
        void RevokeDataPrivacyConsent();
    }
}
