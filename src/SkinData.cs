using System;

public enum ESkinLimitType
{
    Forever,
    Time
}

/// <summary>
/// An owned skin. Value is the expiry as Unix seconds (UTC) when LimitType is Time.
/// </summary>
[Serializable]
public class SkinData
{
    public string Key;
    public ESkinLimitType LimitType;
    public long Value;
}
