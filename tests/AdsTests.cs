/*
 * Drives the static AdsManager entry points on a booted game and checks which callbacks run and
 * which lines land in RenveVanHelper.Sent and EventTrackingHelper.Sent. Ins and Rew append "s",
 * "c", the watched flag or "m" to the shared string s, so one string comparison shows which
 * callbacks ran and in what order. Each test resets s itself, because a static field keeps its
 * value from one test to the next.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    static string s;
    /// <summary>
    /// A shown interstitial runs the first callback and then the second, so it adds "sc".
    /// </summary>
    static bool Ins() => AdsManager.ShowInsertAds(AdsManager.EInserType.GameSuccess, () => s += "s", () => s += "c");
    /// <summary>
    /// The middle callback gets the watched flag, which is appended as True or False; the last one
    /// appends "m" and is what the failed requests run.
    /// </summary>
    static bool Rew() => AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.KeyGet, () => s += "s", w => s += w, () => s += "m");
    static string Last => RenveVanHelper.Sent.Last();

    [Fact]
    public void InterstitialPlaysPastLevelFiveOutsideCooldownWithNetwork()
    {
        Boot();
        s = "";
        // With no saved level the request is refused. Index 5 passes, and the no-ads flag refuses
        // it again.
        Assert.False(Ins());
        GameData.SetLevelIndex(5);
        GameData.SetNoAds(true);
        Assert.False(Ins());
        GameData.SetNoAds(false);
        // Cleared so the two lines from the next show can be compared exactly, with the third
        // field going 1 then 2.
        RenveVanHelper.Sent.Clear();
        Assert.True(Ins());
        Assert.Equal("sc", s);
        Assert.Equal(new[] { "TrackADS interstitial 1 5 None", "TrackADS interstitial 2 5 None" }, RenveVanHelper.Sent);
        // 34.9 s is still inside the 35 s cooldown that the next test puts back, so the request
        // fails with reason Cooldown.
        Host.Run(34.9f);
        Assert.False(Ins());
        Assert.Equal("TrackADS interstitial 3 5 Cooldown", Last);
        // Inside that same cooldown, switching off either consent flag lets the interstitial
        // through.
        GameData.SetGDPR_ADS(false);
        Assert.True(Ins());
        GameData.SetGDPR_ADS(true);
        GameData.SetGDPR_Analytics(false);
        Assert.True(Ins());
        GameData.SetGDPR_Analytics(true);
        // Past 35 s only the network check is left: NotReachable refuses, while carrier data
        // counts as reachable.
        Host.Run(35.1f);
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(Ins());
        Assert.Equal("TrackADS interstitial 3 5 NetworkNotReachable", Last);
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Assert.True(Ins());
    }

    [Fact]
    public void CooldownIs25SecondsOnceAPlatformIsSet()
    {
        // Read by reflection only so that finally can put ADS_CD_INSERT back to 35. Without that,
        // the 25 s value this test relies on would carry into later tests.
        var f = typeof(AdsManager).GetField("ADS_CD_INSERT", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            GameSetting.AppPlatform = EPlatform.Domestic;
            new GameObject().AddComponent<AdsManager>();
            GameData.SetLevelIndex(5);
            Assert.True(Ins());
            // 24.9 s is refused, and 0.2 s more (25.1 s in total) passes.
            Host.Run(24.9f);
            Assert.False(Ins());
            Host.Run(0.2f);
            Assert.True(Ins());
        }
        finally
        {
            f.SetValue(null, 35f);
        }
    }

    [Fact]
    public void RewardedStartsThenClosesWithWhetherItWasWatched()
    {
        Boot();
        s = "";
        Assert.True(Rew());
        WJUtils.ViewerClosesVideoEarly = true;
        // The early close passes False, so the two shows together give "s" "True" "s" "False".
        Assert.True(Rew());
        Assert.Equal("sTruesFalse", s);
        Assert.Equal("TrackADS rewardedVideo 3 9 UserCancel", Last);
    }

    [Fact]
    public void RewardedWithoutNetworkOrVideoShowsATipAndNeverCloses()
    {
        Boot();
        s = "";
        // Each failure puts a tip on screen and records its reason, first NetworkNotReachable and
        // then NotReady.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(Rew());
        Assert.Contains("No network connection", Host.Screen());
        Assert.Equal("TrackADS rewardedVideo 3 9 NetworkNotReachable", Last);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        WJUtils.RewardVideoReady = false;
        Assert.False(Rew());
        Assert.Contains("Video is not ready", Host.Screen());
        Assert.Equal("TrackADS rewardedVideo 3 9 NotReady", Last);
        Host.Frame();
        // After a frame each refused request has run only the last callback, once each, and never
        // the start or close callback.
        Assert.Equal("mm", s);
    }

    [Fact]
    public void WatchedVideosSendThe3And5And7EventsOnceEach()
    {
        Boot();
        EventTrackingHelper.Sent.Clear();
        string n = "";
        // After each watch the count of sent events reads 0,0,1,1,2,2,3,3. So one event goes out
        // on the 3rd, 5th and 7th watch, and none after that.
        for (int i = 0; i < 8; i++)
        {
            AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.KeyGet);
            n += EventTrackingHelper.Sent.Count;
        }
        Assert.Equal("00112233", n);
        Assert.Equal(new[] { 3, 5, 7 }.Select(k => "TrackEvent watchrewarded_" + k + "times"), EventTrackingHelper.Sent);
    }

    [Fact]
    public void AdClicks1To3AreTrackedOthersOnlyLogged()
    {
        Boot();
        RenveVanHelper.Sent.Clear();
        EventTrackingHelper.Sent.Clear();
        // Ad types 0 through 4 are clicked, but only 1 to 3 add a line to either list.
        for (int c = 0; c < 5; c++)
        {
            WJUtils.ClickAd(c);
        }
        Assert.Equal(new[] { "banner", "inter", "rewarded" }.Select(k => "TrackEvent click " + k), EventTrackingHelper.Sent);
        // The first word of each line is dropped. The banner line keeps three fields and the
        // others keep two.
        Assert.Equal(new[] { "banner 4 1", "interstitial 4", "rewardedVideo 4" }, RenveVanHelper.Sent.Select((e, i) => string.Join(" ", e.Split(' ').Skip(1).Take(i > 0 ? 2 : 3))));
    }
}
