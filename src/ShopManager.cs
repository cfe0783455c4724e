using UnityEngine;

/// <summary>
/// Buys StoreTemplate items through the publisher's billing. One request is pending at a time; a
/// new request replaces it.
/// </summary>
public static class ShopManager
{
    private static string m_PendingKey;
    private static int m_PendingSource;
    private static System.Action m_PendingSuccess;
    private static Vector3? m_PendingStartPos;

    public static void RequestPurchase(string key, int source, System.Action onSuccess, Vector3? startPos = null)
    {
        StoreTemplate item = StoreTemplate.Tem(key);
        // The request is kept before buying, since billing may answer at once.
        m_PendingKey = key;
        m_PendingSource = source;
        m_PendingSuccess = onSuccess;
        m_PendingStartPos = startPos;

        // Removed first, so the handler is subscribed exactly once.
        WJUtils.OnIapSuccess -= OnShopPurchaseSuccess;
        WJUtils.OnIapSuccess += OnShopPurchaseSuccess;
        WJUtils.Purchase(item.IapId);
    }

    private static void OnShopPurchaseSuccess(string iapId)
    {
        if (m_PendingKey == null)
        {
            return;
        }
        StoreTemplate item = StoreTemplate.Tem(m_PendingKey);
        if (item.IapId != iapId)
        {
            return;
        }
        string key = m_PendingKey;
        System.Action onSuccess = m_PendingSuccess;
        // The request is answered: a repeated success event grants nothing more.
        m_PendingKey = null;
        m_PendingSuccess = null;

        if (item.GetCoin > 0)
        {
            GameData.SetCoin(item.GetCoin, m_PendingStartPos);
        }
        if (key == "NoAds")
        {
            GameData.SetNoAds(true);
            GameManager.Instance.HideBannerAds();
        }
        RenveVanHelper.Track("purchase", key, m_PendingSource);

        if (onSuccess != null)
        {
            onSuccess();
        }
    }

    /// <summary>
    /// The billing failure handler (WJUtils.OnIapFail): nothing is granted, a tip is shown.
    /// </summary>
    public static void OnShopPurchaseFail(string iapId)
    {
        UIManager.Instance.CreatFloatingTips(LocalizationSetting.Instance.GetString("1040"));
    }
}
