using UnityEngine;

/// <summary>
/// The level list, the asset Setting/LevelSetting.
/// </summary>
public class LevelSetting : ScriptableObject
{
    private static LevelSetting s_Instance;

    public static LevelSetting Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Resources.Load<LevelSetting>("Setting/LevelSetting");
            }
            return s_Instance;
        }
    }

    public LevelConfig[] levels;

    /// <summary>
    /// Wraps past the last level back to the first, so after the last level play starts over.
    /// </summary>
    public LevelConfig GetLevelByIndex(int index)
    {
        return levels[index % levels.Length];
    }
}
