using UnityEngine;

/// <summary>
/// Award tables (asset Setting/AwardSetting).
/// </summary>
public class AwardSetting : ScriptableObject
{
    private static AwardSetting s_Instance;

    public static AwardSetting Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Resources.Load<AwardSetting>("Setting/AwardSetting");
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Skins the wheel may offer, one at most per wheel and only while not owned.
    /// </summary>
    public AwardConfig[] Turntable_Skin;
    /// <summary>
    /// The wheel fills its other slots from the start of this list, so it holds at least six.
    /// </summary>
    public AwardConfig[] Turntable_Coin;
    /// <summary>
    /// What a chest of the key window may hold, drawn by weight.
    /// </summary>
    public AwardConfig[] Chest_Award;
}
