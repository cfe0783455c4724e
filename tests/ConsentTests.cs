/*
 * Walks the consent window (UIGDPR) through its pages by tapping named buttons, and checks what
 * each choice saves, reports and switches on. RegionNeedsConsent is set before Boot so the first
 * start opens the window. The results are read back through GameData, WJUtils and the tracking
 * lists. The partial-choice test also covers the main-menu warning and the tips window that reopen
 * the flow.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ConsentTests : GameTest
{
    [Fact]
    public void FirstStartAsksConsentAndAcceptingAllAppliesItAndOpensTheMenu()
    {
        WJUtils.RegionNeedsConsent = true;
        Boot();
        UIGDPR g = Window<UIGDPR>(EUIName.GDPR);
        Assert.True(g.Root_Page[0].activeSelf);
        Assert.False(g.Root_Page[1].activeSelf);
        // While the window is open, time is stopped and the banner is hidden.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(WJUtils.BannerVisible);
        // Closing every window and then losing focus records "gdpr 4" and a Close Game event.
        UIManager.Instance.CloseAllWindow();
        Host.Frame();
        Host.Focus(false);
        Assert.Contains("Track gdpr 4", RenveVanHelper.Sent);
        Assert.Contains("TrackEvent GDPR Close Game", EventTrackingHelper.Sent);
        StringWriter o = new StringWriter();
        TextWriter t = Console.Out;
        // Console output is captured only around the tap, so the printed URL can be checked, and
        // it is restored before the assertion.
        Console.SetOut(o);
        Tap("Url_Privacy");
        Console.SetOut(t);
        Assert.Contains("[OpenURL] https://example.com/privacy", o.ToString());

        Tap("Btn_Next0");
        Assert.True(g.Root_Page[1].activeSelf);
        // Accept on the second page saves both flags and records "gdpr 3". It keeps tracking on,
        // sets personalized consent, restarts time and shows the banner, and it opens the main
        // menu rather than the tips window.
        Tap("Btn_Accept1");
        Assert.True(PlayerPrefs.HasKey("GDPR_ADS") && GameData.GetGDPR_ADS() && GameData.GetGDPR_Analytics());
        Assert.Contains("Track gdpr 3", RenveVanHelper.Sent);
        Assert.Contains("TrackEvent GDPR Accept ALL", EventTrackingHelper.Sent);
        Assert.False(AppsFlyerEventHelper.TrackingStopped);
        Assert.Equal(WJUtils.GDPRConsentStatus.PERSONALIZED, WJUtils.GetGDPRAdsConsent());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(WJUtils.BannerVisible);
        Assert.Null(Window<UIGDPR>(EUIName.GDPR));
        Assert.Null(Window<UIGDPRTips>(EUIName.GDPRTips));
        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
    }

    [Fact]
    public void PartialChoiceIsConfirmedThenTheTipRemindsAndReopensTheWindow()
    {
        WJUtils.RegionNeedsConsent = true;
        Boot();
        Tap("Btn_Next0");
        Tap("Btn_Next1");
        // Turning Analytics off before Accept leads to the confirmation on the fourth page.
        // Btn_Next3 then saves ads on and analytics off, records one "gdpr 2", stops tracking and
        // shows the menu warning.
        Tap("Toggle_Analytics");
        Tap("Btn_Accept2");
        Assert.True(Window<UIGDPR>(EUIName.GDPR).Root_Page[3].activeSelf);
        Tap("Btn_Next3");
        Assert.False(GameData.GetGDPR_Analytics());
        Assert.True(GameData.GetGDPR_ADS());
        Assert.Equal(new[] { "Track gdpr 2" }, RenveVanHelper.Sent.FindAll(e => e.StartsWith("Track gdpr")));
        Assert.True(AppsFlyerEventHelper.TrackingStopped);
        Assert.True(Window<UIMainMenu>(EUIName.MainMenu).Obj_GDPRWarning.activeSelf);

        // The tip button reopens the first page with time stopped. The toggle starts from the
        // saved off state, and making the same choice again adds no second gdpr line.
        Tap("Btn_GDPRTips");
        UIGDPR g = Window<UIGDPR>(EUIName.GDPR);
        Assert.True(g.Root_Page[0].activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Tap("Btn_Next0");
        Tap("Btn_Next1");
        Assert.False(g.Toggle_Analytics.isOn);
        Tap("Btn_Accept2");
        Tap("Btn_Next3");
        Assert.Single(RenveVanHelper.Sent.FindAll(e => e.StartsWith("Track gdpr")));
        UIMainMenu m = Window<UIMainMenu>(EUIName.MainMenu);
        // Once the warning is hidden by hand, the tips window is open at 4.9 s and gone by 5.1 s,
        // and the warning is back on.
        m.Obj_GDPRWarning.SetActive(false);
        Host.Run(4.9f);
        Assert.NotNull(Window<UIGDPRTips>(EUIName.GDPRTips));
        Host.Run(0.2f);
        Assert.Null(Window<UIGDPRTips>(EUIName.GDPRTips));
        Assert.True(m.Obj_GDPRWarning.activeSelf);
    }

    [Fact]
    public void ConsentGivenLaterIsTrackedAfterSavingAndTrackingStopsOnlyInTheEU()
    {
        // Analytics is saved off before Boot. Accept on the first page turns it on and records
        // "gdpr 3".
        GameData.SetGDPR_Analytics(false);
        WJUtils.RegionNeedsConsent = true;
        Boot();
        Tap("Btn_Accept0");
        Assert.Contains("Track gdpr 3", RenveVanHelper.Sent);
        Assert.True(GameData.GetGDPR_Analytics());

        AppsFlyerEventHelper.TrackingStopped = false;
        // With SetGDPR_EUUser(0) and analytics off, rebuilding the state through InitGDPRState
        // leaves tracking running.
        GameData.SetGDPR_EUUser(0);
        GameData.SetGDPR_Analytics(false);
        GameData.InitGDPRState();
        Assert.False(AppsFlyerEventHelper.TrackingStopped);
    }
}
