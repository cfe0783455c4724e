/*
 * Plays levels through GameManager and LevelDataManager, using taps and direct LevelOver calls. It
 * checks the play screen, the result window, saved progress, per-level counters and tracking
 * lines. Win sets the diamonds and keys collected, ends the level as won, and runs one frame so
 * the result window is open. Several tests depend on the level index saved before Boot, because
 * the skip button needs at least 5.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    static GameManager G => GameManager.Instance;
    static LevelDataManager D => LevelDataManager.Instance;

    static void Win(int d, int k)
    {
        G.CurrentDiamond = d;
        G.CurrentKey = k;
        G.LevelOver(true);
        Host.Frame();
    }

    [Fact]
    public void HudTitlesCountsTimesAndOffersReplayReturnAndSkip()
    {
        // Index 5 is saved, yet play still opens the level at index 0, titled "Level 1", and
        // counts its first play.
        GameData.SetLevelIndex(5);
        Boot();
        // In MoreVideoAds mode with 2 keys, the key slots fill up to the second one only.
        GameData.SetTestModeABType(GameData.GameModeType.Mode_MoreVideoAds);
        GameData.SetOwnKey(2);
        Tap("Btn_Play");
        var w = Window<UIGamePlay>(EUIName.GamePlay);
        Assert.Equal("Level 1", w.Label_Title.text);
        Assert.Equal(1, D.GetTotalTimes(0));
        Assert.True(w.Im_Key[1].gameObject.activeInHierarchy);
        Assert.False(w.Im_Key[2].gameObject.activeSelf);
        // Skip is not offered at 4.9 s, but by 5.1 s it is.
        Host.Run(4.9f);
        Assert.DoesNotContain("Btn_Skip", Host.Screen());
        Host.Run(0.2f);
        // Returning ends the level. Its levelEnd line carries the time played (5.1 to 5.2 s) and
        // then "4", and an interstitial line is recorded. The next play is still index 0.
        Tap("Btn_Return");
        var e = RenveVanHelper.Sent.First(x => x.StartsWith("Track levelEnd")).Split(' ');
        Assert.InRange(float.Parse(e[2], CultureInfo.InvariantCulture), 5.1f, 5.2f);
        Assert.Equal("4", e[3]);
        Assert.Contains("TrackADS interstitial 1 6 None", RenveVanHelper.Sent);
        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
        Assert.Equal(0, G.m_CurrentLevel.Index);

        Tap("Btn_Play");
        Window<UIGamePlay>(EUIName.GamePlay).ActiveReplayButton(true);
        // Replay adds a second interstitial line and a third play of level 0. Skipping after 5.1 s
        // marks the first clear (GetFirstClearTimes reads 3), moves on to index 1 and saves 1 as
        // the last played.
        Tap("Btn_Replay");
        Assert.Contains(RenveVanHelper.Sent, x => x.StartsWith("TrackADS interstitial") && x.Contains(" 2 "));
        Assert.Equal(3, D.GetTotalTimes(0));
        Host.Run(5.1f);
        Tap("Btn_Skip");
        Assert.Equal(3, D.GetFirstClearTimes(0));
        Assert.Equal(1, G.m_CurrentLevel.Index);
        Assert.Equal(1, GameData.GetLevelLastPlay());
        Assert.NotNull(Window<UIMainMenu>(EUIName.MainMenu));
    }

    [Fact]
    public void BelowStoredIndex5NoSkipAndOutsideVideoModeNoKeys()
    {
        GameData.SetLevelIndex(4);
        GameData.SetOwnKey(2);
        Boot();
        Tap("Btn_Play");
        // Saved index 4 hides skip even after 6 s, and the default mode keeps the key row hidden
        // despite 2 owned keys.
        Host.Run(6);
        Assert.DoesNotContain("Btn_Skip", Host.Screen());
        Assert.False(Window<UIGamePlay>(EUIName.GamePlay).Root_Key.activeSelf);
    }

    [Fact]
    public void WinClearsTheLevelAndShowsTheResultLossContinuesOnTheSameLevel()
    {
        Boot();
        Tap("Btn_Play");
        // A loss shows only the lose part, and continuing keeps index 0.
        G.LevelOver(false);
        Host.Frame();
        var o = Window<UIGameOver>(EUIName.GameOver);
        Assert.True(o.Root_Lose.activeSelf);
        Assert.False(o.Root_Win.activeSelf);
        Assert.Contains("[Btn_ContinueLose]", Host.Screen());
        Tap("Btn_ContinueLose");
        Assert.Equal(0, G.m_CurrentLevel.Index);

        Tap("Btn_Play");
        // The win on the second attempt records 2 as the first-clear count, saves index and
        // last-played 1, and closes the play screen. In the default mode the key collected is not
        // stored.
        Win(12, 1);
        o = Window<UIGameOver>(EUIName.GameOver);
        Assert.Null(Window<UIGamePlay>(EUIName.GamePlay));
        Assert.Equal("Level 1", o.Label_Level.text);
        Assert.Equal(LocalizationSetting.Instance.GetString("2004"), o.Label_WinTitle.text);
        Assert.Equal("+12", o.Label_GetDiamond.text);
        Assert.Equal(2, D.GetFirstClearTimes(0));
        Assert.Equal(1, GameData.GetLevelIndex());
        Assert.Equal(1, GameData.GetLevelLastPlay());
        Assert.Equal(0, GameData.GetOwnKey());
        // The 12 coins are added between 0.44 s and 0.54 s. The default mode offers only
        // ContinueNormal.
        Host.Run(0.44f);
        Assert.Equal(0, GameData.GetCoin());
        Host.Run(0.1f);
        Assert.Equal(12, GameData.GetCoin());
        var s = Host.Screen();
        Assert.Contains("[Btn_ContinueNormal]", s);
        Assert.DoesNotMatch("MoreDiamond|OpenChest|Turntable", s);
        Tap("Btn_ContinueNormal");
        Assert.Equal(1, G.m_CurrentLevel.Index);

        GameData.SetLevelLastPlay(0);
        // Clearing level 0 again after a restart adds to the total (3) but leaves the first-clear
        // count at 2.
        Restart();
        Tap("Btn_Play");
        Win(0, 0);
        Assert.Equal(2, D.GetFirstClearTimes(0));
        Assert.Equal(3, D.GetTotalTimes(0));
    }

    [Fact]
    public void NotifyAfterLevel2RateAfterLevel4OnceAndTheLastLevelWraps()
    {
        int n = LevelSetting.Instance.levels.Length;
        GameData.SetLevelLastPlay(1);
        Boot();
        // Starting at last-played 1, each win i plays index i mod n. So the notification is
        // registered only on i = 1 and the rating link only on i = 3. Both flags are reset every
        // round, which shows each fires only once.
        for (int i = 1; i < n + 4; i++)
        {
            Tap("Btn_Play");
            Win(0, 0);
            Assert.Equal(i == 1, WJUtils.NotificationRegistered);
            Assert.Equal(i == 3, WJUtils.RatingUrl != null);
            WJUtils.NotificationRegistered = false;
            WJUtils.RatingUrl = null;
            // On the last level the saved index becomes n and last-played wraps to 0, so Continue
            // goes back to index 0.
            if (i == n - 1)
            {
                Assert.Equal(n, GameData.GetLevelIndex());
                Assert.Equal(0, GameData.GetLevelLastPlay());
                Assert.DoesNotContain("Btn_Skip", Host.Screen());
            }
            Tap("Btn_ContinueNormal");
            Assert.Equal((i + 1) % n, G.m_CurrentLevel.Index);
        }
    }

    [Fact]
    public void VideoModeOffersOneRewardByDiamondsStoresKeysAndPaysThroughTheAwardShow()
    {
        Boot();
        GameData.SetTestModeABType(GameData.GameModeType.Mode_MoreVideoAds);
        // Plays the next level, wins it with d diamonds and k keys, waits 3 s, and returns the
        // screen text.
        string R(int d, int k)
        {
            Tap("Btn_Play");
            Win(d, k);
            Host.Run(3);
            return Host.Screen();
        }
        // 28 diamonds offer ten times as many (+280); taking them gives 28 + 280 = 308.
        var s = R(28, 1);
        Assert.Contains("[Btn_MoreDiamond]", s);
        Assert.Contains("Label_MoreDiamond: +280", s);
        Assert.Contains("[Btn_ContinueWin]", s);
        Assert.DoesNotMatch("OpenChest|Turntable|ContinueNormal", s);
        Tap("Btn_MoreDiamond");
        Assert.Equal(308, GameData.GetCoin());
        Tap("Btn_Close");
        Assert.Equal(1, G.m_CurrentLevel.Index);

        // With 27 diamonds the chest offer shows instead. After it, 635 - 308 - 27 = 300 coins
        // come from the chest.
        s = R(27, 1);
        Assert.Contains("[Btn_OpenChest]", s);
        Assert.DoesNotMatch("MoreDiamond|Turntable", s);
        Tap("Btn_OpenChest");
        Host.Run(1.1f);
        Assert.Equal(635, GameData.GetCoin());
        Tap("Btn_Close");
        Assert.Equal(2, G.m_CurrentLevel.Index);

        // With 2 keys the turntable is offered. The keys are stored, reading 3, and the third key
        // slot on the result is shown.
        s = R(5, 2);
        Assert.Contains("[Btn_Turntable]", s);
        Assert.DoesNotMatch("MoreDiamond|OpenChest", s);
        Assert.Equal(3, GameData.GetOwnKey());
        Assert.True(Window<UIGameOver>(EUIName.GameOver).Im_Key[2].gameObject.activeSelf);
    }

    [Fact]
    public void GuideShowsUntilAWinAndHidesWithoutAPointOrAfterAShot()
    {
        Boot();
        GameObject lv = null;
        G.OnLevelStart += o => lv = o;
        Tap("Btn_Play");
        var g = PlayGuide.Instance;
        var h = g.Im_Hand;
        // m_Line is private, so it is read by reflection. The guide starts with the hand shown and
        // a line of 3 points.
        var ln = (LineRenderer)typeof(PlayGuide).GetField("m_Line", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);
        Assert.True(h.gameObject.activeSelf);
        Assert.Equal(3, ln.positionCount);
        var p = h.rectTransform.anchoredPosition;
        Host.Run(2.5f);
        var q = h.rectTransform.anchoredPosition;
        // In 2.5 s the hand moves 45 to 50.1 units and stays farther from the level's GuidePoint
        // than it has travelled. The point is projected at height 0.2 into the guide's rect.
        Assert.InRange((q - p).magnitude, 45, 50.1f);
        var w = lv.transform.Find("GuidePoint").GetChild(0).position;
        w.y = 0.2f;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(g.m_Rect, RectTransformUtility.WorldToScreenPoint(Camera.main, w), null, out var t);
        Assert.True(Vector2.Distance(q, t) > (q - p).magnitude);
        var b = lv.GetComponentInChildren<BallUnit>();
        // DoStartInit hides the guide once the ball has been shot and shows it again when it has
        // not. Detaching GuidePoint hides it and empties the line.
        b.IsShotOver = true;
        G.DoStartInit();
        Assert.False(h.gameObject.activeSelf);
        b.IsShotOver = false;
        G.DoStartInit();
        Assert.True(h.gameObject.activeSelf);
        lv.transform.Find("GuidePoint").SetParent(null);
        G.DoStartInit();
        Assert.False(h.gameObject.activeSelf);
        Assert.Equal(0, ln.positionCount);

        // After one win, the next level starts without the guide.
        Win(0, 0);
        Tap("Btn_ContinueNormal");
        Tap("Btn_Play");
        Assert.False(PlayGuide.Instance.Im_Hand.gameObject.activeSelf);
    }

    [Fact]
    public void FirstBackgroundShowsAtOnceLaterOnesFadeInOverHalfASecond()
    {
        Boot();
        var bg = BackgroundManager.Instance.m_BG;
        // At boot both layers hold bg1 at full alpha.
        Assert.Equal("bg1", bg[1].sprite.name);
        Assert.Equal(bg[1].sprite, bg[0].sprite);
        Assert.Equal(1, bg[1].color.a);
        Tap("Btn_Play");
        Win(0, 0);
        Tap("Btn_ContinueNormal");
        // The next level puts bg2 on the top layer and keeps bg1 beneath it. Alpha rises from at
        // most 0.1, to 0.3–0.6 at 0.2 s, to at least 0.95 at 0.5 s.
        Assert.Equal("bg2", bg[1].sprite.name);
        Assert.Equal("bg1", bg[0].sprite.name);
        Assert.InRange(bg[1].color.a, 0, 0.1f);
        Host.Run(0.2f);
        Assert.InRange(bg[1].color.a, 0.3f, 0.6f);
        Host.Run(0.3f);
        Assert.InRange(bg[1].color.a, 0.95f, 1);
    }
}
