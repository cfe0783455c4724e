using System;
using System.IO;
using UnityEngine;
using Xunit;

// Engine and stand-in state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on no saved data and fresh stand-ins, and boots the game as the start does.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json"));
    }

    protected GameTest()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        WJUtils.onInterstitialStart = WJUtils.onInterstitialStop = null;
        WJUtils.OnGetFreeRewardVideoStart = WJUtils.OnGetFreeRewardVideoClose = null;
        WJUtils.onAdsClick = null;
        WJUtils.OnIapSuccess = WJUtils.OnIapFail = null;
        WJUtils.RewardVideoReady = true;
        WJUtils.ViewerClosesVideoEarly = false;
        WJUtils.RegionNeedsConsent = false;
        WJUtils.setGDPRAdsConsent(false);
        WJUtils.SetBillingPaid(false);
        WJUtils.Notifications.Clear();
        WJUtils.NotificationRegistered = false;
        WJUtils.RatingUrl = null;
        AppsFlyerEventHelper.TrackingStopped = false;
        AppsFlyerEventHelper.Sent.Clear();
        RenveVanHelper.Sent.Clear();
        EventTrackingHelper.Sent.Clear();
        FacebookEventHelper.Sent.Clear();
        MagicTavernHelper.Sent.Clear();
        MtFeels.Sent.Clear();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameSetting.AppPlatform = EPlatform.None;
        GameSetting.IsAudit = false;
        UIMainMenu.IsShowLogo = true;
        GameData.SetTestModeABType(GameData.GameModeType.Mode_Default);
        UIGameOver.NextWinType = UIGameOver.WinType.OpenChest;
        AdsManager.Time_Last_InsertAds = -1000f;
    }

    public void Dispose()
    {
        Host.Reset();
    }

    /// <summary>As the start: the ApplicationScene object, then frames until the first window is open.</summary>
    protected static void Boot()
    {
        new GameObject("ApplicationScene").AddComponent<ApplicationScene>();
        for (int i = 0; i < 500 && (UIManager.Instance == null || UIManager.Instance.m_RootWindow.childCount == 0); i++)
        {
            Host.Frame();
        }
        Host.Frame();
    }

    /// <summary>Quits and starts again: the saved data stays.</summary>
    protected static void Restart()
    {
        Host.Reset();
        Boot();
    }

    protected static T Window<T>(EUIName name) where T : UIWindowBase
    {
        return UIManager.Instance.GetOpenWindow<T>(name);
    }

    /// <summary>Taps the named button; the test fails when it is not on the screen.</summary>
    protected static void Tap(string name)
    {
        Assert.True(Host.Click(name), name + " is not on the screen");
        Host.Frame();
    }
}
