using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class SkinTests : GameTest
{
    static SkinPage P() => UISkin.Instance.Root_Page.GetChild(0).GetComponent<SkinPage>();
    static SkinItem I(string k) => P().GetItem(k);
    static SkinConfig S(string k) => SkinSetting.Instance.GetSkin(k);
    static void U(string k, bool t = false) => SkinManager.Instance.UnlockSkin(S(k), t, ESkinUnlockTypeMT.Key);

    [Fact]
    public void SkinButtonOpensOnePageWithIconsLocksAndTheSkinInUse()
    {
        Boot();
        // The skin window replaces every other window and holds one page. ball_blue is not on it,
        // the locked ball_red is masked, and ball_default is in use.
        Tap("Btn_Skin");
        Assert.Equal(1, UISkin.Instance.Root_Page.childCount);
        Assert.Equal(1, UIManager.Instance.m_RootWindow.childCount);
        Assert.Null(I("ball_blue"));
        Assert.Same(S("ball_red").Icon, I("ball_red").Im_Icon.sprite);
        Assert.True(I("ball_red").Im_Mask.gameObject.activeSelf);
        Assert.False(I("ball_default").Im_Mask.gameObject.activeSelf);
        Assert.True(I("ball_default").IsUse);
        Assert.False(I("ball_red").IsUse);
    }

    [Fact]
    public void TapSelectsOneAndPreviewsItAndUsesItOnlyWhenOwned()
    {
        Boot();
        U("ball_gold");
        Tap("Btn_Skin");
        Transform c = UISkin.Instance.m_ShowSkinControl.transform;
        Host.Run(0.6f);
        // Tapping a locked skin selects and previews it but leaves ball_default in use. After 0.6
        // s the preview's first child holds ball_red(Clone) under "rotate".
        Tap("ball_red");
        Assert.True(I("ball_red").IsSelect);
        Assert.False(I("ball_default").IsSelect);
        Assert.True(I("ball_default").IsUse);
        Assert.Equal("ball_default", GameData.GetSkinUse());
        Assert.Equal(2, c.childCount);
        Host.Run(0.6f);
        Assert.Equal("ball_red(Clone)", c.GetChild(0).Find("rotate").GetChild(0).name);

        // An owned skin is used and saved as soon as it is tapped. Turning on audit makes
        // GetSkinUse report ball_default again.
        Tap("ball_gold");
        Assert.True(I("ball_gold").IsUse);
        Assert.False(I("ball_default").IsUse);
        Assert.Equal("ball_gold", GameData.GetSkinUse());
        Assert.False(SkinManager.Instance.CheckUseSkinIsLimited());
        GameSetting.IsAudit = true;
        Assert.Equal("ball_default", GameData.GetSkinUse());
    }

    [Fact]
    public void TimedSkinCountsDownAndOnExpiryIsDroppedAndTheDefaultIsUsed()
    {
        Boot();
        U("ball_gold", true);
        U("ball_red", true);
        // ball_red is set to run out 2 s from now, while the timed ball_gold counts down from just
        // under 24:00:00.
        SkinManager.Instance.GetSkinData("ball_red").Value = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2;
        Tap("Btn_Skin");
        Tap("ball_red");
        Assert.True(SkinManager.Instance.CheckUseSkinIsLimited());
        Assert.Matches("^23:59:5\\d$", I("ball_gold").Label_FreeTime.text);
        Assert.False(I("ball_red").Im_Mask.gameObject.activeSelf);

        // Expiry follows the wall clock, so the test sleeps instead of calling Host.Run. One frame
        // then drops ball_red: its timer hides, its mask returns, its data is removed and
        // ball_default is used. ball_gold keeps counting.
        Thread.Sleep(2100);
        Host.Frame();
        Assert.False(I("ball_red").Label_FreeTime.transform.parent.gameObject.activeSelf);
        Assert.True(I("ball_red").Im_Mask.gameObject.activeSelf);
        Assert.Null(SkinManager.Instance.GetSkinData("ball_red"));
        Assert.Equal("ball_default", GameData.GetSkinUse());
        Assert.False(SkinManager.Instance.CheckUseSkinIsLimited());
        Assert.True(I("ball_gold").Label_FreeTime.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void PageFindsItsItemsAndListsTheLockedOnes()
    {
        Boot();
        Tap("Btn_Skin");
        SkinPage p = P();
        // A SkinItem from outside the page is not found. The locked skins are listed in the order
        // red, gold, green, and the list is empty once all three are unlocked.
        Assert.True(p.CheckItemInPage(p.GetItem("ball_red")));
        Assert.False(p.CheckItemInPage(new GameObject().AddComponent<SkinItem>()));
        Assert.Equal(new[] { "ball_red", "ball_gold", "ball_green" }, p.GetNoOwnSkin().Select(x => x.m_Config.Key));
        U("ball_red"); U("ball_gold"); U("ball_green");
        Assert.Empty(p.GetNoOwnSkin());
    }

    [Fact]
    public void OwnedSkinsAndTheSkinInUseOutlastARestart()
    {
        Boot();
        U("ball_gold");
        U("ball_red", true);
        Tap("Btn_Skin");
        Tap("ball_red");
        // After a restart ball_gold is still owned, the timed ball_red is still in use and
        // limited, and ball_green stays unowned.
        Restart();
        Assert.True(SkinManager.Instance.CheckOwnSkin(S("ball_gold")));
        Assert.True(SkinManager.Instance.CheckUseSkinIsLimited());
        Assert.Equal("ball_red", GameData.GetSkinUse());
        Assert.False(SkinManager.Instance.CheckOwnSkin(S("ball_green")));
    }
}
