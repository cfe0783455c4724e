/*
 * Checks the chest window (UIKey): how its chests come in, what a tap on a chest costs and grants,
 * and when the reveal effects appear and go. C seeds UnityEngine.Random right before a tap, so the
 * award a chest draws is the same on every run. The last test builds a LoginItem from a JSON
 * resource written at run time and checks how Init lays out a day cell.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class KeyTests : GameTest
{
    static void C(int s, int i)
    {
        UnityEngine.Random.InitState(s);
        Tap("Btn_Chest" + i);
    }

    [Fact]
    public void ThreeKeysOpenThreeChestsThatGrantWhatTheyShow()
    {
        Boot();
        // In MoreVideoAds mode with 3 keys, opening the main menu switches to the key window
        // within 0.04 s. Its chests then appear one at a time: the second shows within a further
        // 0.25 s, and the third is not shown yet.
        GameData.SetTestModeABType(GameData.GameModeType.Mode_MoreVideoAds);
        GameData.SetOwnKey(3);
        UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
        Host.Run(0.04f);
        UIKey k = Window<UIKey>(EUIName.Key);
        KeyItem[] it = k.m_KeyItems;
        Assert.Null(Window<UIMainMenu>(EUIName.MainMenu));
        Assert.True(it[0].Root.activeSelf);
        Assert.False(it[1].Root.activeSelf);
        Host.Run(0.25f);
        Assert.True(it[1].Root.activeSelf);
        Assert.False(it[2].Root.activeSelf);

        // With seed 8, chest 0 spends one key (3 to 2). Its effect appears by 0.6 s while the
        // chest icon is still shown. By 2.6 s the effect and the chest are gone and the ball_blue
        // icon shows. The skin is owned, as Forever, only after 1.5 s more.
        C(8, 0);
        Assert.Equal(2, GameData.GetOwnKey());
        Assert.Null(it[0].GetComponentInChildren<ParticleSystem>());
        Host.Run(0.6f);
        Assert.NotNull(it[0].GetComponentInChildren<ParticleSystem>());
        Assert.True(it[0].Icon_Chest.gameObject.activeSelf);
        Host.Run(2f);
        Assert.Null(it[0].GetComponentInChildren<ParticleSystem>());
        Assert.False(it[0].Icon_Chest.gameObject.activeSelf);
        Assert.Same(SkinSetting.Instance.GetSkin("ball_blue").Icon, it[0].Icon_Skin.sprite);
        Assert.Null(SkinManager.Instance.GetSkinData("ball_blue"));
        Host.Run(1.5f);
        Assert.Equal(ESkinLimitType.Forever, SkinManager.Instance.GetSkinData("ball_blue").LimitType);

        // Both taps use seed 1 and spend the last two keys. Continue appears only after the
        // reveals, by 4.2 s. Chest 1 shows 100, and the coin total reaches 200.
        C(1, 1);
        C(1, 2);
        Assert.Equal(0, k.NowKeyCount);
        Assert.DoesNotContain("[Btn_Continue]", Host.Screen());
        Host.Run(4.2f);
        Assert.Equal("100", it[1].Label_Diamond.text);
        Assert.Equal(200, GameData.GetCoin());
        Tap("Btn_Continue");
        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
        Assert.Null(Window<UIKey>(EUIName.Key));
    }

    [Fact]
    public void AChestTakesOneKeyOnceAndWithNoKeyOnlyATipShows()
    {
        Boot();
        GameData.SetOwnKey(2);
        UIKey k = UIManager.Instance.OpenWindow<UIKey>(EUIName.Key);
        Host.Run(2f);
        Tap("Btn_Chest0");
        // A second tap on the chest being opened spends no further key, and neither does tapping
        // it once it is open.
        Tap("Btn_Chest0");
        Assert.Equal(1, GameData.GetOwnKey());
        Host.Run(4.2f);
        Tap("Btn_Chest0");
        Assert.Equal(1, k.NowKeyCount);
        Tap("Btn_Chest1");
        // With no keys left, the tap shows a tip and spends nothing. The chest stays closed and
        // has no effect even after 4.2 s.
        Tap("Btn_Chest2");
        Assert.Contains("No keys left", Host.Screen());
        Assert.Equal(0, GameData.GetOwnKey());
        Host.Run(4.2f);
        Assert.True(k.m_KeyItems[2].Icon_Chest.gameObject.activeSelf);
        Assert.Null(k.m_KeyItems[2].GetComponentInChildren<ParticleSystem>());
    }

    [Fact]
    public void LoginCellShowsItsDayAndAward()
    {
        // Writes a resource describing an object with only a LoginItem, so Resources.Load can
        // build it.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "LoginT.json"), "{\"components\":{\"LoginItem\":{}}}");
        GameObject v = Resources.Load<GameObject>("LoginT");
        Sprite ic = new Sprite { rect = new Rect(0, 0, 30, 40) };
        LoginItem a = UnityEngine.Object.Instantiate(v).GetComponent<LoginItem>();
        LoginItem b = UnityEngine.Object.Instantiate(v).GetComponent<LoginItem>();
        LoginItem c = UnityEngine.Object.Instantiate(v).GetComponent<LoginItem>();
        // Day index 0 shows "Day 1" and 6 shows "Day 7". The 30x40 sprite sets the icon height to
        // 40, a skin award sets it to 100, and a chest award shows "Chest" instead of the value.
        a.Init(0, new AwardConfig { Value = 50, Icon = ic }, 0);
        b.Init(1, new AwardConfig { Value = 50, Icon = ic, IsChestAward = true }, 0);
        c.Init(6, new AwardConfig { AwardType = EAwarType.Skin, SkinKey = "ball_red" }, 0.5f);
        Assert.Equal("Day 1", a.Label_Day.text);
        Assert.Equal("50", a.Label_Value.text);
        Assert.Same(ic, a.Im_Icon.sprite);
        Assert.Equal(40, a.Im_Icon.rectTransform.sizeDelta.y);
        Assert.True(a.Root.gameObject.activeSelf);
        Assert.Equal("Chest", b.Label_Value.text);
        Assert.Equal("Day 7", c.Label_Day.text);
        Assert.Equal("Skin", c.Label_Value.text);
        Assert.Same(SkinSetting.Instance.GetSkin("ball_red").Icon, c.Im_Icon.sprite);
        Assert.Equal(100, c.Im_Icon.rectTransform.sizeDelta.y);
        // The last Init argument, 0.5, keeps the cell's root hidden at first; it is visible by 0.6
        // s.
        Assert.False(c.Root.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.True(c.Root.gameObject.activeSelf);
    }
}
