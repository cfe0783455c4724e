/*
 * Runs a paged consent window that pauses the game and lets the player accept or adjust two
 * permissions, analytics and advertising, then stores the choice. Open sets time scale to zero,
 * loads the stored flags into _bAllowAnalytics and _bAllowAds, hides banners and shows the start
 * page. The button handlers move between pages 0 to 3 and change the two pending flags through the
 * toggle handlers. Only CloseTrue saves the flags, reports the chosen combination, restores time
 * scale and banners, and returns to the main menu, because the overridden Close does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGDPR : UIWindowBase
{
    public GameObject Background;
    /// <summary>
    /// One object per page index; ShowPage activates only the element whose position equals the
    /// requested index.
    /// </summary>
    public GameObject[] Root_Page;
    /// <summary>
    /// Element 0 is shown when the permission is off and element 1 when it is on, so the array
    /// needs at least two entries.
    /// </summary>
    public GameObject[] Btn_Switch_Analytics;
    public GameObject[] Btn_Switch_Ads;
    public Toggle Toggle_Analytics;
    public Toggle Toggle_Ads;

    public GameObject[] URL_ios;
    public GameObject[] URL_google;

    /// <summary>
    /// Pending choices; GameData keeps the old values until CloseTrue writes these back.
    /// </summary>
    private bool _bAllowAnalytics;
    private bool _bAllowAds;

    private int m_StartPage;

    public void Open(int page)
    {
        // Stays zero until CloseTrue sets it back to 1; nothing else in this window restores it.
        Time.timeScale = 0f;
        m_StartPage = page;
        _bAllowAnalytics = GameData.GetGDPR_Analytics();
        _bAllowAds = GameData.GetGDPR_ADS();
        if (GameManager.Instance != null)
        {
            GameManager.Instance.HideBannerAds();
        }

        // The iOS link objects are hidden and the Google ones shown unconditionally, whatever the
        // platform.
        foreach (var item in URL_ios)
        {
            item.SetActive(false);
        }
        foreach (var item in URL_google)
        {
            item.SetActive(true);
        }

        this.Background.SetActive(true);

        ShowPage(m_StartPage);
    }

    /// <summary>
    /// Encodes the pending flags as 0 to 3, with ads as the high bit and analytics as the low bit:
    /// ads off and analytics on gives 1, both on gives 3. The four branches cover every
    /// combination, so each call sends exactly one code.
    /// </summary>
    private void TrackGDPR()
    {
        if (!_bAllowAds && !_bAllowAnalytics)
        {
            RenveVanHelper.Track("gdpr", 0);
            EventTrackingHelper.TrackEvent("GDPR Not Accept ");
        }
        else if (!_bAllowAds && _bAllowAnalytics)
        {
            RenveVanHelper.Track("gdpr", 1);
            EventTrackingHelper.TrackEvent("GDPR Accept Analytics");
        }
        else if (_bAllowAds && !_bAllowAnalytics)
        {
            RenveVanHelper.Track("gdpr", 2);
            EventTrackingHelper.TrackEvent("GDPR Accept Advertising");
        }
        else if (_bAllowAds && _bAllowAnalytics)
        {
            RenveVanHelper.Track("gdpr", 3);
            EventTrackingHelper.TrackEvent("GDPR Accept ALL");
        }
    }

    public override void Close()
    {
        //不能手机返回键关闭 
    }

    private void CloseTrue()
    {
        base.Close();

        // Read before the setters run, so it holds the previous choice. If analytics was already
        // allowed, tracking runs before saving. If it was off and is now turned on, tracking runs
        // only after saving. If it was off and stays off, nothing is tracked.
        bool analyticsWasAllowed = GameData.GetGDPR_Analytics();
        if (analyticsWasAllowed) TrackGDPR();
        GameData.SetGDPR_ADS(_bAllowAds);
        GameData.SetGDPR_Analytics(_bAllowAnalytics);
        if (!analyticsWasAllowed && _bAllowAnalytics)TrackGDPR();

        // Runs after both setters, so it sees the newly stored values.
        GameData.InitGDPRState();
        if(GameManager.Instance != null)
        {
            GameManager.Instance.ShowBannerAds();
        }
        Time.timeScale = 1f;
        UIManager.Instance.CloseAllWindow();
        UIManager.Instance.GDPRTipsCheckShow();
        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
    }

    /// <summary>
    /// An index outside Root_Page hides every page. Page 2 holds the detailed switches. Its toggles
    /// are loaded from the pending flags, and the handlers are called directly so the switch
    /// objects match the flags whether or not the toggles raise change events.
    /// </summary>
    private void ShowPage(int index)
    {
        for (int i = 0; i < Root_Page.Length; i++)
        {
            Root_Page[i].SetActive(i == index);
        }
        if (index == 2)
        {
            Toggle_Analytics.isOn = _bAllowAnalytics;
            Toggle_Ads.isOn = _bAllowAds;
            OnToggle_Analytics(Toggle_Analytics.isOn);
            OnToggle_Ads(Toggle_Ads.isOn);
        }
    }



    /// <summary>
    /// Pages 0 and 1 accept both permissions and close. Page 2 closes only when both toggles are
    /// on, and otherwise moves on to page 3. Accept on page 3 goes back to page 2. Any other page
    /// value does nothing.
    /// </summary>
    public void ButtonEvent_Accept(int page)
    {
        switch (page)
        {
            case 0:
            case 1:
                OnToggle_Analytics(true);
                OnToggle_Ads(true);
                CloseTrue();
                break;
            case 2:
                if (Toggle_Analytics.isOn && Toggle_Ads.isOn)
                {
                    CloseTrue();
                }
                else
                {
                    ShowPage(3);
                }
                break;
            case 3:
                ShowPage(2);
                break;
        }
    }

    /// <summary>
    /// Page 0 goes to 1 and 1 goes to 2, while 2 goes back to 1. On page 3, Next closes and saves
    /// whatever partial choice is pending.
    /// </summary>
    public void ButtonEvent_Next(int page)
    {
        switch (page)
        {
            case 0:
                ShowPage(1);
                break;
            case 1:
                ShowPage(2);
                break;
            case 2:
                ShowPage(1);
                break;
            case 3:
                CloseTrue();
                break;
        }
    }

    public void OnToggle_Analytics(bool on)
    {
        Btn_Switch_Analytics[0].SetActive(!on);
        Btn_Switch_Analytics[1].SetActive(on);

        _bAllowAnalytics = on;
    }

    public void OnToggle_Ads(bool on)
    {
        Btn_Switch_Ads[0].SetActive(!on);
        Btn_Switch_Ads[1].SetActive(on);

        _bAllowAds = on;
    }

    public void ButtonEvent_URL(Text text)
    {
        Application.OpenURL(text.text);
    }

    /// <summary>
    /// Sends code 4 every time the application loses focus while this component is active, whether
    /// or not a choice has been made.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            RenveVanHelper.Track("gdpr", 4);
            EventTrackingHelper.TrackEvent("GDPR Close Game");
        }
    }
}
