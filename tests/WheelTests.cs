/*
 * The award wheel is exercised from its two entry points: the game-over result, and a direct open
 * through UIManager. The tests check the first, scripted spin onto the skin slot and the video
 * gate on extra spins. They also check the Continue and Return exits, the weighted draw over many
 * seeded spins, and that owned skins drop out of the offer.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WheelTests : GameTest
{
    static UITurntable W() => Window<UITurntable>(EUIName.Turntable);
    /// <summary>
    /// TurnDuration is set before Open(spin), so each spin lasts t seconds (six by default) and the
    /// Host.Run waits below are sized to it.
    /// </summary>
    static UITurntable Open(bool spin, float t = 6) => UIManager.Instance.OpenWindow<UITurntable>(EUIName.Turntable, w => { w.TurnDuration = t; w.Open(spin); });
    /// <summary>
    /// Each of the six slots spans 60 degrees, so the final z angle picks the slot. For example,
    /// 180 rounds to 3, and 360 rounds to 6, which % 6 wraps back to slot 0.
    /// </summary>
    static AwardConfig Landed(UITurntable w) => w.m_AwardItems[(int)Math.Round(w.Root_Turn.eulerAngles.z / 60) % 6].m_Config;

    [Fact]
    public void FirstSpinFromTheResultLandsOnTheSkinGrantsItAndReopensTheWheel()
    {
        Boot();
        // This mode, together with the forced Turntable win type, makes the game-over result offer
        // Btn_Turntable.
        GameData.SetTestModeABType(GameData.GameModeType.Mode_MoreVideoAds);
        UIGameOver.NextWinType = UIGameOver.WinType.Turntable;
        Tap("Btn_Play");
        GameManager.Instance.LevelOver(true);
        Host.Frame();
        Tap("Btn_Turntable");
        var it = W().m_AwardItems;
        Assert.Equal(6, it.Length);
        var k = Array.FindIndex(it, x => x.m_Config.AwardType == EAwarType.Skin);
        Assert.Single(it, x => x.m_Config.AwardType == EAwarType.Skin);
        Assert.Equal(LocalizationSetting.Instance.GetString("2027"), it[k].Label_Num.text);
        Assert.All(it.Where(x => x != it[k]), x => Assert.Equal("" + x.m_Config.Value, x.Label_Num.text));
        var s = it[k].m_Config.Skin;
        Assert.Same(s.Icon, it[k].Im_Icon.sprite);
        // After the six-second spin, the first spin must stop exactly on the skin slot, at k times
        // 60 degrees.
        Host.Run(6);
        Assert.Equal(k * 60, W().Root_Turn.eulerAngles.z, 3);
        Assert.Contains("turntable", Host.Played);
        // About a second after landing, the award window shows the skin, which is granted with a
        // time limit and tracked with its key.
        Host.Run(1.1f);
        Assert.True(Window<UIAwardShow>(EUIName.AwardShow).Root_Skin.activeSelf);
        Assert.Equal(ESkinLimitType.Time, SkinManager.Instance.GetSkinData(s.Key).LimitType);
        Assert.Contains("Track spinResult 2 0 0 " + s.Key, RenveVanHelper.Sent);
        Tap("Btn_Close");
        Assert.DoesNotContain("[Btn_Continue]", Host.Screen());
        // Continue is hidden right after closing and appears after a 2.1-second wait, with the
        // wheel reset to zero.
        Host.Run(2.1f);
        Assert.Contains("[Btn_Continue]", Host.Screen());
        Assert.Contains("[Btn_Return]", Host.Screen());
        Assert.Equal(0, W().Root_Turn.eulerAngles.z);
        Assert.Null(Window<UIAwardShow>(EUIName.AwardShow));
    }

    [Fact]
    public void OneMoreSpinNeedsAWatchedVideoAndAWindowSpinsOnce()
    {
        Boot();
        GameData.SetTurntablePlayed(1);
        foreach (var a in AwardSetting.Instance.Turntable_Skin)
            SkinManager.Instance.UnlockSkin(a.Skin, false, ESkinUnlockTypeMT.Key);
        var w = Open(false);
        // A video closed early must not start a spin, so the angle stays at zero. The second tap
        // watches the video fully and spins.
        WJUtils.ViewerClosesVideoEarly = true;
        Tap("Btn_OnceMore");
        Host.Run(8);
        Assert.Equal(0, w.Root_Turn.eulerAngles.z);
        WJUtils.ViewerClosesVideoEarly = false;
        Tap("Btn_OnceMore");
        Host.Run(6.1f);
        var c = Landed(w);
        // A second turn request after the spin must do nothing: coins equal the one landed award,
        // and only one spinResult is tracked.
        w.ButtonEvent_Turn();
        Host.Run(1);
        Assert.Equal(c.Value, GameData.GetCoin());
        Assert.Single(RenveVanHelper.Sent, e => e.StartsWith("Track spinResult"));
        Assert.Contains("Track spinResult 1 1 " + c.Value + " 0", RenveVanHelper.Sent);
        Assert.True(Window<UIAwardShow>(EUIName.AwardShow).Root_Coin.activeSelf);
    }

    [Fact]
    public void ContinueAndReturnStartTheNextLevelAndOpenTheMenu()
    {
        Boot();
        foreach (var b in new[] { "Btn_Continue", "Btn_Return" })
        {
            Open(false);
            // The 2.1-second wait lets Continue and Return appear before they are tapped.
            Host.Run(2.1f);
            int i = GameManager.Instance.m_CurrentLevel.Index;
            Tap(b);
            Assert.Equal(i + 1, GameManager.Instance.m_CurrentLevel.Index);
            Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
            Assert.Null(W());
        }
    }

    [Fact]
    public void LaterSpinsDrawByWeightAndOwnedSkinsAreNeverOffered()
    {
        Boot();
        GameData.SetTurntablePlayed(1);
        // A fixed seed makes the 300-spin tallies repeatable. coins[0] must land more than twice
        // as often as coins[4], and skins must land between 11 and 59 times.
        UnityEngine.Random.InitState(3);
        var coins = AwardSetting.Instance.Turntable_Coin;
        int lo = 0, hi = 0, sk = 0;
        for (int i = 0; i < 300; i++)
        {
            var w = Open(true, 0.01f);
            // With a 0.01-second spin, two frames are enough for the wheel to land.
            Host.Frame();
            Host.Frame();
            var c = Landed(w);
            lo += c == coins[0] ? 1 : 0;
            hi += c == coins[4] ? 1 : 0;
            sk += c.AwardType == EAwarType.Skin ? 1 : 0;
            w.Close();
            Host.Frame();
        }
        Assert.True(lo > 2 * hi && sk > 10 && sk < 60, lo + " " + hi + " " + sk);

        var s = AwardSetting.Instance.Turntable_Skin;
        // Once s[0] is owned, none of ten freshly opened wheels may offer it.
        SkinManager.Instance.UnlockSkin(s[0].Skin, false, ESkinUnlockTypeMT.Key);
        for (int i = 0; i < 10; i++)
        {
            var w = Open(false);
            Assert.DoesNotContain(w.m_AwardItems, x => x.m_Config == s[0]);
            w.Close();
            Host.Frame();
        }
        // With s[1] also owned, the wheel must hold exactly the first six coin configs, compared
        // in value order.
        SkinManager.Instance.UnlockSkin(s[1].Skin, true, ESkinUnlockTypeMT.Key);
        Assert.Equal(coins.Take(6).OrderBy(x => x.Value), Open(false).m_AwardItems.Select(x => x.m_Config).OrderBy(x => x.Value));
    }
}
