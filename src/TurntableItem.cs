/*
 * One wheel slot: Init shows the coin icon and amount, or the skin icon with a localized label;
 * UITurntable sets m_IsSureGetAward.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurntableItem : MonoBehaviour {
    public Image Im_Icon;
    public Text Label_Num;

    public AwardConfig m_Config;
    /// <summary>
    /// Set by UITurntable on the skin slot before the first spin.
    /// </summary>
    public bool m_IsSureGetAward;

    public void Init(AwardConfig config) {
        m_Config = config;
        switch (m_Config.AwardType) {
            case EAwarType.Coin: {
                    Im_Icon.sprite = m_Config.Icon;
                    Label_Num.text = string.Empty + m_Config.Value;
                    break;
                }
            case EAwarType.Skin: {
                    Im_Icon.sprite = m_Config.Skin.Icon;
                    Label_Num.text = LocalizationSetting.Instance.GetString("2027");
                    break;
                }
        }
    }
}
