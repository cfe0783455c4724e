/*
 * Runs the in-level screen. It subscribes to GameManager's level start and over events while open,
 * times the play, and reports how each level ended. OnLevelStart resets the timer, title and key
 * icons. OnLevelOver records progress and, in Mode_MoreVideoAds, opens the result screen. The
 * return, replay and skip buttons end a level early, each reporting its own outcome code.
 * b_IsLevelInit keeps start handling from running twice and gates the timer, and b_IsPlayAds
 * pauses the timer during a skip ad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGamePlay : UIWindowBase
{
    public Transform Root_PlayerInfo;
    public Button Btn_Skip;
    public Button Btn_Replay;
    public Text Label_Title;
    public Image[] Im_Key;
    public Image[] Im_LevelIndex;
    public GameObject Root_Key;
    public GameObject Root_LevelIndex;
    public Sprite[] Sp_LevelIndex;

    /// <summary>
    /// Set in Awake to the most recently created window.
    /// </summary>
    public static UIGamePlay Instance { get; private set; }

    private float m_PlayTime = 0;
    private bool b_IsLevelInit;
    private bool b_IsPlayAds;

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        UIMainMenu.IsShowLogo = false;
    }

    public void Open(bool doStartInit = false)
    {
        PlayerInfoItem item = UIManager.CreatPlayerInfoItem(Root_PlayerInfo);
        item.Init();

        this.Btn_Skip.gameObject.SetActive(false);

        // Subscriptions are removed in Close, so Open and Close must come in pairs; a second Open
        // without Close subscribes twice and the handlers run twice.
        GameManager.Instance.OnLevelStart += OnLevelStart;
        GameManager.Instance.OnLevelOver += OnLevelOver;
        if (doStartInit)
        {
            GameManager.Instance.DoStartInit();
        }

        // After five seconds, shows skip only from stored level index 5 onward.
        Invoke("ShowSkip", 5f);
    }

    public override void Close()
    {
        base.Close();
        GameManager.Instance.OnLevelStart -= OnLevelStart;
        GameManager.Instance.OnLevelOver -= OnLevelOver;
    }

    private void ShowSkip()
    {
        this.Btn_Skip.gameObject.SetActive(GameData.GetLevelIndex() >= 5);
    }

    public void ActiveReplayButton(bool active)
    {
        this.Btn_Replay.gameObject.SetActive(active);
    }

    /// <summary>
    /// Counts scaled time only between level start and level end, and not while a skip ad plays.
    /// </summary>
    void Update()
    {
        if (!this.b_IsLevelInit || this.b_IsPlayAds)
        {
            return;
        }
        m_PlayTime += Time.deltaTime;
    }

    #region 游戏事件
    /// <summary>
    /// 关卡开始
    /// </summary>
    private void OnLevelStart(GameObject obj)
    {
        // Repeated start events are ignored until OnLevelOver, replay, skip or the level jump
        // clears the flag.
        if (this.b_IsLevelInit)
        {
            return;
        }
        this.b_IsLevelInit = true;
        m_PlayTime = 0;

        ActiveReplayButton(false);

        Root_LevelIndex.SetActive(false);

        if (GameData.ABGameType == GameData.GameModeType.Mode_MoreVideoAds)
        {
            Root_Key.SetActive(true);
            for (int i = 0; i < Im_Key.Length; i++)
            {
                Im_Key[i].gameObject.SetActive(i < GameData.GetOwnKey());
            }
        }
        else
        {
            Root_Key.SetActive(false);
        }

        Label_Title.text = LocalizationSetting.Instance.GetString("2001") + " " + (GameManager.Instance.m_CurrentLevel.Index + 1);

        GameData.AddMTBackgroundPlay();
        LevelDataManager.Instance.AddPlayTimes(GameManager.Instance.m_CurrentLevel.Index);
    }

    /// <summary>
    /// Static so the result screen's skip can call it too. Example with 10 levels: clearing index 9
    /// stores level index 10 as the all-cleared marker and last-played 0. Clearing index 4 stores
    /// level 5's Index and last-played 5.
    /// </summary>
    public static void SetCurrentLevelIndexToData()
    {
        LevelDataManager.Instance.SetLevelClear(GameManager.Instance.m_CurrentLevel.Index);
        if (GameManager.Instance.m_CurrentLevel.Index >= LevelSetting.Instance.levels.Length - 1)
        {
            GameData.SetLevelIndex(LevelSetting.Instance.levels.Length);         // 关卡通关标识，表示通关了所有关卡
            GameData.SetLevelLastPlay(0);
        }
        else
        {
            GameData.SetLevelIndex(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1).Index);
            GameData.SetLevelLastPlay(GameManager.Instance.m_CurrentLevel.Index + 1);
        }
    }

    /// <summary>
    /// 过关/失败，打开结算界面
    /// </summary>
    private void OnLevelOver(bool success)
    {
        // Cleared first so the timer stops and the next level's start event is handled.
        this.b_IsLevelInit = false;

        if (success)
        {
            GameData.AddTotalPlayTimes();
            SetCurrentLevelIndexToData();
        }

        // Only Mode_MoreVideoAds opens the result screen here; in other modes this handler opens
        // no window.
        switch (GameData.ABGameType)
        {
            case GameData.GameModeType.Mode_MoreVideoAds:
                {
                    UIManager.Instance.CloseAllWindow();
                    UIManager.Instance.OpenWindow<UIGameOver>(EUIName.GameOver, win =>
                    {
                        win.Open(success);
                    });
                }
                break;
        }

        // Outcome codes across this class: 0 fail, 1 success, 2 replay, 3 skip, 4 return. The
        // push-down ratio is reported as 1 on success, and the diamond count and key flag only on
        // success.
        RenveVanHelper.Track("levelEnd", m_PlayTime, success ? 1 : 0, success ? 1f : GameManager.Instance.GetPushDownRatio(), LevelDataManager.Instance.GetTotalTimes(GameManager.Instance.m_CurrentLevel.Index),
            LevelDataManager.Instance.GetFirstClearTimes(GameManager.Instance.m_CurrentLevel.Index), success ? GameManager.Instance.CurrentDiamond : 0, success && GameManager.Instance.CurrentKey > 0 ? 1 : 0);
    }
    #endregion

    #region
    public void ButtonEvent_Return()
    {
        RenveVanHelper.Track("levelEnd", m_PlayTime, 4, GameManager.Instance.GetPushDownRatio(), LevelDataManager.Instance.GetTotalTimes(GameManager.Instance.m_CurrentLevel.Index),
            LevelDataManager.Instance.GetFirstClearTimes(GameManager.Instance.m_CurrentLevel.Index), 0, 0);
        // Restarts the current level behind the main menu, so the level is reset when play
        // resumes.
        GameManager.Instance.StartLevel(GameManager.Instance.m_CurrentLevel);
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
        AdsManager.ShowInsertAds(AdsManager.EInserType.InGameReturn);
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
    }

    public void ButtonEvent_Replay()
    {
        // Cleared so the restarted level's start event is handled and the timer resets.
        this.b_IsLevelInit = false;

        RenveVanHelper.Track("levelEnd", m_PlayTime, 2, GameManager.Instance.GetPushDownRatio(), LevelDataManager.Instance.GetTotalTimes(GameManager.Instance.m_CurrentLevel.Index),
            LevelDataManager.Instance.GetFirstClearTimes(GameManager.Instance.m_CurrentLevel.Index), 0, 0);
        AdsManager.ShowInsertAds(AdsManager.EInserType.GameReplay);
        GameManager.Instance.StartLevel(GameManager.Instance.m_CurrentLevel);
        RenveVanHelper.Track("levelStart", 4, GameData.GetSkinUse(), SkinManager.Instance.CheckUseSkinIsLimited() ? 0 : 1);

        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
    }

    public void ButtonEvent_Skip()
    {
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
        // The first callback marks the ad as playing and freezes time. The result callback
        // restores both before checking success, so a failed ad still resumes play.
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.InGameSkip, () =>
        {
            this.b_IsPlayAds = true;
            Time.timeScale = 0f;
        },
        success =>
        {
            Time.timeScale = 1f;
            this.b_IsPlayAds = false;

            if (success)
            {
                this.b_IsLevelInit = false;
                UIGamePlay.SetCurrentLevelIndexToData();

                RenveVanHelper.Track("levelEnd", m_PlayTime, 3, GameManager.Instance.GetPushDownRatio(), LevelDataManager.Instance.GetTotalTimes(GameManager.Instance.m_CurrentLevel.Index),
                    LevelDataManager.Instance.GetFirstClearTimes(GameManager.Instance.m_CurrentLevel.Index), 0, 0);
                GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1));
                UIManager.Instance.CloseAllWindow();
                UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
            }
        });
    }

    /// <summary>
    /// Jumps to the next level without recording progress or reporting a level end.
    /// </summary>
    public void ButtonEvent_GM_LEVEL()
    {
        this.b_IsLevelInit = false;
        GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1));
    }

    #endregion
}
