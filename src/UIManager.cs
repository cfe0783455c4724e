using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the windows under m_RootWindow and keeps the open ones by name, the latest last. It sits
/// on the UIRoot view with GameManager and BackgroundManager.
/// </summary>
public class UIManager : MonoBehaviour
{
    private const string k_ShareText = "I'm knocking down dominoes! Come and see how far you can get.";

    public static UIManager Instance { get; private set; }

    public Camera m_Camera;
    public Transform m_RootWindow;

    private List<KeyValuePair<EUIName, UIWindowBase>> m_OpenWindows = new List<KeyValuePair<EUIName, UIWindowBase>>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The window is counted as open before the callback runs, so the callback may close it again.
    /// </summary>
    public T OpenWindow<T>(EUIName name, System.Action<T> callback = null) where T : UIWindowBase
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("UI/Window/" + name), m_RootWindow);
        T win = obj.GetComponent<T>();
        m_OpenWindows.Add(new KeyValuePair<EUIName, UIWindowBase>(name, win));

        if (callback != null)
        {
            callback(win);
        }
        return win;
    }

    /// <summary>
    /// The most recently opened window of that name, or null when none is open.
    /// </summary>
    public T GetOpenWindow<T>(EUIName name) where T : UIWindowBase
    {
        for (int i = m_OpenWindows.Count - 1; i >= 0; i--)
        {
            if (m_OpenWindows[i].Key == name && m_OpenWindows[i].Value != null)
            {
                return m_OpenWindows[i].Value as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Calls Close on every open window. A window whose Close keeps it open (UIGDPR) stays in the
    /// list.
    /// </summary>
    public void CloseAllWindow()
    {
        List<KeyValuePair<EUIName, UIWindowBase>> windows = new List<KeyValuePair<EUIName, UIWindowBase>>(m_OpenWindows);
        foreach (var item in windows)
        {
            if (item.Value != null)
            {
                item.Value.Close();
            }
        }
    }

    internal void RemoveOpenWindow(UIWindowBase win)
    {
        m_OpenWindows.RemoveAll(item => item.Value == win);
    }

    public void CreatFloatingTips(string message)
    {
        GameObject tips = Instantiate(Resources.Load<GameObject>("UI/Unit/FloatingTips"), m_RootWindow);
        tips.GetComponentInChildren<Text>().text = message;
        Destroy(tips, 2f);
    }

    /// <summary>
    /// An EU user who withheld ads or analytics consent is reminded by the tip window.
    /// </summary>
    public void GDPRTipsCheckShow()
    {
        if (GDPRTipsNeeded())
        {
            OpenWindow<UIGDPRTips>(EUIName.GDPRTips);
        }
    }

    /// <summary>
    /// The tip's condition: an EU user who withheld ads or analytics consent.
    /// </summary>
    internal bool GDPRTipsNeeded()
    {
        return GameData.GetGDPR_EUUser() && (!GameData.GetGDPR_ADS() || !GameData.GetGDPR_Analytics());
    }

    public static PlayerInfoItem CreatPlayerInfoItem(Transform parent)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("UI/Unit/PlayerInfoItem"), parent);
        return obj.GetComponent<PlayerInfoItem>();
    }

    public static void GameShare()
    {
        WJUtils.Share(k_ShareText);
    }
}
