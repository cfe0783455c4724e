/*
 * Sound, vibration, template lookup and cross-promo startup are checked against a booted game from
 * the GameTest harness. Tests tap buttons by name and read what was recorded from Host.Played and
 * MtFeels.Sent. They clear those lists first, so each count covers only the taps that follow.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void SoundButtonPlaysOnEachTapOnlyWhileSoundIsOn()
    {
        Boot();
        // The first value, -1, skips SetInt, so the unset preference is tested first and still
        // expects two "button" plays. Then 1 (on) expects two and 0 (off) expects none; each
        // setting persists into the next pass.
        foreach (int v in new[] { -1, 1, 0 })
        {
            if (v >= 0) PlayerPrefs.SetInt("Voice", v);
            Host.Played.Clear();
            Tap("Btn_Coin");
            Tap("Btn_Close");
            Assert.Equal(v != 0 ? 2 : 0, Host.Played.Count(p => p == "button"));
        }
    }

    [Fact]
    public void SoundEffectsPlayTheirTableEntryOrNothing()
    {
        Boot();
        Host.Played.Clear();
        var k = new[] { "button", "coins", "win", "fail", "turntable" };
        foreach (var x in k) Common.PlaySoundEffect("Common:" + x);
        // An unknown name and a key without a colon-separated name must both play nothing, so
        // Played stays exactly the five names.
        Common.PlaySoundEffect("Common:nope");
        Common.PlaySoundEffect("Common");
        Assert.Equal(k, Host.Played);
        Host.Played.Clear();
        // Sixty calls give enough draws for all three domino variants to appear; only the distinct
        // names are compared, not how often each played.
        for (int i = 0; i < 60; i++) Common.PlaySoundEffect("Common:domino");
        Assert.Equal(new[] { "domino", "domino1", "domino2" }, Host.Played.Distinct().OrderBy(p => p));
    }

    [Fact]
    public void TemplatesMatchWholeKeySegments()
    {
        // Both the no-argument call and "Common" yield ten entries, while "Comm", "b" and "wi"
        // find nothing, so keys match whole segments, never prefixes.
        Assert.Equal(10, SoundTemplate.Lis("Common").Count);
        Assert.Equal(10, SoundTemplate.Lis().Count);
        Assert.Empty(SoundTemplate.Lis("Comm"));
        Assert.Empty(SoundTemplate.Lis("Common", "b"));
        Assert.Equal("bg", SoundTemplate.Lis("Common", "bg").Single().Name);
        Assert.Equal("win", SoundTemplate.Tem("Common", "win").Name);
        Assert.Null(SoundTemplate.Tem("Common", "wi"));
        Assert.Equal("NoAds", StoreTemplate.Lis("NoAds").Single().key);
        Assert.Empty(StoreTemplate.Lis("No"));
        Assert.Equal(6, StoreTemplate.Lis().Count);
        Assert.Equal(6000, StoreTemplate.Tem("Lucky Bundle").GetCoin);
        Assert.Null(StoreTemplate.Tem("Lucky"));
    }

    [Fact]
    public void TapsVibrateOnlyWhileVibrationIsOn()
    {
        Boot();
        foreach (var on in new[] { true, false })
        {
            GameData.SetVibrate(on);
            MtFeels.Sent.Clear();
            // Of these five taps, only two are expected to vibrate when vibration is on, and none
            // when it is off.
            Tap("Btn_Play");
            Tap("Btn_Return");
            Tap("Btn_Coin");
            Tap("Item_1100");
            Tap("Btn_Close");
            Assert.Equal(on ? 2 : 0, MtFeels.Sent.Count);
        }
    }

    [Fact]
    public void CrossPromoInitKeepsOneInertObject()
    {
        Boot();
        var c = CrossPromoView._instance;
        string scr = Host.Screen();
        // Calling Init twice and running a frame must keep the same live instance. Show and Hide
        // must leave the screen text unchanged.
        CrossPromoView.Init();
        CrossPromoView.Init();
        Host.Frame();
        Assert.Same(c, CrossPromoView._instance);
        Assert.True(c);
        Assert.False(c.IsReady());
        c.Show(0, 0, 1, 1, 0);
        c.Hide();
        Host.Frame();
        Assert.Equal(scr, Host.Screen());
    }
}
