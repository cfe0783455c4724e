using UnityEngine;

/// <summary>
/// Skin asset (Setting/SkinSetting): the default skin and the pages of the skin window.
/// </summary>
public class SkinSetting : ScriptableObject
{
    private static SkinSetting s_Instance;

    public static SkinSetting Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Resources.Load<SkinSetting>("Setting/SkinSetting");
            }
            return s_Instance;
        }
    }

    public SkinConfig DefaultSkin;
    public SkinPageConfig[] pages;

    /// <summary>
    /// The default skin or the skin of that key on any page; null when none has it.
    /// </summary>
    public SkinConfig GetSkin(string key)
    {
        if (DefaultSkin.Key == key)
        {
            return DefaultSkin;
        }
        for (int i = 0; i < pages.Length; i++)
        {
            for (int j = 0; j < pages[i].skins.Length; j++)
            {
                if (pages[i].skins[j].Key == key)
                {
                    return pages[i].skins[j];
                }
            }
        }
        return null;
    }
}
