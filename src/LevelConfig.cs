using System;
using UnityEngine;

/// <summary>
/// One level of LevelSetting: its index, its own win title (null for the default text), the
/// Resources path of its view and its background.
/// </summary>
[Serializable]
public class LevelConfig
{
    public int Index;
    public string WinTitle;
    public string Path;
    public Sprite Background;
}
