/*
 * Boots the app from the root scene object: on awake it chooses the A/B test mode, starts the
 * third-party services, adds the ad, level and skin managers and the UI root, then checks
 * advertising consent in a coroutine. The consent result is exposed through GetGDPRFinish, which
 * reads false until that check ends. The focus and pause callbacks reschedule local notifications
 * and report app activation to an analytics helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ApplicationScene : WJApplication
{
    static bool GDPRChecked = false;
    static bool gdprFinish;

    public static bool GetGDPRFinish
    {
        get { return gdprFinish; }
        private set { gdprFinish = value; }
    }

    protected override void SuperOnAwake()
    {
        Debug.unityLogger.logEnabled = false;
        if (GameSetting.AppPlatform != EPlatform.Domestic)
        {
            GameData.SetUserABTest(false);
        }
        else
        {
            //国内
            if (PlayerPrefs.GetInt("_MT_INSTALL", 0) == 0)
            {
                GameData.SetABInitVersion();
            }
            GameData.SetUserABTest(true);
        }
        GameData.InitABType();
        base.SuperOnAwake();

        Initialize();
        if (!GameData.GetGDPR_Analytics())
        {
            AppsFlyerEventHelper.StopTracking();//appsflyer GDPR跟踪
        }
        StartCoroutine(GetGDPRInfo());
        gameObject.AddComponent<AdsManager>();
        gameObject.AddComponent<LevelDataManager>();
        gameObject.AddComponent<SkinManager>();
        GameData.SetLogin();
        Input.multiTouchEnabled = false;

        if (UIManager.Instance == null) Instantiate(Resources.Load("UI/UIRoot"));
    }

    void OnApplicationFocus(bool isFocus)
    {
        // Local notifications are cleared on both transitions; on losing focus, three day-based
        // reminders with localized texts are scheduled again.
        if (isFocus)
        {
            WJUtils.ClearAllLocalNotifications();
            Debug.Log(string.Format("ApplicationScene--------进入前台 {0}", System.DateTime.Now));
        }
        else
        {
            WJUtils.ClearAllLocalNotifications();
            WJUtils.AddCommonLocalNotifications(MessageTemplate.Tem("notify:nextday").Text, MessageTemplate.Tem("notify:thirdday").Text, MessageTemplate.Tem("notify:fourthday").Text);
            Debug.Log(string.Format("ApplicationScene--------进入后台 {0}", System.DateTime.Now));
        }
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            FacebookEventHelper.TrackAppActivateEvent();           
        }
    }

    void Initialize()
    {
        WJUtils.Start("com.solnedor.rollingdominomodu.toutiao", "YOUR_APP_KEY", true);

        if(Common.IsDomesticAdPackage())
        {
            TORVILOR.Setting.Language = SystemLanguage.Chinese;
        }

        MagicTavernHelper.Init("YOUR_APP_ID", "YOUR_APP_SECRET");
        MagicTavernHelper.TriggerAppStartEvent();
        AppsFlyerEventHelper.Init(string.Empty, "com.solnedor.rollingdominomodu.toutiao");

        CrossPromoView.Init();
        IapManager.Init();
        WJUtils.OnIapFail += ShopManager.OnShopPurchaseFail;
        WJUtils.SetTorvilorNativeAndroidVersion(2);

        ModooAdTracker.Init();
    }
    IEnumerator GetGDPRInfo()
    {
        GetGDPRFinish = false;
        
        WJUtils.GDPRConsentStatus state = WJUtils.GetGDPRAdsConsent();
        // Re-queries while the status is UNKNOWN, waiting 0.5 s after each query; at most three
        // retries, so four queries and about 1.5 s in the worst case.
        for (int i = 0; state == WJUtils.GDPRConsentStatus.UNKNOWN && i < 3; i++)
        {
            state = WJUtils.GetGDPRAdsConsent();
            yield return new WaitForSeconds(0.5f);
        }

        // Only an explicit NO_USER_CONSENT marks the user as EU; a status still UNKNOWN after the
        // retries counts as checked.
        if (state == WJUtils.GDPRConsentStatus.NO_USER_CONSENT)
        {
            GDPRChecked = false;
            Debug.Log("===========GDPR User=====");
            GameData.SetGDPR_EUUser(1);
        }
        else
        {
            GDPRChecked = true;
        }
        GetGDPRFinish = true;
    }
}
