using System;
using UnityEngine;

public enum EAwarType
{
    Coin,
    Skin
}

/// <summary>
/// One award of the wheel or the chests. Coin awards use Value and Icon; skin awards name their
/// skin by SkinKey. Weight is the award's share in a weighted draw.
/// </summary>
[Serializable]
public class AwardConfig
{
    public EAwarType AwardType;
    public int Value;
    public Sprite Icon;
    public string SkinKey;
    /// <summary>
    /// A chest reward: shown as a chest label instead of its coin value.
    /// </summary>
    public bool IsChestAward;
    public int Weight;

    public SkinConfig Skin
    {
        get { return SkinSetting.Instance.GetSkin(SkinKey); }
    }
}
