/*
 * Builds the level result screen. Open chooses the win or lose layout, requests an interstitial,
 * grants the level's diamonds after a delay, and sets up the key icons. In the Mode_MoreVideoAds
 * variant it also offers one reward-video bonus, picked from a WinType that rotates between wins.
 * ShowContinue then reveals a continue button. The button handlers start the next level or the
 * last played one and return to the main menu, many of them after a reward ad or the award window.
 * m_Chest is created in Open for the chest offer and destroyed in Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : UIWindowBase
{
    /// <summary>
    /// The order of the values matters, because UpdataCurrentWinType advances the value by casting
    /// it to int and adding one.
    /// </summary>
    public enum WinType
    {
        MoreDiamond,   // 双倍钻石
        OpenChest,     // 宝箱
        Turntable,     // 转盘
    }

    private const string k_StoreUrl = "market://details?id=com.example.dominogame";

    public GameObject Root_Win;
    public GameObject Root_Lose;
    public GameObject Root_Top;
    public GameObject Root_Bottom;
    public GameObject Root_Key;
    public Transform Root_PlayerInfo;

    public Button Btn_ContinueWin;
    public Button Btn_ContinueLose;
    public Button Btn_MoreDiamond;
    public Button Btn_NoAds;
    public Button Btn_OpenChest;
    public Button Btn_Turntable;
    public Button Btn_ContinueNormal;
    public Button Btn_Skip;
    public Image Im_Mask;
    public RawImage RI_Chest;

    public Text Label_WinTitle;
    public Text Label_Level;
    public Text Label_GetDiamond;
    public Text Label_MoreDiamond;

    public ParticleSystem m_EffectWin;

    public Image[] Im_Key;

    private bool b_IsWin;
    private bool b_IsShowAds;

    private GameObject m_Chest;

    /// <summary>
    /// Static, so it survives between result windows and the offer rotates from one win to the
    /// next; it starts at OpenChest.
    /// </summary>
    public static WinType NextWinType = WinType.OpenChest;
    /// <summary>
    /// The key count from before this level's keys were added; ShowAddKey starts animating from
    /// this slot.
    /// </summary>
    private int m_PreOwnKey;

    public void Open(bool win)
    {
        b_IsWin = win;
        // The return value is stored in b_IsShowAds for the interstitial shown on this result. Its
        // type, GameSuccess or GameFail, follows the outcome.
        b_IsShowAds = AdsManager.ShowInsertAds(b_IsWin ? AdsManager.EInserType.GameSuccess : AdsManager.EInserType.GameFail);

        PlayerInfoItem item = UIManager.CreatPlayerInfoItem(Root_PlayerInfo);
        item.Init();

        this.Root_Win.SetActive(win);
        this.Root_Lose.SetActive(!win);

        this.m_EffectWin.gameObject.SetActive(win);

        this.Btn_ContinueWin.gameObject.SetActive(false);
        this.Btn_ContinueLose.gameObject.SetActive(false);

        this.RI_Chest.gameObject.SetActive(false);
        this.Btn_MoreDiamond.gameObject.SetActive(false);
        this.Btn_NoAds.gameObject.SetActive(false);
        this.Btn_OpenChest.gameObject.SetActive(false);
        this.Btn_Turntable.gameObject.SetActive(false);
        // The skip button appears only from stored level index 5 onward.
        this.Btn_Skip.gameObject.SetActive(GameData.GetLevelIndex() >= 5);

        // The index is zero-based, so it is shown plus one: index 0 appears as level 1.
        Label_Level.text = LocalizationSetting.Instance.GetString("2001") + " " + (GameManager.Instance.m_CurrentLevel.Index + 1);
        Common.PlaySoundEffect(win ? "Common:win" : "Common:fail");

        // 显示钥匙
        if (GameData.ABGameType == GameData.GameModeType.Mode_MoreVideoAds)
        {
            // Read before the win branch adds this level's keys, so the icons first show the old
            // count.
            m_PreOwnKey = GameData.GetOwnKey();
            Root_Key.SetActive(true);
            for (int i = 0; i < Im_Key.Length; i++)
            {
                Im_Key[i].gameObject.SetActive(i < m_PreOwnKey);
            }
        }
        else
        {
            Root_Key.SetActive(false);
        }

        if (win)
        {
            Label_GetDiamond.text = "+" + GameManager.Instance.CurrentDiamond;
            // The bonus label shows ten times the earned diamonds, the same amount
            // ButtonEvent_MoreDiamond grants; 5 diamonds shows +50.
            Label_MoreDiamond.text = "+" + GameManager.Instance.CurrentDiamond * 10;

            if (GameManager.Instance.m_CurrentLevel.WinTitle != null)
            {
                Label_WinTitle.text = GameManager.Instance.m_CurrentLevel.WinTitle;
            }
            else
            {
                Label_WinTitle.text = LocalizationSetting.Instance.GetString("2004");
            }

            // The diamonds are granted 0.5 seconds later by the coroutine; a loss grants none.
            StartCoroutine(AddCoinToPlayer(GameManager.Instance.CurrentDiamond, Label_GetDiamond.transform.position, 0.5f));

            if (GameData.ABGameType == GameData.GameModeType.Mode_MoreVideoAds)
            {
                // At 28 or more diamonds the offer is always MoreDiamond, and the rotation does
                // not advance. Below that, the stored type is used and advanced for the next win.
                WinType winType = NextWinType;

                if (GameManager.Instance.CurrentDiamond >= 28)
                {
                    // 获得钻石数大于28个，就直接双倍
                    winType = WinType.MoreDiamond;
                }
                else
                {
                    UpdataCurrentWinType(winType);
                }

                switch (winType)
                {
                    case WinType.MoreDiamond:
                        Btn_MoreDiamond.gameObject.SetActive(true);
                        RenveVanHelper.Track("buttonPopup", 0, 3);
                        break;
                    case WinType.OpenChest:
                        Btn_OpenChest.gameObject.SetActive(true);

                        RI_Chest.gameObject.SetActive(true);
                        // Instantiated with no parent, so it sits outside this window's hierarchy;
                        // Close destroys it.
                        m_Chest = GameObject.Instantiate(Resources.Load<GameObject>("UI/Unit/Chest"));
                        // Sets the width to the current height, which makes the chest image
                        // square.
                        RI_Chest.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, RI_Chest.rectTransform.rect.height);
                        RenveVanHelper.Track("buttonPopup", 0, 1);

                        break;
                    case WinType.Turntable:
                        Btn_Turntable.gameObject.SetActive(true);
                        RenveVanHelper.Track("buttonPopup", 0, 2);
                        break;
                }
            }
            else
            {
                // In the other game mode, the mask is cleared and Btn_ContinueWin is scaled to
                // zero with its animation off. ShowContinue still activates that button later, so
                // Btn_ContinueNormal is the visible way on.
                Im_Mask.color = new Color(0, 0, 0, 0);
                Btn_ContinueWin.transform.localScale = Vector3.zero;
                Btn_ContinueWin.GetComponent<Animation>().enabled = false;

                this.Btn_ContinueNormal.gameObject.SetActive(true);

                Image im = Label_GetDiamond.transform.parent.GetComponent<Image>();
                if(im != null)
                {
                    im.enabled = true;
                }
            }

            // Level indices are zero-based, so case 1 is the second level and case 3 the fourth.
            // The PlayerPrefs flags make each action happen only once.
            switch (GameManager.Instance.m_CurrentLevel.Index)
            {
                case 1:
                    // 第二关后开启推送请求
                    if (PlayerPrefs.GetInt("hasRegisterNotification", 0) == 0)
                    {
                        PlayerPrefs.SetInt("hasRegisterNotification", 1);
                        WJUtils.RegisterNotification();
                    }
                    break;
                case 3:
                    //4关后弹出提示框鼓励评分
                    if (PlayerPrefs.GetInt("first_rate_show", 0) == 0)
                    {
                        WJUtils.FirstTimeRating(string.Empty, string.Empty, k_StoreUrl);
                        PlayerPrefs.SetInt("first_rate_show", 1);
                        PlayerPrefs.Save();
                    }
                    break;
                    
                default:
                    break;
            }

            // 检查钥匙
            if (GameData.ABGameType == GameData.GameModeType.Mode_MoreVideoAds)
            {
                // The keys are stored at once, but the icons appear only 1.5 seconds later through
                // ShowAddKey.
                if (GameManager.Instance.CurrentKey > 0)
                {
                    GameData.SetOwnKey(GameData.GetOwnKey() + GameManager.Instance.CurrentKey);
                    StartCoroutine(ShowAddKey(1.5f));
                }
            }
        }
        else
        {
            Label_GetDiamond.gameObject.SetActive(false);
        }

        StartCoroutine(ShowContinue());
    }

    /// <summary>
    /// 添加钥匙
    /// </summary>
    IEnumerator ShowAddKey(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Each slot from m_PreOwnKey up to the new total is shown and spawns an effect; the slots
        // past it stay hidden as Open left them.
        for (int i = m_PreOwnKey; i < Im_Key.Length && i < GameData.GetOwnKey(); i++)
        {
            // Example: one key before, two earned and three icons: i runs over 1 and 2, and each
            // slot is shown with its own particle effect.
            Im_Key[i].gameObject.SetActive(i < GameData.GetOwnKey());

            ParticleSystem ps = GameObject.Instantiate(Resources.Load<ParticleSystem>("Particles/yaoshi_ui"), this.transform);
            ps.transform.position = Im_Key[i].transform.position;
            // Each effect is destroyed after its main duration, so effects do not pile up.
            GameObject.Destroy(ps.gameObject, ps.main.duration);
        }
    }

    /// <summary>
    /// Waits the given delay, or one frame when it is zero or less. It then adds the coins at the
    /// label's position and reports the amount together with the new total.
    /// </summary>
    private IEnumerator AddCoinToPlayer(int coin, Vector3 pos, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return null;
        }

        GameData.SetCoin(coin, pos, true);
        RenveVanHelper.Track("getDiamond", coin, 1, GameData.GetCoin());
    }

    /// <summary>
    /// Adds one and wraps past Turntable back to OpenChest. MoreDiamond(0) goes to OpenChest(1),
    /// OpenChest goes to Turntable(2), and Turntable wraps to OpenChest, so after any call
    /// NextWinType is never MoreDiamond.
    /// </summary>
    private static void UpdataCurrentWinType(WinType nowType)
    {
        int next = 1 + (int)nowType;
        if (next > (int)WinType.Turntable)
        {
            next = (int)WinType.OpenChest;
        }

        NextWinType = (WinType)next;
    }

    /// <summary>
    /// Destroys the chest, which is not parented to this window and would otherwise stay in the
    /// scene.
    /// </summary>
    public override void Close()
    {
        base.Close();
        if (m_Chest != null)
        {
            UnityEngine.Object.Destroy(m_Chest);
        }
    }

    /// <summary>
    /// After a win the continue button waits three seconds, giving the bonus offer time to show;
    /// after a loss it appears on the next frame.
    /// </summary>
    private IEnumerator ShowContinue()
    {
        if (b_IsWin)
        {
            yield return new WaitForSeconds(3f);
        }
        else
        {
            yield return null;
        }

        if (b_IsWin)
        {
            this.Btn_ContinueWin.gameObject.SetActive(true);
        }
        else
        {
            this.Btn_ContinueLose.gameObject.SetActive(true);
        }
    }

    #region
    /// <summary>
    /// Does the same as the continue button.
    /// </summary>
    public void ButtonEvent_Return()
    {
        ButtonEvent_Continue();
    }
    public void ButtonEvent_Continue()
    {
        // A win starts the next index. A loss restarts the stored last-played level, which
        // OnLevelOver has left unchanged for a failed level.
        if (b_IsWin)
        {
            GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1));
        }
        else
        {
            GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameData.GetLevelLastPlay()));
        }
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
    }

    public void ButtonEvent_Skip()
    {
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
        // Only a successful reward ad records the level as cleared and starts the next one;
        // otherwise the result screen stays open.
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.FailSkip, null, success =>
        {
            if (success)
            {
                UIGamePlay.SetCurrentLevelIndexToData();

                GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1));
                UIManager.Instance.CloseAllWindow();
                UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
            }
        });
    }

    public void ButtonEvent_MoreDiamond()
    {
        RenveVanHelper.Track("buttonPopup", 1, 3);

        // On success the award window grants ten times the level's diamonds. The next level starts
        // only when the player closes that window, through OnCloseOpen.
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.OverDoubleDiamond, null, success =>
        {
            if (success)
            {
                UIManager.Instance.CloseAllWindow();
                UIManager.Instance.OpenWindow<UIAwardShow>(EUIName.AwardShow, (win) =>
                {
                    win.Open(GameManager.Instance.CurrentDiamond * 10, UIAwardShow.AwardSource.DoubleDiamond, false);
                    win.OnCloseOpen = () =>
                    {
                        GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1));
                        UIManager.Instance.CloseAllWindow();
                        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
                    };
                });
            }
        });
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
    }

    public void ButtonEvent_NoAds()
    {
        RenveVanHelper.Track("buttonPopup", 1, 4);

        // The callback runs when the purchase completes; the award window then opens with its
        // default arguments.
        ShopManager.RequestPurchase("NoAds", 1, () =>
        {
            UIManager.Instance.CloseAllWindow();
            UIManager.Instance.OpenWindow<UIAwardShow>(EUIName.AwardShow, (win) =>
            {
                win.Open();
                win.OnCloseOpen = () =>
                {
                    GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1));
                    UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
                };
            });
        });
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
    }

    public void ButtonEvent_OpenChest()
    {
        // The ad is offered only if the chest was created, which happens only for the OpenChest
        // offer; sound and vibration play in either case.
        if (this.m_Chest != null)
        {
            RenveVanHelper.Track("buttonPopup", 1, 1);

            AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.OverOpenChest, null, success =>
            {
                if (success)
                {
                    // Hides the result layout, then lets the chest animation play. The award
                    // window opens through Invoke after the clip's length.
                    this.Root_Win.SetActive(false);
                    this.Root_Lose.SetActive(false);
                    this.Root_Top.SetActive(false);
                    this.Root_Bottom.SetActive(false);

                    Animation anim = this.m_Chest.GetComponentInChildren<Animation>();

                    anim.Play();
                    Invoke("OpenChest", anim.clip.length);
                }
            });
        }
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
    }

    public void ButtonEvent_Turntable()
    {
        RenveVanHelper.Track("buttonPopup", 1, 2);

        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.OverTurntable, null, success =>
        {
            if (success)
            {
                UIManager.Instance.CloseAllWindow();
                UIManager.Instance.OpenWindow<UITurntable>(EUIName.Turntable, (win) =>
                {
                    win.Open(true);
                });
            }
        });
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
    }

    /// <summary>
    /// Grants a fixed 300 diamonds, then starts the next level when the award window closes.
    /// </summary>
    private void OpenChest()
    {
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIAwardShow>(EUIName.AwardShow, (win) =>
        {
            win.Open(300, UIAwardShow.AwardSource.ChestDiamond, false);
            win.OnCloseOpen = () =>
            {
                GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1));
                UIManager.Instance.CloseAllWindow();
                UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
            };
        });
    }

    public void ButtonEvent_Rate()
    {
        Common.PlaySoundEffect("Common:button");
        Application.OpenURL(k_StoreUrl);
    }

    public void ButtonEvent_Share()
    {
        TUtility.Vibrate(TUtility.EHapticEffectTypes.Success);
        Common.PlaySoundEffect("Common:button");
        UIManager.GameShare();
    }
    public void ButtonEvent_Rank()
    {
        Common.PlaySoundEffect("Common:button");
    }
    #endregion
}
