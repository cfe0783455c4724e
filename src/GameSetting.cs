/// <summary>
/// The platform a build targets. Domestic turns on the domestic ad package and the audience test.
/// </summary>
public enum EPlatform
{
    None,
    Domestic
}

/// <summary>
/// The build's settings: its platform and whether it is the audit build.
/// </summary>
public static class GameSetting
{
    public static EPlatform AppPlatform = EPlatform.None;
    public static bool IsAudit = false;
}
