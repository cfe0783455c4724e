/*
 * Shows a brief consent notice that closes itself after five seconds. Tapping it opens the consent
 * window at page 0, and closing it lets an open main menu recheck its warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGDPRTips : UIWindowBase
{
    private void Start()
    {
        Invoke("Close", 5f);
    }

    public void ButtonEvent_Click()
    {
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.OpenWindow<UIGDPR>(EUIName.GDPR, (win) =>
        {
            win.Open(0);
        });
    }

    public override void Close()
    {
        base.Close();

        UIMainMenu mainMenu = UIManager.Instance.GetOpenWindow<UIMainMenu>(EUIName.MainMenu);
        if (mainMenu != null)
        {
            mainMenu.CheckGDPRWarning();
        }
    }
}
