using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skin window: one SkinPage per SkinSetting page and a preview of the selected skin. It sets
/// itself up in Start.
/// </summary>
public class UISkin : UIWindowBase
{
    public static UISkin Instance { get; private set; }

    public SkinPage Obj_Page;
    public Transform Root_Page;
    public ShowSkinControl m_ShowSkinControl;

    private List<SkinPage> List_Page = new List<SkinPage>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    private void Start()
    {
        SkinManager.Instance.CheckLimitSkin();

        SkinPageConfig[] pages = SkinSetting.Instance.pages;
        for (int i = 0; i < pages.Length; i++)
        {
            SkinPage page = Instantiate<SkinPage>(Obj_Page, Root_Page);
            page.Init(i, pages[i]);
            // A gift page removes itself in Init, so only the others are kept.
            if (pages[i].pageType != ESkinPageType.Gift)
            {
                List_Page.Add(page);
                // Each item is named after its skin, so that it can be told apart.
                foreach (SkinConfig skin in pages[i].skins)
                {
                    page.GetItem(skin.Key).name = skin.Key;
                }
            }
        }

        m_ShowSkinControl.ShowSkin(SkinSetting.Instance.GetSkin(GameData.GetSkinUse()).Prefab);
    }

    /// <summary>
    /// Selects only this item and previews its skin. An owned skin is also put in use.
    /// </summary>
    public void SetSkinSelect(SkinItem item)
    {
        bool isOwn = SkinManager.Instance.CheckOwnSkin(item.m_Config);
        for (int i = 0; i < List_Page.Count; i++)
        {
            SkinConfig[] skins = List_Page[i].m_Config.skins;
            for (int j = 0; j < skins.Length; j++)
            {
                SkinItem other = List_Page[i].GetItem(skins[j].Key);
                other.IsSelect = other == item;
                if (isOwn)
                {
                    other.IsUse = other == item;
                }
            }
        }

        m_ShowSkinControl.ShowSkin(item.m_Config.Prefab);

        if (isOwn)
        {
            GameData.SetSkinUse(item.m_Config.Key);
        }
    }

    public void ButtonEvent_Close()
    {
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
    }
}
