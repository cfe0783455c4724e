/*
 * Drives one skin cell. Init shows the skin icon. An owned skin is marked used and selected when
 * it is the skin in use, and an unowned one is masked as locked. An owned time-limited skin shows
 * a countdown that LateUpdate refreshes, and when it runs out SkinManager rechecks limited skins
 * and the mask is refreshed. A click passes this cell to UISkin.Instance.SetSkinSelect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour {
    public Image Im_Select;
    public Image Im_Use;
    public Image Im_Icon;
    public Image Im_Mask;
    public Image Im_Unknow;
    public Image Im_SelectRandom;
    public Text Label_FreeTime;

    public SkinConfig m_Config;
    private DateTime m_LimitTime;
    private TimeSpan m_TimeSpan;

    /// <summary>
    /// The state is the marker image's active flag, so hiding that image anywhere else also changes
    /// what IsUse returns.
    /// </summary>
    public bool IsUse {
        get {
            return Im_Use.gameObject.activeSelf;
        }
        set {
            Im_Use.gameObject.SetActive(value);
        }
    }

    public bool IsSelect {
        get {
            return Im_Select.gameObject.activeSelf;
        }
        set {
            Im_Select.gameObject.SetActive(value);
        }
    }

    public bool IsLock {
        set {
            Im_Mask.gameObject.SetActive(value);
            // Setting the lock also hides Im_Unknow, which lets clicks through again.
            Im_Unknow.gameObject.SetActive(false);
        }
    }

    public void Init(SkinConfig config) {
        m_Config = config;
        Im_Icon.sprite = m_Config.Icon;
        Label_FreeTime.transform.parent.gameObject.SetActive(false);
        Im_Unknow.gameObject.SetActive(false);

        // 如果已经拥有
        if (SkinManager.Instance.CheckOwnSkin(m_Config)) {
            bool inUse = GameData.GetSkinUse() == m_Config.Key;
            IsUse = inUse;
            IsSelect = inUse;
            Im_Mask.gameObject.SetActive(false);
            SkinData data = SkinManager.Instance.GetSkinData(m_Config.Key);
            if (data != null && data.LimitType == ESkinLimitType.Time) {
                Label_FreeTime.transform.parent.gameObject.SetActive(true);
                // data.Value is read as a Unix timestamp, and the countdown runs toward it.
                m_LimitTime = RenveVanHelper.ConvertFromUnixTimestamp(data.Value);
            }
        }
        else {
            IsUse = false;
            IsSelect = false;
            Im_Mask.gameObject.SetActive(true);
        }
    }

    private void LateUpdate() {
        // The countdown's parent being active is the only sign that this skin's time limit is
        // still running.
        if (Label_FreeTime.transform.parent.gameObject.activeSelf) {
            UpdateTimeLimit();
        }
    }

    private void UpdateTimeLimit() {
        m_TimeSpan = m_LimitTime - DateTime.Now.ToUniversalTime();
        Label_FreeTime.text = TUtility.GetTimeLED_Hour((int)m_TimeSpan.TotalSeconds);
        // Once the time is negative, hiding the parent stops later LateUpdate calls here, so the
        // expiry steps run only once.
        if (m_TimeSpan.TotalSeconds < 0d) {
            Label_FreeTime.transform.parent.gameObject.SetActive(false);
            SkinManager.Instance.CheckLimitSkin();
            CheckLock();
        }
    }

    public void CheckLock() {
        Im_Mask.gameObject.SetActive(!SkinManager.Instance.CheckOwnSkin(m_Config));
    }

    public void ButtonEvent_Click() {
        if (Im_Unknow.gameObject.activeSelf) {
            return;
        }
        UISkin.Instance.SetSkinSelect(this);

        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(MtFeels.FeedBack.IMPACT);
    }
}
