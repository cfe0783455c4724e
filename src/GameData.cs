/*
 * Stores player progress, settings, consent flags and analytics milestones in PlayerPrefs through
 * static get/set pairs, and most setters save at once. Getters fall back to defaults when a key is
 * missing. Some setters apply rules on write: the level index only rises, keys are capped, coin
 * changes notify OnCoinUpdate, and skin-ownership writes bump the data version. Level, login and
 * rewarded-view counts trigger one-shot tracking events, each guarded by its own PlayerPrefs flag.
 * InitABType derives the A/B group and version string from stored flags, the channel and the
 * device UID, and it must run before SetTestModeABType.
 */
using UnityEngine;
using System;

public class GameData
{
    private const string KEY_DATA_VERSION = "DataVersion";
    private const string KEY_NEW_GUIDE = "NewGuide";
    private const string KEY_FIRST_LOGIN_DATE = "FirstLoginDate";
    private const string KEY_SCORE = "Score";
    private const string KEY_VIBRATE = "Vibrate";
    private const string KEY_LOGIN_DAYS = "LoginDays";
    private const string KEY_LOGIN_DATE = "LoginDate";
    private const string KEY_PLAYER_NAME = "PlayerName";
    private const string KEY_COIN = "Coin";
    private const string KEY_NO_ADS = "NoAds";
    private const string KEY_TOTAL_PLAY_TIMES = "TotalPlayTimes";
    private const string KEY_LOGIN_AWARD_GET = "LoginAwardGET";
    private const string KEY_LOGIN_AWARD_INDEX = "LoginAwardIndex";
    private const string KEY_LEVEL_INDEX = "LevelIndex";
    private const string KEY_LEVEL_DATA = "LevelData";
    private const string KEY_LEVEL_LAST_PLAY = "LevelLastPlay";
    private const string KEY_SKIN_USE = "SkinUse";
    private const string KEY_SKIN_OWNED = "SkinOwn";
    private const string KEY_OWN_KEY = "OwnKey";
    private const string KEY_TURNTABLE_PLAYED = "TurntablePlayed";
    private const string KEY_WATCH_VIDEO_TIMES = "WatchVideoTimes";
    private const string KEY_MT_BACKGROUND_PLAY = "MT_BackgroundPlay";

    public enum GameModeType
    {
        Mode_Default,
        Mode_MoreVideoAds,
        Mode_OldUser
    }
    /// <summary>
    /// Receives the new coin total and the optional start position given to SetCoin.
    /// </summary>
    public static System.Action<int, Vector3?> OnCoinUpdate;
    public static System.Action<int, Vector3> OnExpUpdate;

    #region GDPR
    private const string KEY_GDPR_EU_USER = "GDPR_EUUser";
    private const string KEY_GDPR_VERIFY = "GDPR_Verify";
    private const string KEY_GDPR_ANALYTICS = "GDPR_ANALYTICS";
    private const string KEY_GDPR_ADS = "GDPR_ADS";

    /// <summary>
    /// Stored as an int, and only the value 1 makes GetGDPR_EUUser return true.
    /// </summary>
    public static void SetGDPR_EUUser(int type)
    {
        PlayerPrefs.SetInt(KEY_GDPR_EU_USER, type);
        PlayerPrefs.Save();
    }

