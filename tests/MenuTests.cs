/*
 * Covers the main menu scene through its controller, aliased M, whose static fields hold each
 * dialog. Play gives the shared steps: loading MenuSence and letting it settle, logging in through
 * FB.Graph filled with chosen invitable friends, and opening the normal level menu. Tests then
 * press buttons by name through GameTest.Press, feed Escape through Input and step EngineHost.
 * After that they check which dialogs are active and which battle mode DataBattleMode holds.
 * Several tests call Restart to confirm that saved settings and one-time prompts persist.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using M = CtrlMenuUIController;

/// <summary>
/// Shared steps used by both test classes; every method drives the real scene rather than setting
/// data directly.
/// </summary>
static class Play
{
    /// <summary>
    /// Half a second lets the menu finish opening before tests inspect it.
    /// </summary>
    public static void Menu() { EngineHost.LoadScene("MenuSence"); EngineHost.Run(0.5f); }

    /// <summary>
    /// Checks activeSelf, so a dialog counts as shown even if a parent is hidden.
    /// </summary>
    public static bool Shown(Component c) => c.gameObject.activeSelf;

    /// <summary>Logs in through the game with the given invitable friends (id, picture URL).</summary>
    public static void Login(params (string id, string picture)[] invitable)
    {
        // Login reads the signed-in user and invitable friends from FB.Graph, so both are filled
        // before LoginFacebook is called; two frames then let the login finish.
        FB.Graph.Me = new GraphUser("me", "Me", "");
        foreach (var f in invitable) FB.Graph.Invitable.Add(new GraphUser(f.id, f.id, f.picture));
        Singleton<DataUser>.Instance.LoginFacebook(null);
        EngineHost.Step(2);
    }

    public static UIMission[] OpenLevelMenu()
    {
        // Pressing the normal mode button and waiting half a second opens the level menu; its
        // tiles are read from the grid in display order.
        GameTest.Press(M.uiMainMenu, "NormalBtn");
        EngineHost.Run(0.5f);
        return M.uiLevelMenu.grid.GetComponentsInChildren<UIMission>();
    }
}

public class MenuTests : GameTest
{
    /// <summary>
    /// Music is the SoundManager's own AudioSource.
    /// </summary>
    static AudioSource Music() => Singleton<SoundManager>.Instance.GetComponent<AudioSource>();

    [Fact]
    public void MenuStartShowsTheMainMenuOnlyWithBannerMusicAndFirstPlayGuides()
    {
        Play.Menu();
        Assert.True(Play.Shown(M.uiMainMenu));
        // Every other dialog must start hidden and sit directly under the Canvas.
        UIDialog[] closed = { M.uiOption, M.uiLevelMenu, M.uiTip600_LoginTipB, M.uiTip600_Invite, M.uITip600_GiveStr,
            M.uiTip600_AskStr, M.uiTip600_Message, M.uiTip500_Ny, M.uiTip500_NyLogout, M.uiTip600_GetStrTips,
            M.uiTip600_LoginTipA, M.uiTip600_ModeLock, M.uiTip600_GuestToLogin, M.uiTipFloatSucceed,
            M.uiTipBoxLoginSucceed, M.ui_Guide_MainMenu, M.ui_Guide_LevelMenu, M.ui_Loading };
        Assert.All(closed, d => Assert.False(Play.Shown(d)));
        Assert.All(closed, d => Assert.Equal("Canvas", d.transform.parent.name));
        // The Android bridge records its calls, so the banner request is checked by method name.
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "showBanner");
        Assert.True(Music().isPlaying && Music().loop && !Music().mute);
        Assert.Equal("MenuSence", Singleton<DataPresentSenceName>.Instance.GetPresentSenceName());

        // Completing level 1 before a restart ends the first-play state, so neither guide is
        // present after the next menu load.
        Singleton<DataLevel>.Instance.SetData("1", true, 100, 3);
        Restart();
        Play.Menu();
        Assert.True(M.ui_Guide_MainMenu == null && M.ui_Guide_LevelMenu == null);
    }

    [Fact]
    public void OptionsTogglesAreSavedAndApplied()
    {
        Play.Menu();
        UIOptions o = M.uiOption;
        o.Show();
        // Turning all four toggles off applies at once: music mutes and each OFF marker shows,
        // while the left-hand toggle hides its ON marker instead.
        o.mMusic.isOn = o.mSound.isOn = o.mVibrate.isOn = o.mLeftHand.isOn = false;
        Assert.True(Music().mute);
        Assert.True(o.mMusicOFF.activeSelf && o.mSoundOFF.activeSelf && o.mVibrateOFF.activeSelf && !o.mLeftHandON.activeSelf);

        // After a restart, the choices come back from saved settings.
        Restart();
        Play.Menu();
        Assert.True(Music().mute);
        M.uiOption.Show();
        Assert.False(M.uiOption.mMusic.isOn || M.uiOption.mSound.isOn || M.uiOption.mVibrate.isOn || M.uiOption.mLeftHand.isOn);

        EngineHost.LoadScene("Level_1");
        EngineHost.Step(3);
        TankAbstracts player = CtrlGameController.gGameController.GetPlayer();
        // In a level, sound off keeps the tank's audio from playing on awake and disables audio on
        // pooled effects.
        Assert.All(player.GetComponentsInChildren<AudioSource>(), a => Assert.False(a.playOnAwake));
        SelfDestroyParticle hit = Singleton<WidgetPool>.Instance.GetPartical("Hit");
        hit.SetActive(true);
        hit.Play();
        Assert.False(hit.GetComponentInChildren<AudioSource>().enabled);
        // Damage vibrates only when vibration is on. Turning it on in the battle options takes
        // effect for the next hit, so the count goes from 0 to 1.
        player.ReduceHP(1);
        Assert.Equal(0, Handheld.vibrateCount);
        CtrlUIBattleScenceController.uiOptions.Show();
        CtrlUIBattleScenceController.uiOptions.mVibrate.isOn = true;
        player.ReduceHP(1);
        Assert.Equal(1, Handheld.vibrateCount);
    }

    [Fact]
    public void LevelMenuShowsTilesByStateAndAClickSpendsStaminaAndLoadsTheLevel()
    {
        Singleton<DataLevel>.Instance.SetData("1", true, 100, 2);
        Singleton<DataLevel>.Instance.SetData("2", true, 0, 0);
        // Opening the menu through the normal button resets the saved hero mode to normal.
        Singleton<DataBattleMode>.Instance.SetBattleModeData(Define.Mode.hero);
        Play.Menu();
        UIMission[] tiles = Play.OpenLevelMenu();
        Assert.Equal(Define.Mode.normal, Singleton<DataBattleMode>.Instance.GetBattleModeData().mode);
        Assert.True(!Play.Shown(M.uiMainMenu) && Play.Shown(M.uiLevelMenu));
        Assert.Equal(10, tiles.Length);
        // Tile states follow the saved data: level 1 is complete with 2 stars, level 2 is unlocked
        // and undone, and level 3 is locked with its press highlight off.
        Assert.True(tiles[0].uiComplete.activeSelf);
        Assert.Equal(2, tiles[0].uiStars.Count(s => s.activeSelf));
        Assert.True(tiles[1].uiUndone.activeSelf && !tiles[1].uiNotOpen.activeSelf && !tiles[1].uiComplete.activeSelf);
        Assert.True(tiles[2].uiNotOpen.activeSelf);
        Assert.False(tiles[2].uiPressLight.GetComponent<UnityEngine.UI.Image>().enabled);

        // A locked tile does nothing: stamina stays at 10 and the scene does not change.
        Press(tiles[2]);
        EngineHost.Run(0.5f);
        Assert.Equal(10, Singleton<DataUser>.Instance.vitality);
        Assert.Equal("MenuSence", SceneManager.GetActiveScene().name);

        // An open tile spends one stamina at once, before the half-second wait that loads Level_2.
        Press(tiles[1]);
        Assert.Equal(9, Singleton<DataUser>.Instance.vitality);
        EngineHost.Run(0.5f);
        Assert.Equal("Level_2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithNoStaminaATileShowsTheStaminaTipAndBackClosesItThenTheLevelMenu()
    {
        Play.Menu();
        // Eleven cuts from 10 still end at 0, so cutting at zero does not go negative.
        for (int i = 0; i < 11; i++) Singleton<DataUser>.Instance.CutVitality();
        Assert.Equal(0, Singleton<DataUser>.Instance.vitality);
        Press(Play.OpenLevelMenu()[0]);
        EngineHost.Run(0.5f);
        // With no stamina, the tile opens the stamina tip instead of the loading screen.
        Assert.True(Play.Shown(M.uiTip500_Ny));
        Assert.False(Play.Shown(M.ui_Loading));
        // Each Escape closes only the top dialog: first the tip, then the level menu, which needs
        // two frames to bring back the main menu.
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step();
        Assert.Equal(new UIDialog[] { M.uiLevelMenu }, OpenDialogs());
        Assert.Equal("MenuSence", SceneManager.GetActiveScene().name);
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step(2);
        Assert.Equal(new UIDialog[] { M.uiMainMenu }, OpenDialogs());
    }

    [Theory]
    [InlineData(false, false, "LoginBtn")]
    [InlineData(true, true, "InviteBtn")]
    [InlineData(true, false, "AskForBtn")]
    public void StaminaTipsOfferLoginInviteOrAskAndRouteThere(bool login, bool invitable, string button)
    {
        Play.Menu();
        Singleton<DataUser>.Instance.CutVitality();
        // One cut leaves 9 stamina. Each case maps to one visible button: not logged in shows
        // Login, logged in with an invitable friend shows Invite, and logged in with none shows
        // Ask.
        if (login) Play.Login(invitable ? new[] { ("f1", "") } : new (string, string)[0]);
        UITip600_GetStrTips tip = M.uiTip600_GetStrTips;
        Press(M.uiMainMenu, "GetStrBtn");
        Assert.Equal(new[] { button }, new[] { tip.mInviteBtn, tip.mAskForBtn, tip.mLoginBtn }.Where(b => b.activeSelf).Select(b => b.name));
        // The current stamina, 9, is expected between '>' and '<' in the login text.
        Assert.Contains(">9<", tip.StrNumLogin.text);
        if (!login)
        {
            // Login from the tip is prepared with a friend to invite, so it leads straight to the
            // invite dialog.
            FB.Graph.Me = new GraphUser("me", "Me", "");
            FB.Graph.Invitable.Add(new GraphUser("f1", "f1", ""));
            Press(tip, "LoginBtn");
            Assert.True(Play.Shown(M.uiTip600_Invite));
            return;
        }

        // The chosen button closes the tip and opens the matching dialog. After that dialog is
        // closed, the Ny tip's GetNowBtn reaches the same one.
        Press(tip, button);
        EngineHost.Run(0.5f);
        UIDialog target = invitable ? M.uiTip600_Invite : M.uiTip600_AskStr;
        Assert.True(!Play.Shown(tip) && Play.Shown(target));
        target.Close(false, null, true);
        M.uiTip500_Ny.Show();
        Press(M.uiTip500_Ny, "GetNowBtn");
        Assert.True(!Play.Shown(M.uiTip500_Ny) && Play.Shown(target));
    }

    [Fact]
    public void HeroAndSurvivalOpenTheirLevelMenus_SurvivalOnlyAfterTheFirstLogin_WhichTheMenuAnnounces()
    {
        Play.Menu();
        // Hero is open from the start and switches the mode before showing the level menu.
        Press(M.uiMainMenu, "HeroBtn");
        EngineHost.Run(0.5f);
        Assert.Equal(Define.Mode.hero, Singleton<DataBattleMode>.Instance.GetBattleModeData().mode);
        Assert.True(!Play.Shown(M.uiMainMenu) && Play.Shown(M.uiLevelMenu));

        Play.Menu();
        // Survival is locked before the first login: the lock tip opens over the main menu and the
        // mode stays hero.
        Press(M.uiMainMenu, "SurvivalBtn");
        Assert.True(Play.Shown(M.uiTip600_ModeLock) && Play.Shown(M.uiMainMenu));
        Assert.Equal(Define.Mode.hero, Singleton<DataBattleMode>.Instance.GetBattleModeData().mode);

        // The first menu load after logging in announces survival. Play Now from that announcement
        // selects survival and shows its 5 levels, and later loads do not announce it again.
        Play.Login();
        Play.Menu();
        Assert.True(Play.Shown(M.uiTip600_GetNewMode) && M.uiTip600_GetNewMode.uiSurvivalBoxGo.activeSelf);
        M.uiTip600_GetNewMode.uiPlayNowBtn.onClick.Invoke();
        EngineHost.Run(0.5f);
        Assert.Equal(Define.Mode.survival, Singleton<DataBattleMode>.Instance.GetBattleModeData().mode);
        Assert.True(!Play.Shown(M.uiMainMenu) && Play.Shown(M.uiLevelMenu) && !Play.Shown(M.uiTip600_GetNewMode));
        Assert.Equal(5, M.uiLevelMenu.grid.GetComponentsInChildren<UIMission>().Length);
        Play.Menu();
        Assert.False(Play.Shown(M.uiTip600_GetNewMode));
    }

    [Fact]
    public void MenuOptionsOpensAloneAndBackReturnsToTheMenu()
    {
        Play.Menu();
        // Options replaces the main menu rather than opening over it, so it is the only open
        // dialog; Escape brings back the main menu after two frames.
        Press(M.uiMainMenu, "OptionsBtn");
        EngineHost.Run(0.5f);
        Assert.Equal(new UIDialog[] { M.uiOption }, OpenDialogs());
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step(2);
        Assert.Equal(new UIDialog[] { M.uiMainMenu }, OpenDialogs());
    }

    [Fact]
    public void ModeLockPlayNowTakesHeroPlayersToNormalLevelsElseItOnlyCloses()
    {
        Singleton<DataBattleMode>.Instance.SetBattleModeData(Define.Mode.hero);
        Play.Menu();
        UITip600_ModelLock tip = M.uiTip600_ModeLock;
        tip.Show();
        // This first press comes before any SetMode call; the checks after the Escape show it
        // changed neither the mode nor the open menus.
        Press(tip, "PlayNowBtn");
        EngineHost.Run(0.5f);
        // With the mode set to Hero, Escape only closes the tip, while Play Now switches to normal
        // mode and opens the level menu.
        tip.SetMode("Hero");
        tip.Show();
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(!Play.Shown(tip) && Play.Shown(M.uiMainMenu) && !Play.Shown(M.uiLevelMenu));
        Assert.Equal(Define.Mode.hero, Singleton<DataBattleMode>.Instance.GetBattleModeData().mode);

        tip.Show();
        Press(tip, "PlayNowBtn");
        EngineHost.Run(0.5f);
        Assert.Equal(Define.Mode.normal, Singleton<DataBattleMode>.Instance.GetBattleModeData().mode);
        Assert.True(!Play.Shown(tip) && !Play.Shown(M.uiMainMenu) && Play.Shown(M.uiLevelMenu));
    }

    [Fact]
    public void NewModeTipShowsOnlyThatModesBoxAndPlayNowCallsBack()
    {
        Play.Menu();
        // A fresh tip is created under the scene's Canvas for this test.
        UITip600_GetNewMode tip = UIDialog.Create<UITip600_GetNewMode>(GameObject.Find("Canvas").transform);
        int calls = 0;
        tip.SetCallback(() => calls++);
        // Only the box for the set mode is active. Play Now calls the callback once and closes the
        // tip, while the close button closes it without calling back.
        tip.SetMode(Define.Mode.hero);
        tip.Show();
        Assert.True(tip.uiHeroBoxGo.activeSelf && !tip.uiSurvivalBoxGo.activeSelf);
        tip.uiPlayNowBtn.onClick.Invoke();
        EngineHost.Run(0.5f);
        Assert.Equal(1, calls);
        Assert.False(Play.Shown(tip));

        tip.SetMode(Define.Mode.survival);
        tip.Show();
        Assert.True(!tip.uiHeroBoxGo.activeSelf && tip.uiSurvivalBoxGo.activeSelf);
        tip.uiCloseBtn.onClick.Invoke();
        Assert.True(calls == 1 && !Play.Shown(tip));
    }
}
