using UnityEngine;

/// <summary>
/// The sound setting, kept in PlayerPrefs "Voice" (1 on, 0 off). Sound is on by default.
/// </summary>
public class Voice
{
    public static bool GetVoice()
    {
        return PlayerPrefs.GetInt("Voice", 1) == 1;
    }
}
