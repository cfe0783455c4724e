using System;

public enum ESkinPageType
{
    Normal,
    Gift
}

/// <summary>
/// One page of the skin window.
/// </summary>
[Serializable]
public class SkinPageConfig
{
    public SkinConfig[] skins;
    public ESkinPageType pageType;
}
