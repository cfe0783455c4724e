using UnityEngine;

/// <summary>
/// Build checks, the interstitial call and sound effects shared by the game's scripts.
/// </summary>
public static class Common
{
    public static void ShowInterstitial()
    {
        WJUtils.ShowInterstitial();
    }

    public static bool IsDomesticAdPackage()
    {
        return GameSetting.AppPlatform == EPlatform.Domestic;
    }

    public static bool IsAuditPackage()
    {
        return GameSetting.IsAudit;
    }

    /// <summary>
    /// Plays the sound table entry of key, one of its colon-separated clip names at random. Nothing
    /// plays for a key the table lacks or while sound is off.
    /// </summary>
    public static void PlaySoundEffect(string key)
    {
        SoundTemplate sound = SoundTemplate.Tem(key);
        if (sound == null || !Voice.GetVoice())
        {
            return;
        }
        string[] names = sound.Name.Split(':');
        string name = names[UnityEngine.Random.Range(0, names.Length)];
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sound/" + name), Vector3.zero, sound.Volume);
    }
}
