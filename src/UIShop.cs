using UnityEngine;

/// <summary>
/// Shop window. Its view holds one ShopItem per StoreTemplate key; each item buys through
/// ShopManager with IAPSource as the source.
/// </summary>
public class UIShop : UIWindowBase
{
    public enum GotoIAPSource
    {
        None
    }

    /// <summary>
    /// Where the shop was opened from, read by ShopItem when it asks for a purchase.
    /// </summary>
    public static GotoIAPSource IAPSource;

    public Transform Root_PlayerInfo;

    public System.Action OnCloseOpen;

    public void Open(GotoIAPSource source)
    {
        IAPSource = source;
        PlayerInfoItem item = UIManager.CreatPlayerInfoItem(Root_PlayerInfo);
        item.Init(source, null, null);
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
