/*
 * Checks ads, analytics and rating by loading scenes or calling singletons, then reading back the
 * Android calls that AndroidJavaObject records. Each test first writes its remote parameter
 * strings into AndroidJavaObject.RemoteParams and only then loads a scene or reads UmengParams, so
 * the parsed values match those strings. Banner and interstitial choices come from the
 * in_app_banner_ctrl key. Win counts recorded through DataStatistics decide the rate box and the
 * interstitials. Analytics are checked as the exact method and argument strings the Android side
 * receives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Ads by the remote parameters, analytics events and level keys, rating.</summary>
public class AdTests : GameTest
{
    /// <summary>
    /// Counts every recorded call with exactly this method name since the test began or since the
    /// log was last cleared, so callers compare counts taken before and after an action.
    /// </summary>
    static int Count(string method) => AndroidJavaObject.Calls.Count(c => c.method == method);

    [Theory] // AdSdk initialises itself, so the activity is called
    [InlineData("", false, "showBanner")]
    [InlineData("{show_type=0}", false, "hideBanner")]
    [InlineData("{show_type=2}", false, "hideBanner")]
    [InlineData("{show_type=2}", true, "showBanner")]
    [InlineData("{show_type=3}", false, "hideBanner")]
    public void MenuBanner_FollowsTheRemoteShowType(string param, bool rated, string call)
    {
        AndroidJavaObject.RemoteParams["in_app_banner_ctrl"] = param;
        // The rating is recorded before the scene loads because the banner call is checked
        // straight after LoadScene, with no step between.
        if (rated) Singleton<DataStatistics>.Instance.SetRated();
        EngineHost.LoadScene("MenuSence");
        // Single needs exactly one call ending in Banner, so the menu must show or hide the banner
        // once, never both. An empty string gives showBanner, show_type 0 and 3 hide it, and
        // show_type 2 shows it only after SetRated.
        Assert.Equal(call, AndroidJavaObject.Calls.Single(c => c.method.EndsWith("Banner")).method);
    }

    [Fact] // Remote parameters read from {key=value} pairs, malformed ones leaving the defaults
    public void RemoteParameters_ReadFromBracedPairs_MalformedOnesKeepDefaults()
    {
        // Text outside braces, a pair with no '=' and a pair with two '=' are all skipped. So
        // app_invite keeps its default of 1, and show_type, absent from both strings, keeps 1. The
        // second string shows that pairs may sit back to back.
        AndroidJavaObject.RemoteParams["notification_ctrl"] = "v2 {wake_type=5} {app_invite} {x=1=2}";
        AndroidJavaObject.RemoteParams["in_app_banner_ctrl"] = "{back_game=0}{pop_type=2}";
        UmengParams p = Singleton<UmengParams>.Instance;
        Assert.Equal((5, 1, 1, 0, 2), (p.wake_type, p.app_invite, p.show_type, p.back_game, p.pop_type));
    }

    [Fact] // A stray "}" before the pairs is skipped
    public void RemoteParameters_AStrayClosingBraceIsSkipped()
    {
        // The "}" and the x before the first "{" are passed over, and pop_type=2 is still read.
        AndroidJavaObject.RemoteParams["in_app_banner_ctrl"] = "}x{pop_type=2}";
        Assert.Equal(2, Singleton<UmengParams>.Instance.pop_type);
    }

    [Theory] // The interstitial of the pause dialog, "+" a pause that shows one
    [InlineData("{pop_type=2}", 0, "-+")]
    [InlineData("{pop_type=0}", 0, "--")]
    [InlineData("{pop_type=1}", 1, "--")]
    public void PausingABattle_ShowsAnInterstitialByPopType_NoneAfterTheFirstWin(string param, int wins, string expected)
    {
        AndroidJavaObject.RemoteParams["in_app_banner_ctrl"] = param;
        // Wins are recorded before the level loads. In the pop_type=1 row, a single win is enough
        // to keep both pauses free of interstitials.
        for (int i = 0; i < wins; i++) Singleton<DataStatistics>.Instance.WinBattle(Define.Mode.normal);
        EngineHost.LoadScene("Level_1");
        EngineHost.Run(1);
        string shown = "";
        foreach (char _ in expected)
        {
            // n is the Before count ahead of this pause. Each round ends with the Before and After
            // counts equal, so After still at n after 0.5 s means no interstitial has finished
            // yet. After above n by 1.1 s marks this pause with "+".
            int n = Count("showInterstitialBefore");
            Press(CtrlUIBattleScenceController.uiTopBar, "PauseBtn");
            Assert.True(CtrlUIBattleScenceController.uiPause.gameObject.activeSelf);
            EngineHost.Run(0.5f);
            Assert.Equal(n, Count("showInterstitialAfter"));
            EngineHost.Run(0.6f);
            // By 1.1 s every showInterstitialBefore has its After, so any interstitial from this
            // pause ends between 0.5 s and 1.1 s after the press.
            Assert.Equal(Count("showInterstitialBefore"), Count("showInterstitialAfter"));
            shown += Count("showInterstitialAfter") > n ? "+" : "-";
            Press(CtrlUIBattleScenceController.uiPause, "BackGameBtn");
            EngineHost.Step();
        }
        Assert.Equal(expected, shown);
    }

    [Fact]
    public void Analytics_LevelKeysPaddedToTwoDigits_EventsWithTheirParameters()
    {
        EngineHost.LoadScene("Level_1");
        EngineHost.Run(1);
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "startLevel" && (string)c.args[0] == "normal_01");
        // Clearing the log keeps the scene's own start-up calls out of the exact sequence compared
        // below.
        AndroidJavaObject.Calls.Clear();
        UmengStatistics.FinishLevel("hero", 12);
        UmengStatistics.FailLevel("survival", 123);
        UmengStatistics.OnEvent(UmengStatistics.vit_not_enough);
        UmengStatistics.OnEventParams(UmengStatistics.fb_message_give, "number", "3");
        // Each call is flattened to its method and arguments joined by spaces. 12 stays "12" and
        // 123 stays "123", so padding only raises single digits to two, as level 1 became "01"
        // above.
        Assert.Equal(new[] { "finishLevel hero_12", "failLevel survival_123", "onEvent vit_not_enough", "onEventParams fb_message_give number 3" },
            AndroidJavaObject.Calls.Select(c => c.method + " " + string.Join(" ", c.args)));
    }

    [Theory] // The box after the first win and every tenth
    [InlineData(2, false)]
    [InlineData(10, true)]
    public void RateBox_OnTheFirstAndEveryTenthWin(int wins, bool shown)
    {
        // IsShowRate looks only at the latest win count. After two wins it is false, although the
        // first win would have shown the box, and at ten it is true again.
        for (int i = 0; i < wins; i++) Singleton<DataStatistics>.Instance.WinBattle(Define.Mode.hero);
        Assert.Equal(shown, Singleton<RateController>.Instance.IsShowRate());
    }

    [Theory] // A rating is rewarded and recorded; the store opens above three stars
    [InlineData(4, 1)]
    [InlineData(3, 0)]
    public void Rating_RewardsRecordsAndStopsTheBox_StoreAboveThreeStars(int stars, int store)
    {
        RateController rate = Singleton<RateController>.Instance;
        Singleton<DataStatistics>.Instance.WinBattle(Define.Mode.normal);
        Assert.True(rate.IsShowRate());
        rate.Rate(stars);
        // The box stays off after Rate, even though one win had just made IsShowRate true.
        Assert.False(rate.IsShowRate());
        Assert.Equal(store, Count("showRate"));
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "onEventParams" && c.args.SequenceEqual(new object[] { "rate_stars_num", "star", stars.ToString() }));
        // Exactly one reward message is queued, with data "2", for either star count.
        Assert.Single(Singleton<DataMessage>.Instance.GetListGetMessage(), m => m.message == "Rate game reward" && m.data == "2");
    }
}
