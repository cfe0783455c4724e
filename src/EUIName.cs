/// <summary>
/// The windows, each with its view at UI/Window/&lt;name&gt;.
/// </summary>
public enum EUIName
{
    MainMenu,
    GamePlay,
    GameOver,
    Shop,
    Skin,
    Key,
    Turntable,
    AwardShow,
    GDPR,
    GDPRTips
}
