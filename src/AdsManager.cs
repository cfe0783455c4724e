/*
 * Decides whether interstitial and rewarded-video ads may run, starts them through Common and
 * WJUtils, and reports each outcome with RenveVanHelper.TrackADS. The static Show methods store
 * the request type and the caller's start and close callbacks in static fields. The instance
 * methods subscribed in Awake then receive the SDK events, track them under that stored type, run
 * the stored callback and clear it. An AdsManager must have run Awake before an ad is shown, or
 * the caller's handlers never fire.
 */
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Minimum seconds between interstitials, measured with Time.realtimeSinceStartup. Awake lowers
    /// it to 25 on any platform other than EPlatform.None, and because it is static the change
    /// lasts for the whole run.
    /// </summary>
    private static float ADS_CD_INSERT = 35;
    private static float ADS_CD_INSERT_BACK = 300;

    /// <summary>
    /// These integer values are cast and sent as the action code in TrackADS, so renumbering a
    /// member changes the reported data.
    /// </summary>
    public enum EActionType
    {
        Play = 1,
        Finish = 2,
        Fail = 3,
        Click = 4
    }

    /// <summary>
    /// The member name, via ToString, is the ad-type string sent to TrackADS, so renaming a member
    /// changes what is reported.
    /// </summary>
    public enum EAdsType
    {
        interstitial,
        rewardedVideo,
        banner
    }

    /// <summary>
    /// Each value is cast to int and reported as the interstitial subtype.
    /// </summary>
    public enum EInserType
    {
        GameReplay = 2,//重玩     
        GameSuccess = 5,//通关    
        InGameReturn = 6,//游戏内点击返回
        GameFail = 7//游戏内点击失败
    }

    /// <summary>
    /// Values are reported as the rewarded subtype, and the member name is passed as the placement
    /// string to WJUtils.PlayGetFreeRewardVideo.
    /// </summary>
    public enum ERewardVideoType
    {
        InGameSkip = 1,//游戏内点击“跳过”按钮
        FailSkip = 2,//游戏内点击“失败-跳过”按钮
        ShopDiamond = 3,//主界面商店获取钻石
        OverDoubleDiamond = 4,//主界面关卡通关界面双倍获取钻石
        OverOpenChest = 5,//主界面关卡通关开启宝箱
        OverTurntable = 6,//主界面关卡通关转盘抽奖
        TurntableTurnMore = 7,//主界面转盘抽奖界面增加次数
        SmalLevelRevive = 8,//小关卡复活
        KeyGet = 9,//领取钥匙
        LoginDouble = 10,//登陆奖励双倍
        LoginVideoGet = 11//登陆领取视频
    }

    public static bool ShowAdsOnSceneLoaded = false;

    private static AdsManager.EInserType m_InsertType;
    /// <summary>
    /// Set both when an interstitial starts and when it closes, so the cooldown counts from the
    /// close. It starts at 0, so while the cooldown check applies, interstitials are refused for
    /// the first ADS_CD_INSERT seconds after launch.
    /// </summary>
    public static float Time_Last_InsertAds = 0;
    private static AdsManager.ERewardVideoType m_RewardVideoType;
    private static System.Action RewardStartHandle;
    private static System.Action<bool> RewardCloseHandle;
    private static System.Action InsertStartHandle;
    private static System.Action InsertCloseHandle;
    private void Awake()
    {
        WJUtils.onInterstitialStart += OnInserAdsStart;
        WJUtils.onInterstitialStop += OnInserAdsClose;

        WJUtils.OnGetFreeRewardVideoStart += OnRewardAdsStart;
        WJUtils.OnGetFreeRewardVideoClose += OnRewardAdsClose;

        WJUtils.onAdsClick += OnAdsClick;

        if (GameSetting.AppPlatform != EPlatform.None)
        {
            ADS_CD_INSERT = 25;
        }
    }

    /// <summary>
    /// Returns false with no tracking for no-ads users and for a stored level index below 5. A true
    /// result only means Common.ShowInterstitial was called.
    /// </summary>
    public static bool ShowInsertAds(AdsManager.EInserType type, System.Action onInsertStart = null, System.Action onInsertClose = null)
    {
        if(GameData.GetNoAds())
        {
            return false;
        }

        if (GameData.GetLevelIndex() < 5)
        {
            return false;
        }

        // The type and handlers are stored before the cooldown and network checks. A refused call
        // therefore still replaces an earlier request's handlers, and its failure is tracked under
        // the new type.
        m_InsertType = type;
        InsertStartHandle = onInsertStart;
        InsertCloseHandle = onInsertClose;
        // Example: the last ad closed at 100 s, now is 120 s, and the cooldown is 25 s, so 20 < 25
        // and the ad is refused. The cooldown only applies while GDPR ads and analytics consent
        // both read true, which is their default.
        if (Time.realtimeSinceStartup - Time_Last_InsertAds < ADS_CD_INSERT && GameData.GetGDPR_ADS() && GameData.GetGDPR_Analytics())
        {
            RenveVanHelper.TrackADS(EAdsType.interstitial.ToString(), (int)EActionType.Fail, (int)m_InsertType,
                RenveVanHelper.ADS_FAILED.Cooldown);
            return false;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            RenveVanHelper.TrackADS(EAdsType.interstitial.ToString(), (int)EActionType.Fail, (int)m_InsertType,
                RenveVanHelper.ADS_FAILED.NetworkNotReachable);
            return false;
        }
        Debug.Log("$$$$$===ShowInsertAds= " + m_InsertType + "===" + Time.realtimeSinceStartup + "==Time_Last_InsertAds=" + Time_Last_InsertAds);
        Common.ShowInterstitial();
        return true;
    }

    /// <summary>
    /// The close handler receives whether the reward was unlocked. onOpenMsg runs only on the two
    /// failure paths, before the floating tip appears.
    /// </summary>
    public static bool ShowRewardAds(AdsManager.ERewardVideoType type, System.Action onRewardStart = null, System.Action<bool> closeEvent = null, System.Action onOpenMsg = null, System.Action onCoseMsg = null)
    {
        m_RewardVideoType = type;
        RewardStartHandle = onRewardStart;
        RewardCloseHandle = closeEvent;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (onOpenMsg != null)
            {
                onOpenMsg();
            }

            UIManager.Instance.CreatFloatingTips(LocalizationSetting.Instance.GetString("1030"));
            RenveVanHelper.TrackADS(EAdsType.rewardedVideo.ToString(), (int)EActionType.Fail, (int)m_RewardVideoType,
                RenveVanHelper.ADS_FAILED.NetworkNotReachable);
            return false;
        }
        // When an ad is ready it plays under the type name as placement. Otherwise tip 1032 is
        // shown and a NotReady failure is tracked.
        if (WJUtils.IsGetFreeRewardVideoReady(false, string.Empty))
        {
            WJUtils.PlayGetFreeRewardVideo(type.ToString(), true);
            return true;
        }
        if (onOpenMsg != null)
        {
            onOpenMsg();
        }

        UIManager.Instance.CreatFloatingTips(LocalizationSetting.Instance.GetString("1032"));
        RenveVanHelper.TrackADS(EAdsType.rewardedVideo.ToString(), (int)EActionType.Fail, (int)m_RewardVideoType,
            RenveVanHelper.ADS_FAILED.NotReady);
        return false;
    }

    /// <summary>
    /// The handler is cleared right after it runs, so each Show call's callback fires at most once
    /// even if the SDK repeats the event.
    /// </summary>
    private void OnInserAdsStart()
    {
        RenveVanHelper.TrackADS(EAdsType.interstitial.ToString(), (int)EActionType.Play, (int)m_InsertType, RenveVanHelper.ADS_FAILED.None);
        Debug.Log("$$$$$===OnInserAdsStart= " + m_InsertType + "===" + Time.realtimeSinceStartup + "==Time_Last_InsertAds=" + Time_Last_InsertAds);
        if (null != InsertStartHandle)
        {
            InsertStartHandle();
        }
        InsertStartHandle = null;
        Time_Last_InsertAds = Time.realtimeSinceStartup;
    }

    private void OnInserAdsClose()
    {
        RenveVanHelper.TrackADS(EAdsType.interstitial.ToString(), (int)EActionType.Finish, (int)m_InsertType, RenveVanHelper.ADS_FAILED.None);
        Debug.Log("$$$$$===OnInserAdsClose= " + m_InsertType + "===" + Time.realtimeSinceStartup + "==Time_Last_InsertAds=" + Time_Last_InsertAds);
        if (null != InsertCloseHandle)
        {
            InsertCloseHandle();
        }
        InsertCloseHandle = null;
        Time_Last_InsertAds = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Also increments the stored rewarded-view count that drives the view-milestone events in
    /// GameData.
    /// </summary>
    private void OnRewardAdsStart(string getFreeLockKey, int rewarded)
    {
        RenveVanHelper.TrackADS(EAdsType.rewardedVideo.ToString(), (int)EActionType.Play, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.None);

        GameData.Track_AF_WatchVideoTimes();

        if (null != RewardStartHandle)
        {
            RewardStartHandle();
        }
        RewardStartHandle = null;
        Debug.Log("$$$$$===OnRewardAdsStart: " + Time.realtimeSinceStartup + "===" + Time_Last_InsertAds);
    }

    /// <summary>
    /// Success comes from WJUtils.IsGetFreeUnlocked for the lock key, not from the rewarded
    /// argument. That one flag picks Finish or UserCancel tracking and is passed to the close
    /// handler.
    /// </summary>
    private void OnRewardAdsClose(string getFreeLockKey, int rewarded)
    {
        bool unlocked = WJUtils.IsGetFreeUnlocked(getFreeLockKey);
        if (unlocked)
        {
            RenveVanHelper.TrackADS(EAdsType.rewardedVideo.ToString(), (int)EActionType.Finish, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.None);
        }
        else
        {
            RenveVanHelper.TrackADS(EAdsType.rewardedVideo.ToString(), (int)EActionType.Fail, (int)m_RewardVideoType,
            RenveVanHelper.ADS_FAILED.UserCancel);
        }

        if (null != RewardCloseHandle)
        {
            RewardCloseHandle(unlocked);
        }
        RewardCloseHandle = null;
        Debug.Log("$$$$$===OnRewardAdsClose: " + getFreeLockKey + "===" + WJUtils.IsGetFreeUnlocked(getFreeLockKey) + Time.realtimeSinceStartup + "===" + Time_Last_InsertAds);
    }

    /// <summary>
    /// Action 1 is a banner, 2 an interstitial and 3 a rewarded video; any other value is only
    /// logged. Banner clicks report a fixed subtype of 1, while the other two report the last
    /// stored request type.
    /// </summary>
    private void OnAdsClick(int action)
    {
        Debug.Log("$$$$$===OnAdsClick: " + action);
        if (action == 1)
        {
            RenveVanHelper.TrackADS(EAdsType.banner.ToString(), (int)EActionType.Click, 1, RenveVanHelper.ADS_FAILED.None);
            EventTrackingHelper.TrackEvent("click banner");
        }
        else if (action == 2)
        {
            RenveVanHelper.TrackADS(EAdsType.interstitial.ToString(), (int)EActionType.Click, (int)m_InsertType, RenveVanHelper.ADS_FAILED.None);
            EventTrackingHelper.TrackEvent("click inter");
        }
        else if (action == 3)
        {
            RenveVanHelper.TrackADS(EAdsType.rewardedVideo.ToString(), (int)EActionType.Click, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.None);
            EventTrackingHelper.TrackEvent("click rewarded");
        }
    }
}
