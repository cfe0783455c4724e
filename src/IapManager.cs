using System.Collections.Generic;

/// <summary>
/// Product details by store id. Prices are the fixed texts of the StoreTemplate table.
/// </summary>
public static class IapManager
{
    public class SkuInfo
    {
        public string fullPrice;
    }

    private static Dictionary<string, SkuInfo> m_SkuInfos = new Dictionary<string, SkuInfo>();

    public static void Init()
    {
        m_SkuInfos.Clear();
        foreach (StoreTemplate item in StoreTemplate.Lis())
        {
            SkuInfo info = new SkuInfo();
            info.fullPrice = item.productPrice;
            m_SkuInfos[item.IapId] = info;
        }
    }

    /// <summary>
    /// Null for an id that Init did not find in the table.
    /// </summary>
    public static SkuInfo GetSkuInfo(string iapId)
    {
        SkuInfo info;
        m_SkuInfos.TryGetValue(iapId, out info);
        return info;
    }
}
