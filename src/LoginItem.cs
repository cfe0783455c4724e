/*
 * Fills one daily-login reward cell from an AwardConfig. It sets a day label from a zero-based
 * index and picks the value label and icon by award type. Its root is shown at once or after a
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginItem : MonoBehaviour {
    public Text Label_Day;
    public Text Label_Value;
    public Image Im_Icon;
    public Image Im_Mask;
    public Image Im_Current;
    public Transform Root;

    public int Index;
    public AwardConfig m_Config;

    /// <summary>
    /// index从0开始记录
    /// </summary>
    public void Init(int index, AwardConfig config, float showDelay) {
        Index = index;
        m_Config = config;
        // Index is zero-based, so index 0 appears as day 1 in the localized format.
        Label_Day.text = string.Format(LocalizationSetting.Instance.GetString("2028"), Index + 1);
        switch (m_Config.AwardType) {
            case EAwarType.Coin: {
                    // Chest coin awards show a localized text instead of the amount.
                    if (m_Config.IsChestAward) {
                        Label_Value.text = LocalizationSetting.Instance.GetString("2030");
                    }
                    else {
                        Label_Value.text = string.Empty + m_Config.Value;
                    }
                    Im_Icon.sprite = m_Config.Icon;
                    // Only coin icons are resized to their sprite's native size; skin icons keep
                    // the size set in the layout.
                    Im_Icon.SetNativeSize();
                    break;
                }
            case EAwarType.Skin: {
                    Label_Value.text = LocalizationSetting.Instance.GetString("2029");
                    Im_Icon.sprite = m_Config.Skin.Icon;
                    break;
                }
        }

        if (showDelay > 0f) {
            Root.gameObject.SetActive(false);
            Invoke("Show", showDelay);
        }
        else {
            Show();
        }
    }

    void Show() {
        Root.gameObject.SetActive(true);
    }
}
