/*
 * Drives the game through EngineHost to check the persistent data singletons and a few standalone
 * components. Most tests change state through DataUser, DataLevel and the other Singleton<T>
 * instances, then call Restart from GameTest to show what survives a reload from saved data. The
 * rest step frames to check timing: stamina recovery, pooled effects, particle cleanup and the FPS
 * counter. Play.Menu must run before anything that needs the menu scene's UI, such as the invite
 * dialog.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DataTests : GameTest
{
    /// <summary>
    /// Read through Singleton on every access, so code after Restart sees whatever instance is
    /// current rather than one captured earlier.
    /// </summary>
    static DataUser User => Singleton<DataUser>.Instance;
    static DataLevel Levels => Singleton<DataLevel>.Instance;

    // The part of a point already waited is kept.
    [Fact]
    public void StaminaIsSpentRefilledEvery600sCountedDownAndCappedAt10()
    {
        Play.Menu();
        // Three cuts from the full 10 leave 7 and start the recovery clock, which start records.
        for (int i = 0; i < 3; i++) User.CutVitality();
        Assert.Equal(7, User.vitality);
        int start = User.recoverBeginTime;
        EngineHost.Run(0.6f);
        // Two answers are accepted because running 0.6 s can tick the countdown by one second.
        Assert.Contains(User.GetCountDownTime(), new[] { "10:00", "09:59" });

        // Moving the clock back 1500 s gives 2 full 600 s periods, so 2 points are added (7 to 9).
        // The 300 s left over stays counted, so the begin time moves forward only 1200 s, ending
        // at start - 300 with 300 s left on the countdown.
        User.recoverBeginTime -= 1500;
        EngineHost.Run(0.6f);
        Assert.Equal(9, User.vitality);
        Assert.Equal(start - 300, User.recoverBeginTime);
        Assert.Contains(User.GetCountDownTime(), new[] { "05:00", "04:59" });

        // A further 3000 s would give more than the 1 point still missing, so stamina stops at 10,
        // the begin time resets to 0 and the countdown text is empty.
        User.recoverBeginTime -= 3000;
        EngineHost.Run(0.6f);
        Assert.Equal(10, User.vitality);
        Assert.Equal(0, User.recoverBeginTime);
        Assert.Equal("", User.GetCountDownTime());
    }

    [Fact]
    public void ProgressStatisticsModeSceneAndSettingsAreKeptAcrossARestart()
    {
        Play.Menu();
        Singleton<DataBattleMode>.Instance.SetBattleModeData(Define.Mode.hero);
        Singleton<DataSetting>.Instance.SetSettingData(new Setting(false, true, false, true));
        EngineHost.LoadScene("Level_2");
        EngineHost.Step(2);
        // Index 1 in the level list read below is level "2", saved here with score 120 and rank 3.
        Levels.SetData("2", true, 120, 3);
        Singleton<DataStatistics>.Instance.WinBattle(Define.Mode.hero);

        // Restart reloads everything from saved data, so each assert below checks what was
        // persisted, including the scene name recorded when Level_2 loaded.
        Restart();
        Level level = Levels.GetLevelList()[1];
        Assert.Equal(10, Levels.GetLevelList().Count);
        Assert.True(level.NormalUnLock && level.maxScore == 120 && level.maxRank == 3);
        DataStatistics stats = Singleton<DataStatistics>.Instance;
        Assert.True(stats.playTimes == 1 && stats.IsFirstWin() && !stats.IsFirstPlay());
        Assert.Equal(Define.Mode.hero, Singleton<DataBattleMode>.Instance.GetBattleModeData().mode);
        Assert.Equal("Level_2", Singleton<DataPresentSenceName>.Instance.GetPresentSenceName());
        Setting s = Singleton<DataSetting>.Instance.GetSettingData();
        Assert.True(!s.BGAudio && s.ParticalAudio && !s.GamePadInLeft && s.Vibrate);
    }

    // Scores 100, 50, 80 keep 100 as the best and 80 as the last.
    [Theory]
    [InlineData(Define.Mode.normal)]
    [InlineData(Define.Mode.hero)]
    [InlineData(Define.Mode.survival)]
    public void BestScoreNeverFalls(Define.Mode mode)
    {
        foreach (int score in new[] { 100, 50, 80 })
        {
            // Rank is score / 40 in integer division: 100, 50 and 80 give 2, 1 and 2, so the
            // expected tuple (100, 2, 80) is the best score, its rank and the last score.
            if (mode == Define.Mode.normal) Levels.SetData("1", true, score, score / 40);
            else if (mode == Define.Mode.hero) Levels.SetHeroData("1", true, score, score / 40);
            else Levels.SetSurvivalData("1", true, score / 10, score / 40, score, score);
        }
        Level l = Levels.GetLevelList()[0];
        var got = mode == Define.Mode.normal ? (l.maxScore, l.maxRank, l.Score)
            : mode == Define.Mode.hero ? (l.maxHeroScore, l.maxHeroRank, l.HeroScore)
            : (l.maxSurvivalScore, l.maxRemainHP, l.SurvivalScore);
        Assert.Equal((100, 2, 80), got);
    }

    [Fact]
    public void ABrokenUserSaveStartsAgainOnFullStamina()
    {
        // Unparsable text under the DataUser key must not block startup; user data falls back to
        // full stamina with no recovery clock running.
        PlayerPrefs.SetString("DataUser", "{broken");
        PlayerPrefs.Save();
        Restart();
        Assert.Equal(10, User.vitality);
        Assert.Equal(0, User.recoverBeginTime);
    }

    // After a restart the cached avatar is shown.
    [Fact]
    public void FriendsAvatarsAreDownloadedCachedAndShownAfterARestart()
    {
        // A fresh directory named by a dashless Guid keeps runs from sharing files.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string png = Path.Combine(dir, "a.png");
        // The texture loaded from these bytes is later expected to be 3 pixels wide.
        File.WriteAllBytes(png, new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 });
        // Both pictures are file URIs; the second names a file that is never written, so its
        // download fails.
        string url = new Uri(png).AbsoluteUri, missing = new Uri(Path.Combine(dir, "none.png")).AbsoluteUri;

        Image[] avatars = InviteAvatars(url, missing);
        Assert.Equal(3, avatars[0].sprite.texture.width);
        Assert.Null(avatars[1].sprite);

        // Deleting the source before restarting means the avatar shown afterwards can only come
        // from the cache.
        File.Delete(png);
        Restart();
        Assert.Equal(3, InviteAvatars(url, missing)[0].sprite.texture.width);
    }

    /// <summary>
    /// Logs in with one invitable friend per picture, with ids f0, f1 and so on, then builds the
    /// invite list and returns each item's image in child order. Callers take that order to follow
    /// the picture order.
    /// </summary>
    static Image[] InviteAvatars(params string[] pictures)
    {
        Play.Menu();
        Play.Login(pictures.Select((p, i) => ("f" + i, p)).ToArray());
        CtrlMenuUIController.uiTip600_Invite.Show();
        CtrlMenuUIController.uiTip600_Invite.CreatInvitableFriendsItem();
        return Array.ConvertAll(CtrlMenuUIController.uiTip600_Invite.GetComponentsInChildren<UIFirendsItemAskStr>(), i => i.img);
    }

    [Fact]
    public void FpsCounterShowsTheFrameRateAndWithoutATextSwitchesOff()
    {
        EngineHost.LoadScene("Level_1");
        EngineHost.Run(1);
        // After one second of frames the FPS object's Text is expected to read 50.00, shown with
        // two decimals.
        Assert.Equal("50.00", GameObject.Find("FPS").GetComponent<Text>().text);
        // With no Text on its object, the counter turns itself off after one frame.
        Fps bare = new GameObject("Bare").AddComponent<Fps>();
        EngineHost.Step();
        Assert.False(bare.enabled);
    }

    [Fact]
    public void AnEffectWaitsOutAPauseThenCallsBackAndIsReused()
    {
        SelfDestroyParticle hit = Singleton<WidgetPool>.Instance.GetPartical("Hit");
        int calls = 0;
        hit.SetCallback(() => calls++);
        hit.SetActive(true);
        hit.Play();
        // While paused, the effect stays active and its callback stays unfired even after 1 s.
        // After resume, two frames finish it: it deactivates, and the pool hands back the same
        // instance.
        hit.OnPause();
        EngineHost.Run(1);
        Assert.True(hit.gameObject.activeSelf && calls == 0);
        hit.OnResume();
        EngineHost.Step(2);
        Assert.True(!hit.gameObject.activeSelf && calls == 1);
        Assert.Same(hit, Singleton<WidgetPool>.Instance.GetPartical("Hit"));
    }

    [Fact]
    public void AParticleObjectIsDestroyedOnceItsSystemsStop()
    {
        GameObject go = new GameObject("Smoke");
        go.AddComponent<ParticleAutoDestruction>();
        GameObject child = new GameObject("Particle");
        child.transform.SetParent(go.transform);
        // With a 0.5 s system, the object survives 0.3 s and is gone by 0.6 s; go == null relies
        // on Unity's equality for destroyed objects.
        child.AddComponent<ParticleSystem>().duration = 0.5f;
        EngineHost.Run(0.3f);
        Assert.True(go != null);
        EngineHost.Run(0.3f);
        Assert.True(go == null);
    }

    [Fact]
    public void DraggingMovesTheObjectItselfWhenNoTargetIsSet()
    {
        GameObject go = new GameObject("Panel", typeof(RectTransform));
        uTools.uDragObject drag = go.AddComponent<uTools.uDragObject>();
        // Deltas add up: (3, 4) then (1, 1) move the local position to (4, 5), and target is
        // filled in with the object's own transform.
        drag.OnDrag(new PointerEventData { delta = new Vector2(3, 4) });
        drag.OnDrag(new PointerEventData { delta = new Vector2(1, 1) });
        Assert.Same(go.transform, drag.target);
        Assert.True(go.transform.localPosition.x == 4 && go.transform.localPosition.y == 5);
    }

    [Fact]
    public void OnlyTheRatingRewardHasLocalizedText()
    {
        Assert.Contains("2 powers", Localization.GetLocalizedString(Localization.COMMENT_REWARD));
        // Any key other than the rating reward gives an empty string.
        Assert.Equal("", Localization.GetLocalizedString("OTHER"));
    }

    [Fact]
    public void MessengerListenersOutliveASceneLoadButNotARestart()
    {
        int calls = 0;
        // The listener fires once, for the broadcast after the scene load. Restart removes it, so
        // the second broadcast adds nothing.
        Messenger.AddListener("MSG_Test", () => calls++);
        Play.Menu();
        Messenger.Broadcast("MSG_Test");
        Restart();
        Messenger.Broadcast("MSG_Test");
        Assert.Equal(1, calls);
    }
}
