// Stand-in for the publisher's SDK (WJUtils): ads, purchases, local notifications, consent, device,
// rating and share. Ads play at once, billing answers unpaid unless a test sets it, and what would reach
// the device is kept here and printed.
using System;
using System.Collections.Generic;

public static class WJUtils
{
    public enum GDPRConsentStatus
    {
        UNKNOWN,
        NO_USER_CONSENT,
        PERSONALIZED
    }

    // Plain delegate fields, not events, so tests can reset them by assigning null.
    public static Action onInterstitialStart;
    public static Action onInterstitialStop;
    public static Action<string, int> OnGetFreeRewardVideoStart;
    public static Action<string, int> OnGetFreeRewardVideoClose;
    public static Action<int> onAdsClick;
    public static Action<string> OnIapSuccess;
    public static Action<string> OnIapFail;

    public static bool RewardVideoReady = true;
    public static bool ViewerClosesVideoEarly = false;
    public static bool RegionNeedsConsent = Environment.GetEnvironmentVariable("WJ_REGION") == "EU";
    public static string ChannelName = Environment.GetEnvironmentVariable("WJ_CHANNEL") ?? "GOOGLEPLAY";
    public static string DeviceUID = Environment.GetEnvironmentVariable("WJ_DEVICE_UID") ?? "A1B2C3D4E5F6";

    public static readonly List<string> Notifications = new List<string>();
    public static bool NotificationRegistered;
    public static string RatingUrl;
    public static readonly List<string> Shares = new List<string>();

    public static bool BannerVisible { get; private set; }

    private static readonly HashSet<string> s_UnlockedKeys = new HashSet<string>();
    private static bool s_AdsConsent;
    private static bool s_BillingPaid;

    private static void Print(string text)
    {
        Console.WriteLine("[WJUtils] " + text);
    }

    public static void Start(string appId, string appKey, bool debug)
    {
        Print("Start " + appId + " " + appKey + " " + debug);
    }

    public static void SetTorvilorNativeAndroidVersion(int version)
    {
        Print("SetTorvilorNativeAndroidVersion " + version);
    }

    public static string GetChannelName()
    {
        return ChannelName;
    }

    public static string GetDeviceUID()
    {
        return DeviceUID;
    }

    #region Ads
    public static void ShowInterstitial()
    {
        Print("ShowInterstitial");
        if (onInterstitialStart != null) onInterstitialStart();
        if (onInterstitialStop != null) onInterstitialStop();
    }

    public static bool IsGetFreeRewardVideoReady(bool showTips, string placement)
    {
        return RewardVideoReady;
    }

    /// <summary>
    /// Each video decides its key: watched to the end unlocks it, closed early leaves it locked.
    /// </summary>
    public static void PlayGetFreeRewardVideo(string key, bool showTips)
    {
        Print("PlayGetFreeRewardVideo " + key + (ViewerClosesVideoEarly ? " (closed early)" : " (watched)"));
        s_UnlockedKeys.Remove(key);
        if (OnGetFreeRewardVideoStart != null) OnGetFreeRewardVideoStart(key, 0);
        if (!ViewerClosesVideoEarly) s_UnlockedKeys.Add(key);
        if (OnGetFreeRewardVideoClose != null) OnGetFreeRewardVideoClose(key, ViewerClosesVideoEarly ? 0 : 1);
    }

    public static bool IsGetFreeUnlocked(string key)
    {
        return s_UnlockedKeys.Contains(key);
    }

    public static void ClickAd(int code)
    {
        Print("ClickAd " + code);
        if (onAdsClick != null) onAdsClick(code);
    }

    public static void ShowBanner()
    {
        BannerVisible = true;
        Print("ShowBanner");
    }

    public static void HideBanner()
    {
        BannerVisible = false;
        Print("HideBanner");
    }
    #endregion

    #region Purchases
    /// <summary>
    /// For tests only: nothing else makes billing answer paid.
    /// </summary>
    public static void SetBillingPaid(bool paid)
    {
        s_BillingPaid = paid;
    }

    public static void Purchase(string iapId)
    {
        Print("Purchase " + iapId + (s_BillingPaid ? " paid" : " failed"));
        if (s_BillingPaid)
        {
            if (OnIapSuccess != null) OnIapSuccess(iapId);
        }
        else if (OnIapFail != null)
        {
            OnIapFail(iapId);
        }
    }
    #endregion

    #region Notifications, rating, share
    public static void ClearAllLocalNotifications()
    {
        Notifications.Clear();
        Print("ClearAllLocalNotifications");
    }

    public static void AddCommonLocalNotifications(string nextDay, string thirdDay, string fourthDay)
    {
        Notifications.Add(nextDay);
        Notifications.Add(thirdDay);
        Notifications.Add(fourthDay);
        Print("AddCommonLocalNotifications " + nextDay + " | " + thirdDay + " | " + fourthDay);
    }

    public static void RegisterNotification()
    {
        NotificationRegistered = true;
        Print("RegisterNotification");
    }

    public static void FirstTimeRating(string title, string message, string url)
    {
        RatingUrl = url;
        Print("FirstTimeRating " + url);
    }

    public static void Share(string text)
    {
        Shares.Add(text);
        Print("Share " + text);
    }
    #endregion

    #region Consent
    /// <summary>
    /// A region that needs consent answers NO_USER_CONSENT until consent is given in this process.
    /// </summary>
    public static GDPRConsentStatus GetGDPRAdsConsent()
    {
        return RegionNeedsConsent && !s_AdsConsent ? GDPRConsentStatus.NO_USER_CONSENT : GDPRConsentStatus.PERSONALIZED;
    }

    public static void setGDPRAdsConsent(bool consent)
    {
        s_AdsConsent = consent;
        Print("setGDPRAdsConsent " + consent);
    }
    #endregion
}
