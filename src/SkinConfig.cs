using System;
using UnityEngine;

/// <summary>
/// One skin: its key, its icon in the skin window and the view shown in the preview.
/// </summary>
[Serializable]
public class SkinConfig
{
    public string Key;
    public Sprite Icon;
    public GameObject Prefab;
}
