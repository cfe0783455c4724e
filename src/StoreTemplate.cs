/*
 * Same lazy static table pattern as the sound definitions, here for store items: each entry maps a
 * key to a purchase id, fixed price text and coin amount. Dic builds the six entries once, Tem
 * looks up one by exact key and Lis collects entries by key prefix.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class StoreTemplate {
    public string key;
    public string Icon;
    public string IapId;
    /// <summary>
    /// The price is stored as fixed text here, not fetched.
    /// </summary>
    public string productPrice;
    public int GetCoin;

    protected static Dictionary<string, StoreTemplate> msData = new Dictionary<string, StoreTemplate>();
    protected static bool msIsInit = false;

    /// <summary>
    /// Stored keys contain no ':', so a call with a single key matches at most that one entry, and
    /// a call with two or more keys matches none; only an empty call returns all six.
    /// </summary>
    public static List<StoreTemplate> Lis(params object[] keys)
    {
        Dic();
        string startkey = string.Empty;
        foreach (var key in keys)
        {
            startkey += key.ToString() + ":";
        }
        List<StoreTemplate> lis = new List<StoreTemplate>();
        foreach (var kv in msData)
        {
            if ((kv.Key.ToString() + ":").StartsWith(startkey))
            {
                lis.Add(kv.Value);
            }
        }
        return lis;
    }

    /// <summary>
    /// Keys double as lookup strings, so Tem("6000 Diamonds") must match spacing and case exactly;
    /// a repeated key would make Add throw.
    /// </summary>
    public static Dictionary<string, StoreTemplate> Dic()
    {
        if (!msIsInit) {
            msIsInit = true;
            StoreTemplate data = null;

            data = new StoreTemplate ();
            data.key = "NoAds";
            data.Icon = string.Empty;
            data.IapId = "st20190929rdnoads";
            data.productPrice = "$2.99";
            data.GetCoin = 0;
            msData.Add (data.key, data);

            data = new StoreTemplate();
            data.key = "1100 Diamonds";
            data.Icon = string.Empty;
            data.IapId = "st20191016rddiamond1100";
            data.productPrice = "$0.99";
            data.GetCoin = 1100;
            msData.Add(data.key, data);

            data = new StoreTemplate();
            data.key = "6000 Diamonds";
            data.Icon = string.Empty;
            data.IapId = "st20191016rddiamond6000";
            data.productPrice = "$4.99";
            data.GetCoin = 6000;
            msData.Add(data.key, data);

            data = new StoreTemplate();
            data.key = "14000 Diamonds";
            data.Icon = string.Empty;
            data.IapId = "st20191016rddiamond14000";
            data.productPrice = "$9.99";
            data.GetCoin = 14000;
            msData.Add(data.key, data);

            data = new StoreTemplate();
            data.key = "32000 Diamonds";
            data.Icon = string.Empty;
            data.IapId = "st20191016rddiamond32000";
            data.productPrice = "$19.99";
            data.GetCoin = 32000;
            msData.Add(data.key, data);

            data = new StoreTemplate();
            data.key = "Lucky Bundle";
            data.Icon = string.Empty;
            data.IapId = "st20191016rdbundle";
            data.productPrice = "$4.99";
            data.GetCoin = 6000;
            msData.Add(data.key, data);
        }

        return msData;
    }

    /// <summary>
    /// Returns null for an unknown key; with an empty argument list, keys[0] throws.
    /// </summary>
    public static StoreTemplate Tem(params object[] keys){
        Dic();
        var stb = new StringBuilder(keys[0].ToString());
        if (keys.Length > 1){
            for (int i=1;i<keys.Length;i++){
                stb.Append(":").Append(keys[i].ToString());
            }
        }
        
        StoreTemplate temp;
        if(msData.TryGetValue(stb.ToString(), out temp))
            return temp;
        return null;
    }
}
