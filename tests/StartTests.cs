/*
 * Game startup is checked through the harness's Boot and Restart. A first start must reach the
 * main menu with its managers, analytics init and cross-promo in place. A restart must not add a
 * login day. The consent window shows only on the first start in a consent region, and focus and
 * pause changes drive reminders and one analytics event.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartBootsTheGameToTheMainMenuAndASecondCountsNoNewLoginDay()
    {
        Boot();

        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
        Assert.Equal(0, GameManager.Instance.m_CurrentLevel.Index);
        Assert.NotNull(LevelDataManager.Instance.GetComponent<AdsManager>());
        Assert.NotNull(SkinManager.Instance);
        Assert.Contains(MagicTavernHelper.Sent, e => e.StartsWith("Init"));
        Assert.NotNull(CrossPromoView._instance);
        Assert.Equal(1, GameData.GetLoginDays());
        Assert.Contains("[Btn_Play]", Host.Screen());

        // Restart keeps stored data, so the login-day count stays at 1 rather than reaching 2.
        Restart();
        Assert.Equal(1, GameData.GetLoginDays());
    }

    [Fact]
    public void InARegionThatNeedsConsentOnlyTheFirstStartOpensTheConsentWindow()
    {
        // This flag must be set before Boot, because the consent window is chosen during startup.
        WJUtils.RegionNeedsConsent = true;
        Boot();
        Assert.NotNull(Window<UIGDPR>(EUIName.GDPR));
        Assert.Null(Window<UIMainMenu>(EUIName.MainMenu));
        Assert.True(GameData.GetGDPR_EUUser());

        Restart();
        Assert.Null(Window<UIGDPR>(EUIName.GDPR));
        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
    }

    [Fact]
    public void LosingFocusSchedulesTheThreeRemindersAndRegainingItClearsThem()
    {
        Boot();
        // Losing focus schedules the three reminder texts in next-day, third-day, fourth-day
        // order; regaining focus empties the list.
        Host.Focus(false);
        Assert.Equal(new[] { MessageTemplate.Tem("notify:nextday").Text, MessageTemplate.Tem("notify:thirdday").Text,
            MessageTemplate.Tem("notify:fourthday").Text }, WJUtils.Notifications);

        Host.Focus(true);
        Assert.Empty(WJUtils.Notifications);

        // Pausing sends no Facebook event; resuming sends exactly one.
        Host.Pause(true);
        Assert.Empty(FacebookEventHelper.Sent);
        Host.Pause(false);
        Assert.Single(FacebookEventHelper.Sent);
    }
}
