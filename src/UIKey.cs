using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Key window: each key opens one chest. It sets itself up in Start; Continue shows once no key
/// is left.
/// </summary>
public class UIKey : UIWindowBase
{
    public static UIKey Instance { get; private set; }

    public KeyItem[] m_KeyItems;
    public Button Btn_Continue;

    /// <summary>
    /// Keys left to spend in this window.
    /// </summary>
    public int NowKeyCount { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    private void Start()
    {
        NowKeyCount = GameData.GetOwnKey();
        Btn_Continue.gameObject.SetActive(NowKeyCount <= 0);
        // The chests appear one after another, 0.2 s apart.
        for (int i = 0; i < m_KeyItems.Length; i++)
        {
            m_KeyItems[i].Init(i * 0.2f);
        }
    }

    /// <summary>
    /// Spends a key, draws a chest award by weight, runs the chest's opening and then grants the
    /// award.
    /// </summary>
    public IEnumerator OpenChest(KeyItem item)
    {
        NowKeyCount--;
        GameData.SetOwnKey(NowKeyCount);

        AwardConfig[] awards = AwardSetting.Instance.Chest_Award;
        AwardConfig award = awards[TUtility.GetRandomAwardByWeight(awards)];

        yield return item.Open(award);

        switch (award.AwardType)
        {
            case EAwarType.Coin:
                GameData.SetCoin(award.Value, item.transform.position);
                break;
            case EAwarType.Skin:
                SkinManager.Instance.UnlockSkin(award.Skin, false, ESkinUnlockTypeMT.Key);
                break;
        }

        if (NowKeyCount <= 0)
        {
            Btn_Continue.gameObject.SetActive(true);
        }
    }

    public void ButtonEvent_Continue()
    {
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
    }
}
