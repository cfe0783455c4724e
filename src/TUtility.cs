using UnityEngine;

/// <summary>
/// Vibration, time display and weighted draws.
/// </summary>
public static class TUtility
{
    public enum EHapticEffectTypes
    {
        Success
    }

    /// <summary>
    /// Vibrates only while vibration is on in GameData.
    /// </summary>
    public static void Vibrate(MtFeels.FeedBack feedBack)
    {
        if (!GameData.GetVibrate())
        {
            return;
        }
        MtFeels.Trigger(feedBack);
    }

    /// <summary>
    /// The haptics plugin has one feedback, so every effect type plays it.
    /// </summary>
    public static void Vibrate(EHapticEffectTypes type)
    {
        if (!GameData.GetVibrate())
        {
            return;
        }
        MtFeels.Trigger(MtFeels.FeedBack.IMPACT);
    }

    /// <summary>
    /// "HH:MM:SS", two digits each; hours go past 24, so 90061 gives "25:01:01". Time already
    /// passed shows as "00:00:00".
    /// </summary>
    public static string GetTimeLED_Hour(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    /// <summary>
    /// An index drawn in proportion to each award's Weight. While any weight is positive, an award of
    /// weight 0 is never drawn.
    /// </summary>
    public static int GetRandomAwardByWeight(AwardConfig[] awards)
    {
        int totalWeight = 0;
        foreach (var award in awards)
        {
            totalWeight += award.Weight;
        }
        int value = Random.Range(0, totalWeight);
        for (int i = 0; i < awards.Length; i++)
        {
            if (value < awards[i].Weight)
            {
                return i;
            }
            value -= awards[i].Weight;
        }
        return awards.Length - 1;
    }
}
