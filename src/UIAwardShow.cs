using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Award screen: shows one award (no ads, coins or a skin) and grants what it shows. Closing it
/// runs OnCloseOpen.
/// </summary>
public class UIAwardShow : UIWindowBase
{
    public enum AwardSource
    {
        DoubleDiamond,
        ChestDiamond,
        TurntableDiamond,
        TurntableSkin
    }

    public GameObject Root_NoAds;
    public GameObject Root_Coin;
    public GameObject Root_Skin;
    public Transform Root_PlayerInfo;
    public Text Label_Value;
    public Image Im_Skin;

    public System.Action OnCloseOpen;

    /// <summary>
    /// The no-ads reward. ShopManager has already stored it, so this only shows it.
    /// </summary>
    public void Open()
    {
        ShowAward(Root_NoAds);
        RenveVanHelper.Track("getAward", "NoAds");
    }

    // showPlayerInfo: show the coin display here, so the granted coins fly from the amount into it.
    public void Open(int coin, AwardSource source, bool showPlayerInfo = true)
    {
        ShowAward(Root_Coin);
        Label_Value.text = "+" + coin;
        if (showPlayerInfo)
        {
            PlayerInfoItem item = UIManager.CreatPlayerInfoItem(Root_PlayerInfo);
            item.Init(UIShop.GotoIAPSource.None, null, null);
        }
        GameData.SetCoin(coin, Label_Value.transform.position);
        RenveVanHelper.Track("getAward", (int)source, coin);
    }

    public void Open(SkinConfig skin, bool isLimit, AwardSource source, ESkinUnlockTypeMT type)
    {
        ShowAward(Root_Skin);
        Im_Skin.sprite = skin.Icon;
        SkinManager.Instance.UnlockSkin(skin, isLimit, type);
        RenveVanHelper.Track("getAward", (int)source, skin.Key);
    }

    private void ShowAward(GameObject root)
    {
        Root_NoAds.SetActive(root == Root_NoAds);
        Root_Coin.SetActive(root == Root_Coin);
        Root_Skin.SetActive(root == Root_Skin);
    }

    public void ButtonEvent_Close()
    {
        Close();
        if (OnCloseOpen != null)
        {
            OnCloseOpen();
        }
    }
}