    public static bool GetGDPR_EUUser()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_EU_USER, 0) == 1;
    }

    public static void SetGDPR_Verify(bool verify)
    {
        PlayerPrefs.SetInt(KEY_GDPR_VERIFY, verify ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetGDPR_Verify()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_VERIFY, 0) == 1;
    }

    public static void SetGDPR_Analytics(bool allow)
    {
        PlayerPrefs.SetInt(KEY_GDPR_ANALYTICS, allow ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Analytics and ads consent default to allowed when never written, while the EU-user and
    /// verify flags default to false.
    /// </summary>
    public static bool GetGDPR_Analytics()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_ANALYTICS, 1) == 1;
    }

    public static void SetGDPR_ADS(bool allow)
    {
        PlayerPrefs.SetInt(KEY_GDPR_ADS, allow ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetGDPR_ADS()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_ADS, 1) == 1;
    }

    /// <summary>
    /// Consent is applied only to EU users: analytics tracking stops when it is disallowed, and the
    /// ads consent is passed to WJUtils either way. Non-EU users return before anything is sent.
    /// </summary>
    public static void InitGDPRState()
    {
        //非欧洲用户不启用
        if (!GetGDPR_EUUser())
        {
            return;
        }
        //初始化GDPR状态
        if (!GetGDPR_Analytics())
        {
            AppsFlyerEventHelper.StopTracking();
        }
        WJUtils.setGDPRAdsConsent(GetGDPR_ADS());
    }

    #endregion

    #region PlayerInfo

    public static void SetPlayerName(string name)
    {
        PlayerPrefs.SetString(KEY_PLAYER_NAME, name);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A stored name always wins. Otherwise the default depends on the configured language: Chinese
    /// or ChineseSimplified get the Chinese default, and any other language gets Player.
    /// </summary>
    public static string GetPlayerName()
    {
        return PlayerPrefs.GetString(KEY_PLAYER_NAME, TORVILOR.IScriptableObjectReader<TORVILOR.SettingReader, TORVILOR.SettingAsset>.ScriptableObject.Language == SystemLanguage.Chinese || TORVILOR.IScriptableObjectReader<TORVILOR.SettingReader, TORVILOR.SettingAsset>.ScriptableObject.Language == SystemLanguage.ChineseSimplified ? "玩家" : "Player");
    }
    #endregion

    /// <summary>
    /// With no argument, the stored version is read and incremented, so a stored 4 becomes 5. A
    /// passed value is written as is.
    /// </summary>
    public static void SetDataVersion(int? version = null)
    {
        PlayerPrefs.SetInt(KEY_DATA_VERSION, version != null ? version.Value : GetDataVersion() + 1);
        PlayerPrefs.Save();
    }

    public static int GetDataVersion()
    {
        return PlayerPrefs.GetInt(KEY_DATA_VERSION, 0);
    }

    /// <summary>
    /// With isAdd, num is added to the stored total, and a negative num subtracts. Otherwise num
    /// replaces the total. The result is stored without clamping, and listeners get the new total
    /// rather than the change.
    /// </summary>
    public static void SetCoin(int num, Vector3? startPos, bool isAdd = true)
    {
        int result = isAdd ? (GetCoin() + num) : num;
        PlayerPrefs.SetInt(KEY_COIN, result);
        PlayerPrefs.Save();

        if (null != OnCoinUpdate)
        {
            OnCoinUpdate(result, startPos);
        }
    }

    public static int GetCoin()
    {
        return PlayerPrefs.GetInt(KEY_COIN, 0);
    }

    public static void SetNoAds(bool remove)
    {
        PlayerPrefs.SetInt(KEY_NO_ADS, remove ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetNoAds()
    {
        return PlayerPrefs.GetInt(KEY_NO_ADS, 0) == 1;
    }

    public static bool GetVibrate()
    {
        return PlayerPrefs.GetInt(KEY_VIBRATE, 1) == 1;
    }

    public static void SetVibrate(bool open)
    {
        PlayerPrefs.SetInt(KEY_VIBRATE, open ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Records the first-login date once. Then, on a new calendar day, it resets the login-award
    /// claim flag, increments the login-day count and stores today's date. Dates are stored
    /// unpadded as year-month-day, which matches the split in GetLoginDate.
    /// </summary>
    public static void SetLogin()
    {
        string loginDate = string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        DateTime lastLoginDate = GetLoginDate();

        if (!PlayerPrefs.HasKey(KEY_FIRST_LOGIN_DATE))
        {
            PlayerPrefs.SetString(KEY_FIRST_LOGIN_DATE, loginDate);
            PlayerPrefs.Save();
        }

        // A day counts as new when the year, month or day is greater than the stored one. With
        // nothing stored, GetLoginDate returns its built-in default from far in the past, so the
        // first call counts as a new day.
        if (DateTime.Now.Year > lastLoginDate.Year || DateTime.Now.Month > lastLoginDate.Month || DateTime.Now.Day > lastLoginDate.Day)
        {
            SetLoginAwardGet(false);
            PlayerPrefs.SetInt(KEY_LOGIN_DAYS, GetLoginDays() + 1);
            PlayerPrefs.SetString(KEY_LOGIN_DATE, loginDate);
            PlayerPrefs.Save();
        }
    }
    
    public static DateTime GetLoginDate()
    {
        // Expects exactly three dash-separated integers. A malformed stored string makes
        // Int32.Parse or the DateTime constructor throw.
        string[] days = PlayerPrefs.GetString(KEY_LOGIN_DATE, "1970-1-1").Split('-');
        return new DateTime(Int32.Parse(days[0]), Int32.Parse(days[1]), Int32.Parse(days[2]));
    }

    public static int GetLoginDays()
    {
        return PlayerPrefs.GetInt(KEY_LOGIN_DAYS, 0);
    }
    
    public static void SetLoginAwardIndex()
    {
        PlayerPrefs.SetInt(KEY_LOGIN_AWARD_INDEX, GetLoginAwardIndex() + 1);
        PlayerPrefs.Save();
    }

    public static int GetLoginAwardIndex()
    {
        return PlayerPrefs.GetInt(KEY_LOGIN_AWARD_INDEX, 0);
    }
    
    public static void SetLoginAwardGet(bool isGet)
    {
        PlayerPrefs.SetInt(KEY_LOGIN_AWARD_GET, isGet ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// No default is passed, so a missing key reads as 0 and means not claimed.
    /// </summary>
    public static bool GetLoginAwardGet()
    {
        return PlayerPrefs.GetInt(KEY_LOGIN_AWARD_GET) == 1;
    }

    public static void AddTotalPlayTimes()
    {
        PlayerPrefs.SetInt(KEY_TOTAL_PLAY_TIMES, GetTotalPlayTimes() + 1);
        PlayerPrefs.Save();
    }

    public static int GetTotalPlayTimes()
    {
        return PlayerPrefs.GetInt(KEY_TOTAL_PLAY_TIMES, 0);
    }

    /// <summary>
    /// reset writes 0; otherwise the stored count goes up by one.
    /// </summary>
    public static void AddMTBackgroundPlay(bool reset = false)
    {
        PlayerPrefs.SetInt(KEY_MT_BACKGROUND_PLAY, reset ? 0 : GetMTBackgroundPlay() + 1);
        PlayerPrefs.Save();
    }

    public static int GetMTBackgroundPlay()
    {
        return PlayerPrefs.GetInt(KEY_MT_BACKGROUND_PLAY, 0);
    }

    public static void SetNewGuideFinish()
    {
        PlayerPrefs.SetInt(KEY_NEW_GUIDE, 1);
        PlayerPrefs.Save();
    }

    public static bool GetNewGuideFinish()
    {
        return PlayerPrefs.GetInt(KEY_NEW_GUIDE, 0) == 1;
    }

    /// <summary>
    /// Only raises the stored index: equal or lower values are ignored and skip milestone tracking.
    /// Tracking runs after the save, so Track_Level_Achieved sees the new index.
    /// </summary>
    public static void SetLevelIndex(int index)
    {
        if (index <= GetLevelIndex())
        {
            return;
        }

        PlayerPrefs.SetInt(KEY_LEVEL_INDEX, index);
        PlayerPrefs.Save();

        Track_Level_Achieved();
    }

    public static int GetLevelIndex()
    {
        return PlayerPrefs.GetInt(KEY_LEVEL_INDEX, 0);
    }

    public static void SetLevelData(string json)
    {
        PlayerPrefs.SetString(KEY_LEVEL_DATA, json);
        PlayerPrefs.Save();
    }

    public static string GetLevelData()
    {
        return PlayerPrefs.GetString(KEY_LEVEL_DATA, string.Empty);
    }

    public static void SetLevelLastPlay(int index)
    {
        PlayerPrefs.SetInt(KEY_LEVEL_LAST_PLAY, index);
        PlayerPrefs.Save();
    }

    public static int GetLevelLastPlay()
    {
        return PlayerPrefs.GetInt(KEY_LEVEL_LAST_PLAY, 0);
    }


    /// <summary>
    /// Caps the stored key count at 3. Values below 3, including negatives, are written unchanged.
    /// </summary>
    public static void SetOwnKey(int num)
    {
        if (num > 3)
            num = 3;
        PlayerPrefs.SetInt(KEY_OWN_KEY, num);
        PlayerPrefs.Save();
    }

    public static int GetOwnKey()
    {
        return PlayerPrefs.GetInt(KEY_OWN_KEY, 0);
    }

    /// <summary>
    /// The stored first-login date has no time of day, so the span runs from midnight; opening the
    /// game on the next calendar day at any hour gives Days 1. The else-if chain sends at most one
    /// milestone per call, and only on exactly day 1, 3 or 7, each once thanks to its own flag.
    /// </summary>
    public static void Track_AF_Login()
    {
        string[] days = PlayerPrefs.GetString(KEY_FIRST_LOGIN_DATE, "1970-1-1").Split('-');
        DateTime firstLoginDate = new DateTime(Int32.Parse(days[0]), Int32.Parse(days[1]), Int32.Parse(days[2]));
        TimeSpan ts = DateTime.Now - firstLoginDate;
        int dayCount = ts.Days;
        if (dayCount == 1 && PlayerPrefs.GetInt("D1_retained", 0) == 0)
        {
            PlayerPrefs.SetInt("D1_retained", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("D1_retained");
        }
        else if (dayCount == 3 && PlayerPrefs.GetInt("D3_retained", 0) == 0)
        {
            PlayerPrefs.SetInt("D3_retained", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("D3_retained");
        }
        else if (dayCount == 7 && PlayerPrefs.GetInt("D7_retained", 0) == 0)
        {
            PlayerPrefs.SetInt("D7_retained", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("D7_retained");
        }
    }

    /// <summary>
    /// Runs on each rewarded ad start. The thresholds use separate ifs with &gt;=, so each of the
    /// 3, 5 and 7 milestones fires once when the count first reaches it. For example, on the fifth
    /// view the 3-view flag is already set, so only the 5-view event is sent.
    /// </summary>
    public static void Track_AF_WatchVideoTimes()
    {
        int times = PlayerPrefs.GetInt(KEY_WATCH_VIDEO_TIMES, 0);
        int newTimes = times + 1;

        PlayerPrefs.SetInt(KEY_WATCH_VIDEO_TIMES, newTimes);
        PlayerPrefs.Save();

        if (newTimes >= 3 && PlayerPrefs.GetInt("watchrewarded_3times", 0) == 0)
        {
            PlayerPrefs.SetInt("watchrewarded_3times", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("watchrewarded_3times");
        }

        if (newTimes >= 5 && PlayerPrefs.GetInt("watchrewarded_5times", 0) == 0)
        {
            PlayerPrefs.SetInt("watchrewarded_5times", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("watchrewarded_5times");
        }

        if (newTimes >= 7 && PlayerPrefs.GetInt("watchrewarded_7times", 0) == 0)
        {
            PlayerPrefs.SetInt("watchrewarded_7times", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("watchrewarded_7times");
        }
    }

    public static void Track_Level_Achieved()
    {
        // The milestone levels are one-based while the stored index is zero-based, so index 15
        // gives level 16. The checks are separate ifs, so a jump to index 70 sends all three
        // pending events in one call.
        int level = GetLevelIndex() + 1;
        if (level >= 16 && PlayerPrefs.GetInt("lvl16_achieved", 0) == 0)
        {
            PlayerPrefs.SetInt("lvl16_achieved", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("lvl16_achieved");
        }
        if (level >= 37 && PlayerPrefs.GetInt("lvl37_achieved", 0) == 0)
        {
            PlayerPrefs.SetInt("lvl37_achieved", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("lvl37_achieved");
        }
        if (level >= 65 && PlayerPrefs.GetInt("lvl65_achieved", 0) == 0)
        {
            PlayerPrefs.SetInt("lvl65_achieved", 1);
            PlayerPrefs.Save();
            EventTrackingHelper.TrackEvent("lvl65_achieved");
        }
    }

    #region Skin
    public static void SetSkinUse(string key)
    {
        PlayerPrefs.SetString(KEY_SKIN_USE, key);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Audit packages always get the default skin, ignoring the stored choice.
    /// </summary>
    public static string GetSkinUse()
    {
        if (Common.IsAuditPackage())
        {
            return SkinSetting.Instance.DefaultSkin.Key;
        }
        return PlayerPrefs.GetString(KEY_SKIN_USE, SkinSetting.Instance.DefaultSkin.Key);
    }

    /// <summary>
    /// Every ownership write also raises the data version by one.
    /// </summary>
    public static void SetSkinOwn(string json)
    {
        PlayerPrefs.SetString(KEY_SKIN_OWNED, json);
        PlayerPrefs.Save();

        SetDataVersion();
    }

    public static string GetSkinOwn()
    {
        return PlayerPrefs.GetString(KEY_SKIN_OWNED, string.Empty);
    }
    #endregion

    /// <summary>
    /// Any value other than 1 reads back as not played.
    /// </summary>
    public static void SetTurntablePlayed(int turned = 1)
    {
        PlayerPrefs.SetInt(KEY_TURNTABLE_PLAYED, turned);
        PlayerPrefs.Save();
    }

    public static bool GetTurntablePlayed()
    {
        return PlayerPrefs.GetInt(KEY_TURNTABLE_PLAYED, 0) == 1;
    }

    #region AB_TEST
    /// <summary>
    /// Set only by InitABType or SetTestModeABType; its enum value is added to the base version
    /// number.
    /// </summary>
    public static GameModeType ABGameType { get; private set; }
    public static string Version_ABTest { get; private set; }

    /// <summary>
    /// Stays 0 until InitABType runs, so an earlier SetTestModeABType call would produce a version
    /// string of just the enum value.
    /// </summary>
    private static int DEFAULT_AB_VERSION;
    private const string KEY_AB_TEST = "ABTest";
    private const string KEY_AB_INIT_VERSION = "ABInitVersion";

    /// <summary>
    /// Modulus for bucketing device UIDs: remainders 0 to 3 map to Default and 4 to MoreVideoAds,
    /// giving about four to one.
    /// </summary>
    private const int AB_GROUP_PART = 5;

    public static void InitABType()
    {
        // Worked value: removing the dots gives 107, and padding right to four digits gives 1070.
        // The version string is then 1070, 1071 or 1072 by group.
        string abInitVersion = "1.0.7".Replace(".", string.Empty);
        abInitVersion = abInitVersion.PadRight(4, '0');
        DEFAULT_AB_VERSION = Int32.Parse(abInitVersion);

        // Groups are split only when the stored A/B flag is on and the build is not an audit
        // package; everyone else is Default.
        if (GetUserABTest() && !Common.IsAuditPackage())
        {
            // Outside the one channel named here, everyone is Default. On that channel, a user is
            // OldUser when a different init version is stored, or when _MT_INSTALL is set but no
            // init version was ever written. GetABInitVersion alone cannot tell these cases apart,
            // because it defaults to the current version.
            if (WJUtils.GetChannelName() != "TOUTIAO")
            {
                ABGameType = GameModeType.Mode_Default;
            }
            else if (GetABInitVersion() != "1.0.7" || (PlayerPrefs.GetInt("_MT_INSTALL", 0) != 0 && !HadSetABVersionBefore()))
            {
                ABGameType = GameModeType.Mode_OldUser;
            }
            else
            {
                // The UID needs at least six trailing hex characters: shorter UIDs make Substring
                // throw, and non-hex characters make Convert.ToInt32 throw. Six hex digits fit in
                // an int. Example: the suffix 00000E is 14, and 14 % 5 = 4, so the user gets
                // MoreVideoAds.
                string uid = WJUtils.GetDeviceUID();
                uid = uid.Substring(uid.Length - 6, 6);
                int seed = System.Convert.ToInt32(uid, 16);
                seed = AB_GROUP_PART > 0 ? seed % AB_GROUP_PART : 0;
                Debug.Log("##########AB Test uid New User===========modulo=" + AB_GROUP_PART);
                switch (seed)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        ABGameType = GameModeType.Mode_Default;
                        break;
                    case 4:
                        ABGameType = GameModeType.Mode_MoreVideoAds;
                        break;
                    default:
                        ABGameType = GameModeType.Mode_OldUser;
                        break;
                }
            }
        }
        else
        {
            ABGameType = GameModeType.Mode_Default;
        }
        Version_ABTest = (DEFAULT_AB_VERSION + (int)ABGameType).ToString();
        Debug.Log("##########AB Test version ========IsOpen: " + GetUserABTest() + "===Version: " + Version_ABTest);
    }

    /// <summary>
    /// Overrides the group without touching PlayerPrefs, so the change lasts only until InitABType
    /// runs again.
    /// </summary>
    public static void SetTestModeABType(GameModeType type)
    {
        ABGameType = type;
        Version_ABTest = (DEFAULT_AB_VERSION + (int)ABGameType).ToString();
    }

    public static void SetUserABTest(bool doTest)
    {
        PlayerPrefs.SetInt(KEY_AB_TEST, doTest ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetUserABTest()
    {
        return PlayerPrefs.GetInt(KEY_AB_TEST, 0) == 1;
    }

    public static void SetABInitVersion()
    {
        PlayerPrefs.SetString(KEY_AB_INIT_VERSION, "1.0.7");
        PlayerPrefs.Save();
    }

    public static string GetABInitVersion()
    {
        return PlayerPrefs.GetString(KEY_AB_INIT_VERSION, "1.0.7");
    }

    /// <summary>
    /// Reports whether the key was ever written, unlike GetABInitVersion, which falls back to the
    /// current version string.
    /// </summary>
    public static bool HadSetABVersionBefore()
    {
        return PlayerPrefs.GetString(KEY_AB_INIT_VERSION, string.Empty) != string.Empty;
    }
    #endregion
}
