/*
 * Checks the coin counter (PlayerInfoItem) on the menu and shop windows, the shop's offers and
 * purchases, and the no-ads offer on the result window. Info finds the counter under an open
 * window. Every purchase depends on WJUtils.SetBillingPaid: while it is false, tapping an offer
 * grants nothing.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    static PlayerInfoItem Info<T>(EUIName n) where T : UIWindowBase => Window<T>(n).GetComponentInChildren<PlayerInfoItem>();

    [Fact]
    public void CoinGainCountsUpWithFlyingCoinsThenCallsBackOnce()
    {
        Boot();
        var p = Info<UIMainMenu>(EUIName.MainMenu);
        int n = 0;
        p.OnShowAddCoinOver = () => n++;
        // A gain given a position counts up, reading 30 to 70 at 0.5 s, while flying coins live
        // under Root_CoinAnime. By 1.1 s it reads 100 and the coins are gone.
        GameData.SetCoin(100, Vector3.one);
        Host.Run(0.5f);
        int v = int.Parse(p.Label_Coin.text);
        Assert.InRange(v, 30, 70);
        Assert.True(p.Root_CoinAnime.childCount > 0);
        Assert.Equal(0, n);
        Host.Run(0.6f);
        Assert.Equal("100", p.Label_Coin.text);
        Assert.Equal(0, p.Root_CoinAnime.childCount);
        // A gain without a position makes no flying coins. Across both gains the callback runs
        // exactly once.
        GameData.SetCoin(10, null);
        Host.Run(0.2f);
        Assert.Equal(0, p.Root_CoinAnime.childCount);
        Host.Run(1);
        Assert.Equal(1, n);

        // While the counter or its parent is inactive, the label jumps straight to the new total:
        // 110 + 5 = 115, then 120.
        p.gameObject.SetActive(false);
        GameData.SetCoin(5, null);
        Assert.Equal("115", p.Label_Coin.text);
        p.gameObject.SetActive(true);
        p.transform.parent.gameObject.SetActive(false);
        GameData.SetCoin(5, null);
        Assert.Equal("120", p.Label_Coin.text);
    }

    [Fact]
    public void CoinButtonOpensTheShopWhoseCloseRunsTheCallbackButNotInAnAuditBuild()
    {
        Boot();
        // The shop replaces the menu and has no Coin button of its own, and Close brings the menu
        // back.
        Tap("Btn_Coin");
        Assert.Null(Window<UIMainMenu>(EUIName.MainMenu));
        Assert.NotNull(Window<UIShop>(EUIName.Shop));
        Assert.False(Host.Click("Btn_Coin"));
        Tap("Btn_Close");
        Assert.Null(Window<UIShop>(EUIName.Shop));
        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));

        // In an audit build the button is not on the screen, and calling its handler directly
        // still opens no shop.
        GameSetting.IsAudit = true;
        Restart();
        Assert.False(Host.Click("Btn_Coin"));
        Info<UIMainMenu>(EUIName.MainMenu).ButtonEvent_CoinAdd();
        Host.Frame();
        Assert.Null(Window<UIShop>(EUIName.Shop));
    }

    [Fact]
    public void ShopItemsShowTheirOfferAndOnlyAPaidPurchaseGrantsIt()
    {
        Boot();
        Tap("Btn_Coin");
        var s = Window<UIShop>(EUIName.Shop);
        // There is one item per StoreTemplate entry, each showing "+" with its coins and its
        // price.
        var items = s.GetComponentsInChildren<ShopItem>();
        Assert.Equal(StoreTemplate.Lis().Count, items.Length);
        foreach (var i in items)
        {
            var t = StoreTemplate.Tem(i.IapConfigKey);
            Assert.Equal("+" + t.GetCoin, i.Label_Diamond.text);
            Assert.Equal(t.productPrice, i.Label_Price.text);
        }

        // Unpaid taps grant nothing and show the text for "1040".
        Tap("Item_1100");
        Tap("Item_NoAds");
        Assert.Equal(0, GameData.GetCoin());
        Assert.False(GameData.GetNoAds());
        Assert.Contains(LocalizationSetting.Instance.GetString("1040"), Host.Screen());

        WJUtils.SetBillingPaid(true);
        // A paid coin offer adds 1100 and makes flying coins on the shop counter. No-ads sets the
        // flag, hides the banner and adds no coins, and is tracked as "purchase NoAds 0".
        Tap("Item_1100");
        Assert.Equal(1100, GameData.GetCoin());
        Host.Run(0.3f);
        Assert.True(Info<UIShop>(EUIName.Shop).Root_CoinAnime.childCount > 0);
        Assert.True(WJUtils.BannerVisible);
        Tap("Item_NoAds");
        Assert.True(GameData.GetNoAds());
        Assert.False(WJUtils.BannerVisible);
        Assert.Equal(1100, GameData.GetCoin());
        Assert.Contains("Track purchase NoAds 0", RenveVanHelper.Sent);
    }

    [Fact]
    public void PaidNoAdsOfferOnTheResultShowsTheAwardThenTheNextLevel()
    {
        Boot();
        Tap("Btn_Play");
        GameManager.Instance.LevelOver(true);
        Host.Frame();
        var g = Window<UIGameOver>(EUIName.GameOver);
        // Unpaid, the result window stays. Paid, the award window shows the no-ads part only, and
        // closing it goes to the menu at level index 1.
        g.ButtonEvent_NoAds();
        Host.Frame();
        Assert.NotNull(Window<UIGameOver>(EUIName.GameOver));
        WJUtils.SetBillingPaid(true);
        g.ButtonEvent_NoAds();
        Host.Frame();
        var a = Window<UIAwardShow>(EUIName.AwardShow);
        Assert.True(a.Root_NoAds.activeSelf && !a.Root_Coin.activeSelf);
        Assert.True(GameData.GetNoAds());
        Tap("Btn_Close");
        Assert.Null(Window<UIAwardShow>(EUIName.AwardShow));
        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
        Assert.Equal(1, GameManager.Instance.m_CurrentLevel.Index);
    }
}
