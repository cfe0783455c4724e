using UnityEngine;

/// <summary>
/// The menu between levels, shown over the level that is about to be played.
/// </summary>
public class UIMainMenu : UIWindowBase
{
    /// <summary>
    /// True until the first UIGamePlay wakes, so the logo shows only before the first play.
    /// </summary>
    public static bool IsShowLogo = true;

    public GameObject Obj_Logo;
    public GameObject Obj_GDPRWarning;
    public Transform Root_PlayerInfo;

    private PlayerInfoItem m_PlayerInfo;

    private void Start()
    {
        Obj_Logo.SetActive(IsShowLogo);

        // Tapping the coins opens the shop; closing the shop brings the menu back.
        m_PlayerInfo = UIManager.CreatPlayerInfoItem(Root_PlayerInfo);
        m_PlayerInfo.Init(UIShop.GotoIAPSource.None, null, () =>
        {
            UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
        }, true);

        CheckGDPRWarning();

        // With all three keys collected, the key chests open straight away.
        if (GameData.ABGameType == GameData.GameModeType.Mode_MoreVideoAds && GameData.GetOwnKey() >= 3)
        {
            UIManager.Instance.CloseAllWindow();
            UIManager.Instance.OpenWindow<UIKey>(EUIName.Key);
        }
    }

    /// <summary>
    /// The warning mark shows under the same condition as the consent tip: an EU user who withheld
    /// ads or analytics consent.
    /// </summary>
    public void CheckGDPRWarning()
    {
        Obj_GDPRWarning.SetActive(UIManager.Instance.GDPRTipsNeeded());
    }

    public void ButtonEvent_Play()
    {
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIGamePlay>(EUIName.GamePlay, (win) =>
        {
            win.Open(true);
        });
        Common.PlaySoundEffect("Common:button");
    }

    public void ButtonEvent_Skin()
    {
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UISkin>(EUIName.Skin);
        Common.PlaySoundEffect("Common:button");
    }
}
