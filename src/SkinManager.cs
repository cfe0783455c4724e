using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How a skin was unlocked, as tracked.
/// </summary>
public enum ESkinUnlockTypeMT
{
    Turntable,
    Key
}

/// <summary>
/// Keeps the skins the player owns, as JSON through GameData.SetSkinOwn/GetSkinOwn. Added by
/// ApplicationScene.
/// </summary>
public class SkinManager : MonoBehaviour
{
    /// <summary>
    /// How long a time-limited skin is owned: 24 hours.
    /// </summary>
    private const long LIMIT_SKIN_SECONDS = 24 * 60 * 60;

    [Serializable]
    private class SkinOwnList
    {
        public List<SkinData> skins = new List<SkinData>();
    }

    public static SkinManager Instance { get; private set; }

    private SkinOwnList m_OwnList;

    private void Awake()
    {
        Instance = this;

        string json = GameData.GetSkinOwn();
        if (string.IsNullOrEmpty(json))
        {
            m_OwnList = new SkinOwnList();
        }
        else
        {
            m_OwnList = JsonUtility.FromJson<SkinOwnList>(json);
        }
        // Skins that expired while the game was closed are dropped at once.
        CheckLimitSkin();
    }

    private static long GetNowSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    private void Save()
    {
        GameData.SetSkinOwn(JsonUtility.ToJson(m_OwnList));
    }

    private bool CheckOwnKey(string key)
    {
        if (key == SkinSetting.Instance.DefaultSkin.Key)
        {
            return true;
        }
        SkinData data = GetSkinData(key);
        return data != null && (data.LimitType == ESkinLimitType.Forever || data.Value > GetNowSeconds());
    }

    /// <summary>
    /// The default skin is always owned; any other while its record exists and has not expired.
    /// </summary>
    public bool CheckOwnSkin(SkinConfig skin)
    {
        return CheckOwnKey(skin.Key);
    }

    /// <summary>
    /// The record of that skin, or null when it is not owned.
    /// </summary>
    public SkinData GetSkinData(string key)
    {
        for (int i = 0; i < m_OwnList.skins.Count; i++)
        {
            if (m_OwnList.skins[i].Key == key)
            {
                return m_OwnList.skins[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Drops the expired time-limited skins. When the skin in use is no longer owned, the default
    /// skin is put in use.
    /// </summary>
    public void CheckLimitSkin()
    {
        long now = GetNowSeconds();
        int removed = m_OwnList.skins.RemoveAll(x => x.LimitType == ESkinLimitType.Time && x.Value <= now);
        if (removed > 0)
        {
            Save();
        }
        if (!CheckOwnKey(GameData.GetSkinUse()))
        {
            GameData.SetSkinUse(SkinSetting.Instance.DefaultSkin.Key);
        }
    }

    public bool CheckUseSkinIsLimited()
    {
        SkinData data = GetSkinData(GameData.GetSkinUse());
        return data != null && data.LimitType == ESkinLimitType.Time;
    }

    /// <summary>
    /// Adds the skin or replaces its record: a limited unlock lasts LIMIT_SKIN_SECONDS from now,
    /// any other is forever.
    /// </summary>
    public void UnlockSkin(SkinConfig skin, bool isLimit, ESkinUnlockTypeMT type)
    {
        SkinData data = GetSkinData(skin.Key);
        if (data == null)
        {
            data = new SkinData();
            data.Key = skin.Key;
            m_OwnList.skins.Add(data);
        }
        if (isLimit)
        {
            data.LimitType = ESkinLimitType.Time;
            data.Value = GetNowSeconds() + LIMIT_SKIN_SECONDS;
        }
        else
        {
            data.LimitType = ESkinLimitType.Forever;
            data.Value = 0;
        }
        Save();

        RenveVanHelper.Track("unlockSkin", skin.Key, (int)type);
    }
}
