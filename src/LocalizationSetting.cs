using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by id, the asset Setting/LocalizationSetting.
/// </summary>
public class LocalizationSetting : ScriptableObject
{
    [Serializable]
    public class LocalizationString
    {
        public string Id;
        public string Text;
    }

    private static LocalizationSetting s_Instance;

    public static LocalizationSetting Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Resources.Load<LocalizationSetting>("Setting/LocalizationSetting");
            }
            return s_Instance;
        }
    }

    public LocalizationString[] strings;

    private Dictionary<string, string> m_Strings;

    /// <summary>
    /// The text of id, or the id itself when the asset has none.
    /// </summary>
    public string GetString(string id)
    {
        if (m_Strings == null)
        {
            m_Strings = new Dictionary<string, string>();
            foreach (var item in strings)
            {
                m_Strings[item.Id] = item.Text;
            }
        }
        string text;
        if (m_Strings.TryGetValue(id, out text))
        {
            return text;
        }
        return id;
    }
}
