/*
 * Builds one page of skin cells from a SkinPageConfig. Cells can be found by identity or by skin
 * key, and the page can list the cells the player does not own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinPage : MonoBehaviour {
    public SkinItem Obj_Item;

    public int m_PageIndex;
    public SkinPageConfig m_Config;
    private List<SkinItem> List_Item = new List<SkinItem>();

    public void Init(int page, SkinPageConfig config) {
        m_PageIndex = page;
        m_Config = config;
        name = string.Empty + page;
        for (int i = 0; i < m_Config.skins.Length; i++) {
            SkinItem skin = Instantiate<SkinItem>(Obj_Item, transform);
            skin.Init(m_Config.skins[i]);
            List_Item.Add(skin);
        }
        // Gift pages are built and then removed. Destroy waits until the end of the frame, so the
        // page is hidden and moved under the root window first, which takes it out of its parent
        // at once.
        if (m_Config.pageType == ESkinPageType.Gift) {
            gameObject.SetActive(false);
            transform.SetParent(UIManager.Instance.m_RootWindow);
            Destroy(gameObject);
        }
    }

    public bool CheckItemInPage(SkinItem item) {
        for (int i = 0; i < List_Item.Count; i++) {
            if (List_Item[i] == item) {
                return true;
            }
        }
        return false;
    }

    public SkinItem GetItem(string key) {
        for (int i = 0; i < List_Item.Count; i++) {
            // Returns the first cell whose skin key matches, or null when none does.
            if (List_Item[i].m_Config.Key == key) {
                return List_Item[i];
            }
        }
        return null;
    }

    public SkinItem[] GetNoOwnSkin() {
        List<SkinItem> noOwn = new List<SkinItem>();
        List_Item.ForEach(x => {
            if (!SkinManager.Instance.CheckOwnSkin(x.m_Config)) {
                noOwn.Add(x);
            }
        });
        return noOwn.ToArray();
    }
}
