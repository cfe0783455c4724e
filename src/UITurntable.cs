/*
 * Runs the prize wheel. Open fills six slots with at most one unowned skin plus coin awards and
 * shuffles them. It then spins at once, or shows the continue and return buttons after two
 * seconds. Spin picks the skin slot on the first play and a weighted random slot afterwards, and
 * TurnWheel turns Root_Turn along the curve with tick sounds. Afterwards it records the play,
 * sends a tracking event and opens the award window, which reopens this wheel without spinning
 * when closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITurntable : UIWindowBase {
    public static UITurntable Instance { get; private set; }

    public Transform Root_PlayerInfo;
    public Button Btn_OnceMore;
    public Button Btn_Continue;
    public Button Btn_Return;
    [Space]
    public float TurnDuration = 6f;
    public int TurnRound = 12;
    public float SoundAngle = 45f;

    public TurntableItem[] m_AwardItems;
    public AnimationCurve m_AnimationCurve;
    public Transform Root_Turn;

    private PlayerInfoItem m_PlayerInfo;
    private List<AwardConfig> List_Award = new List<AwardConfig>();
    private int m_TotalWeight;

    private bool b_IsSpinning;
    /// <summary>
    /// Set when a spin starts and never cleared here, so this window spins at most once.
    /// </summary>
    private bool b_IsTurOver;
    private bool b_IsOnceMore;
    private bool b_IsGetAward;
    private int m_AwardIndex;

    protected override void Awake() {
        base.Awake();
        Instance = this;
    }

    public void Open(bool isSpin) {
        m_PlayerInfo = UIManager.CreatPlayerInfoItem(Root_PlayerInfo);
        m_PlayerInfo.Init(UIShop.GotoIAPSource.None, null, null);

        Btn_Continue.gameObject.SetActive(false);
        Btn_Return.gameObject.SetActive(false);

        var skinList = new List<AwardConfig>(AwardSetting.Instance.Turntable_Skin);
        for (int i = 0; i < skinList.Count;) {
            if (SkinManager.Instance.CheckOwnSkin(skinList[i].Skin)) {
                skinList.RemoveAt(i);
                continue;
            }
            ++i;
        }
        if (skinList.Count > 0) {
            List_Award.Add(skinList[UnityEngine.Random.Range(0, skinList.Count)]);
        }

        var awardCoin = AwardSetting.Instance.Turntable_Coin;
        // The coin list must hold at least as many entries as there are open slots: five when a
        // skin was added, six otherwise.
        int count = 6 - List_Award.Count;
        for (int i = 0; i < count; i++) {
            List_Award.Add(awardCoin[i]);
        }

        // Shuffle
        var award = List_Award.ToArray();
        List_Award.Clear();
        foreach (var config in award) {
            // Each award goes into one of Count+1 gaps chosen at random, which gives every
            // ordering of the six the same chance.
            List_Award.Insert(UnityEngine.Random.Range(0, List_Award.Count + 1), config);
        }

        for (int i = 0; i < List_Award.Count; i++) {
            if (List_Award[i].AwardType == EAwarType.Skin && !GameData.GetTurntablePlayed()) {
                // Before the first play the skin slot is flagged as the sure prize, matching the
                // slot that Spin forces.
                m_AwardItems[i].m_IsSureGetAward = true;
            }
            else {
                m_AwardItems[i].m_IsSureGetAward = false;
            }
            m_AwardItems[i].Init(List_Award[i]);
        }

        if (isSpin) {
            Spin(false);
        }
        else {
            Invoke("ShowButtonContinue", 2f);
        }
    }

    private void Spin(bool onceMore) {
        if (b_IsTurOver || b_IsSpinning) {
            return;
        }
        b_IsTurOver = true;
        b_IsOnceMore = onceMore;

        if (!GameData.GetTurntablePlayed()) {
            for (int i = 0; i < m_AwardItems.Length; i++) {
                if (m_AwardItems[i].m_Config.AwardType == EAwarType.Skin) {
                    m_AwardIndex = i;
                    break;
                }
            }
        }
        else {
            m_AwardIndex = TUtility.GetRandomAwardByWeight(List_Award.ToArray());
        }
        // Each slot spans 60 degrees, matching GridAward's layout; with 12 rounds and slot 2 the
        // target is -4320+120 = -4200.
        float angle = -360 * TurnRound + m_AwardIndex * 60;

        CancelInvoke("ShowButtonContinue");
        Btn_Continue.gameObject.SetActive(false);
        StartCoroutine(TurnWheel(TurnDuration, angle));
    }

    public override void Close() {
        base.Close();
    }

    private IEnumerator TurnWheel(float time, float maxAngle) {
        Btn_OnceMore.gameObject.SetActive(false);
        Btn_Continue.gameObject.SetActive(false);
        Btn_Return.gameObject.SetActive(false);
        b_IsSpinning = true;
        b_IsGetAward = false;

        float duration = 0f;
        float startAngle = Root_Turn.eulerAngles.z;
        // The target is made relative to the current angle, so the wheel stops at the same
        // absolute angle wherever it started.
        maxAngle -= startAngle;

        float deltaAngle = startAngle;
        float lastAngle = startAngle;

        yield return new WaitWhile(() => {
            float angle = maxAngle * m_AnimationCurve.Evaluate(duration / time);
            deltaAngle += Mathf.Abs(angle - lastAngle);
            Root_Turn.eulerAngles = new Vector3(0, 0, angle + startAngle);
            duration += Time.deltaTime;
            // deltaAngle adds up the distance turned and plays at most one tick per frame once it
            // reaches SoundAngle, keeping the remainder: with 45 and 100 it plays a tick and keeps
            // 10.
            if (deltaAngle / SoundAngle >= 1) {
                Common.PlaySoundEffect("Common:turntable");
                deltaAngle -= (int)(deltaAngle / SoundAngle) * SoundAngle;
            }
            lastAngle = angle;
            return duration < time;
        });

        Root_Turn.eulerAngles = new Vector3(0, 0, maxAngle + startAngle);
        b_IsSpinning = false;

        // Marks the wheel as played, so later opens no longer force the skin slot.
        GameData.SetTurntablePlayed(1);

        yield return new WaitForSeconds(1f);
        var award = List_Award[m_AwardIndex];
        // The tracking event sends type 1 for coins or 2 for skins, the coin amount, and the skin
        // key or "0".
        int mtAwardType = 1;
        int mtGetCoin = 0;
        string mtGetSkin = "0";
        switch (award.AwardType) {
            case EAwarType.Coin:
                mtAwardType = 1;
                mtGetCoin = award.Value;
                break;
            case EAwarType.Skin:
                mtAwardType = 2;
                mtGetSkin = award.Skin.Key;
                break;
        }
        RenveVanHelper.Track("spinResult", mtAwardType, b_IsOnceMore ? 1 : 0, mtGetCoin, mtGetSkin);
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIAwardShow>(EUIName.AwardShow, (win) => {
            switch (award.AwardType) {
                case EAwarType.Coin: {
                        win.Open(award.Value, UIAwardShow.AwardSource.TurntableDiamond);
                        break;
                    }
                case EAwarType.Skin: {
                        win.Open(award.Skin, true, UIAwardShow.AwardSource.TurntableSkin, ESkinUnlockTypeMT.Turntable);
                        break;
                    }
            }
            // Closing the award window reopens the wheel with Open(false), which shows the
            // continue and return buttons instead of spinning.
            win.OnCloseOpen = () => {
                UIManager.Instance.CloseAllWindow();
                UIManager.Instance.OpenWindow<UITurntable>(EUIName.Turntable, (winTurn) => {
                    winTurn.Open(false);
                });
            };
        });
    }

    private void ShowButtonContinue() {
        Btn_Continue.gameObject.SetActive(true);
        Btn_Return.gameObject.SetActive(true);
    }

    public void ButtonEvent_Turn() {
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.TurntableTurnMore,
            closeEvent: (success) => {
                if (success) {
                    Spin(true);
                }
            });
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(MtFeels.FeedBack.IMPACT);
    }

    public void ButtonEvent_Continue() {
        ButtonEvent_Return();
    }

    public void ButtonEvent_Return() {
        // Starts the level after the current one by index before switching to the main menu.
        GameManager.Instance.StartLevel(LevelSetting.Instance.GetLevelByIndex(GameManager.Instance.m_CurrentLevel.Index + 1), false);
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);

        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(MtFeels.FeedBack.IMPACT);
    }

    [ContextMenu("Grid Award")]
    void GridAward() {
        float angle = -60f;
        for (int i = 0; i < m_AwardItems.Length; i++) {
            // RotateAround adds to the current placement, so slot i ends at i times -60 degrees
            // only when this runs on unrotated slots.
            m_AwardItems[i].transform.RotateAround(Root_Turn.position, Vector3.forward, i * angle);
        }
    }
}
