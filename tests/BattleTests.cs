/*
 * Plays whole battle levels through the test host and checks tanks, shells, enemy AI, scoring,
 * saved level records and the battle dialogs. Begin sets the mode, loads the level, places the
 * enemies and can swap the player's shell, and most tests start through it. Taps become screen
 * touches that the straight-down camera maps back onto world points. Shells and enemies are looked
 * up afresh in the scene each time rather than held, because pooled shells are reused and killed
 * tanks leave. Several tests read private fields by reflection, so renaming those fields breaks
 * them.
 */
using System.Linq;
using System.Reflection;
using ControlFreak2;
using UnityEngine;
using Xunit;

/// <summary>Level_n: player at (0,0,-8), camera 20 above it, Crystal at (0,0,-14), stones at (±6,1,2).</summary>
public class BattleTests : GameTest
{
    static CtrlGameController Game => CtrlGameController.gGameController;
    static UITopBar TopBar => CtrlUIBattleScenceController.uiTopBar;
    static readonly Vector3 Far = new Vector3(500, 0, 500);

    // Loads Level_n in the mode; between the tanks' making and their Init the player's shell may be
    // set, and the enemies are put at the points given, the rest out of anyone's reach.
    static TankAbstracts Begin(int level, string shell = null, Define.Mode mode = Define.Mode.normal, params Vector3[] enemyAt)
    {
        // The mode is stored before the scene loads, so the level starts in that mode; the hero
        // test sees its extra enemy HP right after Begin.
        Singleton<DataBattleMode>.Instance.SetBattleModeData(mode);
        EngineHost.LoadScene("Level_" + level);
        EngineHost.Step(1);
        EnemyTank[] enemies = Object.FindObjectsOfType<EnemyTank>();
        // Positions go out in FindObjectsOfType order, so enemyAt[i] lands on whichever tank comes
        // i-th. Tests that care which tank is which pick it afterwards by type or by index.
        for (int i = 0; i < enemies.Length; i++)
            enemies[i].SetPosition(i < enemyAt.Length ? enemyAt[i] : Far);
        if (shell != null)
            Game.GetPlayer().SetShell(shell);
        EngineHost.Step(1);
        return Game.GetPlayer();
    }

    static EnemyTank[] Enemies => Object.FindObjectsOfType<EnemyTank>();
    static Shell[] Flying(Define.Side side) => Object.FindObjectsOfType<Shell>().Where(s => s.mSide == side).ToArray();
    /// <summary>
    /// Yaw in whole degrees from Atan2(x, z), so +z is 0 and +x is 90, sorted ascending. From the
    /// player at (0,0,-8), a tap at (4,0,-4) gives the direction (4,0,4), which is 45.
    /// </summary>
    static float[] Yaws(Define.Side side) => Flying(side).Select(s => System.MathF.Round(Mathf.Atan2(s.transform.forward.x, s.transform.forward.z) * Mathf.Rad2Deg)).OrderBy(y => y).ToArray();
    static bool Shown(UIDialog d) => d.gameObject.activeSelf;
    static Crystal TheCrystal => Object.FindObjectOfType<Crystal>();
    /// <summary>
    /// Level ids start at 1, so level n is entry n-1 of the saved list.
    /// </summary>
    static Level Saved(int id) => Singleton<DataLevel>.Instance.GetLevelList()[id - 1];

    // A tap ending over the world point (the camera looks straight down), then the frame that fires.
    static void Tap(Vector3 p)
    {
        Vector3 c = Camera.main.transform.position;
        // 100 pixels per world unit, measured from the screen point (640, 360) under the camera.
        // With the camera over (0,·,-8), a tap at (4,0,-4) becomes the touch (1040, 760).
        Input.AddTouch(new Vector2(640 + (p.x - c.x) * 100, 360 + (p.z - c.z) * 100), TouchPhase.Ended);
        EngineHost.Step(2);
    }

    static void StepUntil(System.Func<bool> done, float seconds)
    {
        // Stops when done holds or after at most seconds / Time.fixedDeltaTime steps. A timeout is
        // silent, so callers assert the outcome themselves.
        for (int i = 0; i < seconds / Time.fixedDeltaTime && !done(); i++)
            EngineHost.Step(1);
    }

    [Fact]
    public void BattleStartsWithTheTanksReadyAndTheTopBarShown()
    {
        EngineHost.LoadScene("Level_1");
        EngineHost.Run(0.5f);
        Assert.False(Shown(CtrlUIBattleScenceController.ui_Loading));
        Assert.True(Shown(TopBar));
        Assert.False(Shown(CtrlUIBattleScenceController.uiMissionField) || Shown(CtrlUIBattleScenceController.uiMissionComplete));
        Assert.True(Game.GetIsPlaying());
        // Both Level_1 enemies are alive at the start, and one play is counted below.
        Assert.Equal(2, Game.GetmEnemyExistNum());
        Assert.True(Game.GetPlayer().CanFire());
        Assert.True(TopBar.mHP1.gameObject.activeSelf && TopBar.mNormal.gameObject.activeSelf);
        Assert.False(TopBar.mSurvivalInfo.activeSelf);
        Assert.Equal(1, Singleton<DataStatistics>.Instance.playTimes);
    }

    // A straight stick used to leave the tank standing.
    [Theory]
    [InlineData(1, 1f, 0f, 0f, 1f)]          // Player, stick straight up: +z
    [InlineData(4, 0f, 1f, 1f, 0f)]          // PlayerLV2, straight right: +x
    [InlineData(7, 0.1f, -0.1f, -0.566f, 0.566f)] // PlayerLv3, a light push up-left at 0.8 speed
    public void StickDrivesThePlayersTankAndTheCameraFollows(int level, float v, float h, float dx, float dz)
    {
        TankAbstracts tank = Begin(level);
        Vector3 from = tank.transform.position;
        CF2Input.SetAxis("Vertical", v);
        CF2Input.SetAxis("Horizontal", h);
        // Ten steps after the axes are set. Rows 1 and 2 cover one unit. Row 3, with its stick
        // pushed only 0.1, covers 0.8 units along the diagonal, 0.8 × 0.7071 ≈ 0.566 on each axis.
        EngineHost.Step(10);
        Vector3 moved = tank.transform.position - from;
        Assert.Equal(dx, moved.x, 2);
        Assert.Equal(dz, moved.z, 2);
        // Assert.Equal goes through Vector3.Equals, which compares exactly, unlike ==, so the
        // camera must sit exactly 20 above the tank.
        Assert.Equal(tank.transform.position + new Vector3(0, 20, 0), Camera.main.transform.position);
        Assert.Equal(3, Game.GetPlayerHP());
    }

    [Fact]
    public void TapFiresAShellTowardTheTappedPoint()
    {
        Begin(1);
        Tap(new Vector3(4, 0, -4));
        Shell shell = Assert.Single(Flying(Define.Side.player));
        Vector3 from = shell.transform.position;
        // Five steps move the shell 1.5 units along the 45° line, 1.06 on each of x and z.
        EngineHost.Step(5);
        Vector3 d = shell.transform.position - from;
        Assert.Equal(1.5f * 0.7071f, d.x, 2);
        Assert.Equal(1.5f * 0.7071f, d.z, 2);

        // A tap straight ahead turns the turret back (it stayed diagonal when both axes had to move).
        Tap(new Vector3(0, 0, -3));
        // The first shell is still flying, so the new one is picked out by excluding it.
        Shell ahead = Flying(Define.Side.player).Single(s => s != shell);
        Assert.Equal(0, ahead.transform.forward.x, 2);
    }

    [Fact]
    public void TripleShellTankFiresThreeShellsFiveDegreesApart()
    {
        Begin(1, "Shell_Triple_Player");
        Assert.True(TopBar.mThree.gameObject.activeSelf);
        Tap(new Vector3(4, 0, -4));
        // 45 is the aimed yaw, and the two outer shells sit 5 degrees to either side.
        Assert.Equal(new float[] { 40, 45, 50 }, Yaws(Define.Side.player));
    }

    // The enemy's triple volley spreads about its aim at the player too (the turn made at the
    // volley's start was undone before the shots went).
    [Fact]
    public void EnemyTripleShellFiresThreeShellsFiveDegreesApart()
    {
        // The second enemy at (6,0,-2) aims at the player at (0,0,-8) along (-6,0,-6), a yaw of
        // -135, so its volley reads -140, -135 and -130.
        Begin(2, null, Define.Mode.normal, Far, new Vector3(6, 0, -2));
        StepUntil(() => Flying(Define.Side.enemy).Length > 0, 2);
        Assert.Equal(new float[] { -140, -135, -130 }, Yaws(Define.Side.enemy));
    }

    [Fact]
    public void MagazineOfThreeEmptiesThenReloads()
    {
        Begin(1);
        for (int i = 0; i < 4; i++)
            Tap(new Vector3(4, 0, -4));
        // The fourth tap fires nothing, since the magazine is empty.
        Assert.Equal(3, Flying(Define.Side.player).Length);
        Assert.False(Game.GetPlayer().CanFire());
        EngineHost.Run(1);
        Tap(new Vector3(4, 0, -4));
        // The first three shells are still in flight after the one-second wait, so the count
        // reaches four.
        Assert.Equal(4, Flying(Define.Side.player).Length);
    }

    [Theory]
    [InlineData(false)] // over nothing: off the ground
    [InlineData(true)]  // the release of the on-screen fire button
    public void TapsThatDoNotAimDoNotFire(bool fireButton)
    {
        Begin(1);
        CF2Input.SetButtonUp("Fire1", fireButton);
        // x = 60 puts the tap far to the side of the player, while the fire-button row taps the
        // usual (4,0,-4).
        Tap(new Vector3(fireButton ? 4 : 60, 0, -4));
        Assert.Empty(Flying(Define.Side.player));
    }

    [Fact]
    public void ShellHitTakesOneHPShownOnTheHPBar()
    {
        Begin(2, null, Define.Mode.normal, Far, new Vector3(3, 0, -2));
        EnemyTank lv2 = Enemies.Single(e => e is EnemyLV2);
        Tap(new Vector3(3, 0, -2));
        EngineHost.Run(0.4f);
        Assert.Equal(1, lv2.GetHP());
        // The bar's x scale is HP over the maximum: the 1 HP left of 2 gives 0.5.
        Assert.Equal(0.5f, lv2.transHP.localScale.x);
        Assert.Empty(Flying(Define.Side.player));
    }

    // A normal shell bounces off the stone it starts in, a triple one dies there, a navigation one
    // passes through; the bounced one dies at the next stone.
    [Theory]
    [InlineData("Shell_Normal_Player", 1, -1)]
    [InlineData("Shell_Triple_Player", 0, 0)]
    [InlineData("Shell_Navigation_Player", 1, 1)]
    public void ShellsMeetStones(string shell, int flying, int heading)
    {
        TankAbstracts tank = Begin(1, shell);
        // The tank is moved beside the stone at (6,1,2), then one step settles it before the tap.
        tank.SetPosition(new Vector3(3.5f, 0, 2));
        EngineHost.Step(1);
        Tap(new Vector3(9.5f, 0, 2.05f));
        EngineHost.Step(10);
        Shell[] shells = Flying(Define.Side.player);
        Assert.Equal(flying, shells.Length);
        foreach (Shell s in shells)
            Assert.Equal(heading, System.MathF.Sign(s.transform.forward.x));
        // Within another second no player shell remains in any row.
        EngineHost.Run(1);
        Assert.Empty(Flying(Define.Side.player));
    }

    [Theory]
    [InlineData("Shell_AutoTurn_Player")]
    [InlineData("Shell_Following_Player")]
    public void SeekingShellTurnsOntoAnEnemyBesideTheAimPoint(string shell)
    {
        Begin(1, shell, Define.Mode.normal, new Vector3(3, 0, 4));
        // The straight line from (0,0,-8) through (0.5,0,-4) passes x = 1.5 at z = 4, 1.5 units
        // from the enemy at (3,0,4), so only a turning shell reaches it.
        Tap(new Vector3(0.5f, 0, -4));
        EngineHost.Run(0.8f);
        Assert.Equal(1, Game.GetmEnemyExistNum());
    }

    // The shell that killed the enemy is reloaded from the pool behind two fresh ones, which die
    // on a stone; fired again, it must find the other enemy, now on the other side.
    [Theory]
    [InlineData("Shell_AutoTurn_Player")]
    [InlineData("Shell_Following_Player")]
    public void AReusedSeekingShellSeeksAfresh(string shell)
    {
        Begin(1, shell, Define.Mode.normal, new Vector3(3, 0, 4));
        Tap(new Vector3(0.5f, 0, -4));
        // 1.2 s lets the first shell reach its enemy and lets the one-second reload seen in the
        // magazine test pass.
        EngineHost.Run(1.2f);
        Tap(new Vector3(6, 0, 2));
        Tap(new Vector3(6, 0, 2));
        Enemies[0].SetPosition(new Vector3(-3, 0, 4));
        Tap(new Vector3(0.5f, 0, -4));
        EngineHost.Run(0.8f);
        Assert.Equal(0, Game.GetmEnemyExistNum());
    }

    // A shell whose target is destroyed while it homes flies straight on.
    [Fact]
    public void FollowingShellFliesStraightOnOnceItsTargetIsDestroyed()
    {
        Begin(1, "Shell_Following_Player", Define.Mode.normal, new Vector3(3, 0, 4));
        Tap(new Vector3(0.5f, 0, -4));
        Shell shell = Flying(Define.Side.player).Single();
        // Reads the private mGetTarget flag by reflection. If the field is renamed, GetField gives
        // null and the lambda throws.
        FieldInfo locked = typeof(ShellFollowing).GetField("mGetTarget", BindingFlags.NonPublic | BindingFlags.Instance);
        StepUntil(() => (bool)locked.GetValue(shell), 1);
        // Taking all of the target's HP destroys it while the shell is locked on.
        Enemies[0].ReduceHP(Enemies[0].GetHP());
        EngineHost.Step(1);
        Vector3 heading = shell.transform.forward;
        EngineHost.Step(5);
        // Compared exactly through Equals, so any turn at all, however small, fails.
        Assert.Equal(heading, shell.transform.forward);
    }

    [Fact]
    public void NavigationShellTakesTwoHP()
    {
        Begin(9, null, Define.Mode.normal, new Vector3(0.5f, 0, 0));
        // The player starts with 3 HP, so one navigation hit leaves 1.
        EngineHost.Run(2.5f);
        Assert.Equal(1, Game.GetPlayerHP());
    }

    // The area damage used to throw on the crystal.
    [Fact]
    public void NavigationShellLandingBesideTheCrystalTakesOneHP()
    {
        Begin(1);
        Crystal crystal = Object.FindObjectOfType<Crystal>();
        // The shell is taken from the pool and fired by hand as an enemy shell, with no tank
        // behind it. It starts beside the crystal at (0,0,-14) and lands at (1.6,0,-10).
        Shell shell = Singleton<WidgetPool>.Instance.GetShell("Shell_Navigation");
        shell.SetFireTargetPosition(new Vector3(1.6f, 0, -10));
        shell.Init(new Vector3(1.6f, 0.4f, -14), Vector3.zero, 0, default(Color), Define.Side.enemy);
        shell.SetActive(true);
        EngineHost.Step(2);
        // The crystal starts with 10 HP, as the failure test shows.
        Assert.Equal(9, crystal.GetHP());
    }

    [Theory]
    [InlineData(Define.Mode.normal, 0.5f, -2f, false, 0.75f)] // nearer the player: half of 1.5 s
    [InlineData(Define.Mode.hero, 4f, -13.5f, true, 0.15f)]   // nearer the crystal: a tenth
    public void EnemyShootsTheNearerTargetAfterTheModesDelayAndMoves(Define.Mode mode, float x, float z, bool crystal, float delay)
    {
        // Row 1 is about 6.0 from the player at (0,0,-8) and 12.0 from the crystal at (0,0,-14).
        // Row 2 is 6.8 from the player and 4.0 from the crystal.
        Begin(1, null, mode, new Vector3(x, 0, z));
        EnemyTank enemy = Enemies[0];
        float start = Time.time;
        StepUntil(() => Flying(Define.Side.enemy).Length > 0, 2);
        // The window runs from 0.01 s early to 0.05 s late, allowing for whole fixed steps.
        Assert.InRange(Time.time - start, delay - 0.01f, delay + 0.05f);
        StepUntil(() => Game.GetPlayerHP() < 3 || TheCrystal.GetHP() < 10, 1);
        Assert.Equal(crystal ? 3 : 2, Game.GetPlayerHP());
        // Exactly one target loses 1 HP: the crystal in the hero row, the player in the normal
        // row.
        Assert.Equal(crystal ? 9 : 10, TheCrystal.GetHP());
        Vector3 at = enemy.transform.position;
        StepUntil(() => enemy.transform.position != at, 10);
        Assert.NotEqual(at, enemy.transform.position);
    }

    // Stones down-left and up-right of the enemy at (-4,0,4), another enemy down-right: it keeps to
    // up-left; with a third enemy there too, it stops.
    [Theory]
    [InlineData(false, -1)]
    [InlineData(true, 0)]
    public void EnemyKeepsToTheQuadrantNothingBlocks(bool allBlocked, int direction)
    {
        Begin(3, null, Define.Mode.normal, new Vector3(-4, 0, 4), new Vector3(-2, 0, 2), allBlocked ? new Vector3(-6, 0, 6) : Far);
        EnemyTank enemy = Enemies[0];
        // The choice is made once by hand instead of waiting for its timed run, so the field holds
        // just this decision.
        enemy.AIEnemyAndEnemyDistance();
        // Reads the private mAIMoveDirection by reflection and compares it boxed with the raw int,
        // -1 or 0.
        Assert.Equal(direction, typeof(EnemyTank).GetField("mAIMoveDirection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy));
    }

    // The enemy above with all four quadrants blocked: its choice once a second keeps it still.
    [Fact]
    public void EnemyBlockedOnAllSidesStaysPut()
    {
        Begin(3, null, Define.Mode.normal, new Vector3(-4, 0, 4), new Vector3(-2, 0, 2), new Vector3(-6, 0, 6));
        EnemyTank enemy = Enemies[0];
        EngineHost.Run(1.5f);
        // After 1.5 s, more than one timed choice, the position must still be exactly the start.
        Assert.Equal(new Vector3(-4, 0, 4), enemy.transform.position);
    }

    [Fact]
    public void ShootingBothEnemiesScoresShakesTheCameraAndWinsTheLevel()
    {
        TankAbstracts player = Begin(1, null, Define.Mode.normal, new Vector3(-3, 0, -3), new Vector3(3, 0, -3));
        Vector3 follow = player.transform.position + new Vector3(0, 20, 0);
        Tap(new Vector3(-3, 0, -3));
        Tap(new Vector3(3, 0, -3));
        StepUntil(() => Game.GetmEnemyExistNum() < 2, 1);
        // StepUntil stops at the first kill, so only that kill is counted here: 10 points.
        Assert.Equal(10, Game.GetScores());
        // == is the stub's approximate comparison. The explosion sits 0.5 above the killed tank's
        // spot.
        Assert.Contains(Object.FindObjectsOfType<SelfDestroyParticle>(), p => p.GetPrefabName() == "Explosion" && p.transform.position == new Vector3(-3, 0.5f, -3));
        // The camera is still shaking, so it is away from its place 20 above the player.
        Assert.NotEqual(follow, Camera.main.transform.position);
        StepUntil(() => !Game.GetIsPlaying(), 1);
        EngineHost.Run(0.5f);
        Assert.Equal(follow, Camera.main.transform.position);
        Assert.Equal("20", TopBar.mText_Score.text);
        Assert.True(Shown(CtrlUIBattleScenceController.uiMissionComplete));
        // Only the next level unlocks: Saved(2) opens and Saved(3) stays shut.
        Assert.Equal((20, 3), (Saved(1).maxScore, Saved(1).maxRank));
        Assert.True(Saved(2).NormalUnLock);
        Assert.False(Saved(3).NormalUnLock);
        Assert.Equal(1, Singleton<DataStatistics>.Instance.winTimes);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LosingTheTankOrTheCrystalShowsTheFailureScreenWhichARetryLeaves(bool crystal)
    {
        Begin(1);
        // The crystal row takes all 10 crystal HP and destroys it. The tank row leaves the crystal
        // at 6 and ends the battle by taking the player's 3 HP.
        TheCrystal.ReduceHP(crystal ? 10 : 4);
        if (!crystal)
            Game.GetPlayer().ReduceHP(3);
        EngineHost.Run(0.3f);
        Assert.False(Game.GetIsPlaying());
        Assert.True(Shown(TopBar));
        Assert.True(Shown(CtrlUIBattleScenceController.uiMissionField));
        Assert.False(Shown(CtrlUIBattleScenceController.uiMissionComplete));
        Assert.False(Saved(2).NormalUnLock);
        Assert.Equal(0, Singleton<DataStatistics>.Instance.winTimes);
        // A destroyed crystal is gone from the scene, so FindObjectOfType gives null; the one left
        // at 6 HP remains.
        Assert.Equal(crystal, TheCrystal == null);

        Press(TopBar, "PauseBtn");
        Press(CtrlUIBattleScenceController.uiPause, "RetryBtn");
        EngineHost.Run(0.5f);
        Assert.True(Game.GetIsPlaying());
        Assert.False(Shown(CtrlUIBattleScenceController.uiMissionField));
        // The retry brings back a full crystal at its starting point, whether the old one was
        // destroyed or only damaged.
        Assert.Equal((10, new Vector3(0, 0, -14)), (TheCrystal.GetHP(), TheCrystal.transform.position));
    }

    [Fact]
    public void SurvivalSendsEnemiesAgainUpToTheTotalAndSavesTheRun()
    {
        Begin(1, null, Define.Mode.survival);
        Assert.True(TopBar.mSurvivalInfo.activeSelf);
        int kills = 0;
        // kills < 10 only bounds the loop. The battle ending, checked by GetIsPlaying, is what
        // stops it, and kills must then be 6.
        while (Game.GetIsPlaying() && kills < 10)
        {
            // Each round shows two enemies against a total of six, so three rounds of killing both
            // end the run.
            Assert.Equal(("2", "6"), (TopBar.mNum.text, TopBar.mNumLimit.text));
            foreach (EnemyTank e in Enemies)
            {
                e.ReduceHP(e.GetHP());
                kills++;
            }
            // Three steps let the killed tanks go and the next pair arrive.
            EngineHost.Step(3);
        }
        Assert.Equal(6, kills);
        // 60 is 10 points for each of the six kills, and all 3 player HP are left.
        Assert.Equal((6, 3, 60), (Saved(1).KillNum, Saved(1).RemainHP, Saved(1).SurvivalScore));
        Assert.True(Saved(2).SurvivalUnLock);
        Assert.True(Shown(CtrlUIBattleScenceController.uiMissionComplete));
    }

    [Fact]
    public void HeroEnemiesHaveTwoMoreHPAndFasterShellsAndTheWinIsSavedAsHero()
    {
        Begin(1, null, Define.Mode.hero, new Vector3(0.5f, 0, -2));
        Assert.All(Enemies, e => Assert.Equal(3, e.GetHP()));
        StepUntil(() => Flying(Define.Side.enemy).Length > 0, 1);
        Shell shell = Flying(Define.Side.enemy)[0];
        Vector3 from = shell.transform.position;
        EngineHost.Step(1);
        // 0.35 units in one step, against 0.3 for the player's shell in the tap test (1.5 over
        // five steps).
        Assert.Equal(0.35f, Vector3.Distance(from, shell.transform.position), 3);
        foreach (EnemyTank e in Enemies)
            e.ReduceHP(3);
        EngineHost.Step(3);
        Assert.Equal(60, Saved(1).maxHeroScore);
        // The win is saved under the hero fields only; the normal unlock of level 2 stays false.
        Assert.True(Saved(2).HeroUnLock);
        Assert.False(Saved(2).NormalUnLock);
    }

    [Fact]
    public void BackKeyPausesTheBattleAndAgainResumesIt()
    {
        TankAbstracts tank = Begin(1);
        Tap(new Vector3(4, 0, -4));
        Shell shell = Flying(Define.Side.player)[0];
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step(1);
        Assert.True(Game.GetIsPause());
        Assert.False(Shown(TopBar));
        Assert.True(Shown(CtrlUIBattleScenceController.uiPause));
        Vector3 tankAt = tank.transform.position, shellAt = shell.transform.position;
        // The stick and the tap given during the pause must change nothing. The unchanged
        // positions and the single shell checked below prove both were ignored.
        CF2Input.SetAxis("Vertical", 1);
        Tap(new Vector3(4, 0, -4));
        EngineHost.Run(0.5f);
        Assert.Equal("Level 1", CtrlUIBattleScenceController.uiPause.uiPauseText.text);
        Assert.Equal((tankAt, shellAt), (tank.transform.position, shell.transform.position));
        Assert.Single(Flying(Define.Side.player));
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step(2);
        Assert.False(Game.GetIsPause());
        Assert.False(Shown(CtrlUIBattleScenceController.uiPause));
        Assert.True(Shown(TopBar));
        // Once resumed, the stick still held at 1 moves the tank, and the shell flies on.
        Assert.NotEqual(tankAt, tank.transform.position);
        Assert.NotEqual(shellAt, shell.transform.position);
    }

    [Fact]
    public void RetryStartsTheBattleAfresh()
    {
        Begin(1);
        Tap(new Vector3(4, 0, -4));
        // This takes the enemy's only HP, so it dies before the retry. Normal enemies have 1, two
        // fewer than the 3 seen in hero mode.
        Enemies[0].ReduceHP(1);
        EngineHost.Step(2);
        Press(TopBar, "PauseBtn");
        Press(CtrlUIBattleScenceController.uiPause, "RetryBtn");
        EngineHost.Step(2);
        Assert.True(Game.GetIsPlaying());
        Assert.False(Game.GetIsPause());
        Assert.Equal((0, 2, 3), (Game.GetScores(), Game.GetmEnemyExistNum(), Game.GetPlayerHP()));
        // Exactly one MyTank proves the old player tank was not left beside a new one.
        Assert.Single(Object.FindObjectsOfType<MyTank>());
        Assert.Equal(2, Enemies.Length);
        // The shell fired before the retry is gone too.
        Assert.Empty(Flying(Define.Side.player));
        Assert.True(Shown(TopBar));
        Assert.False(Shown(CtrlUIBattleScenceController.uiPause));
        Tap(new Vector3(4, 0, -4));
        // Firing works at once after the retry.
        Assert.Single(Flying(Define.Side.player));
    }

    [Fact]
    public void PauseOptionsOpensAloneAndBackReturnsThroughPauseToTheGame()
    {
        Begin(1);
        Press(TopBar, "PauseBtn");
        Press(CtrlUIBattleScenceController.uiPause, "OptionsBtn");
        EngineHost.Run(0.5f);
        // Options shows alone, with both the pause dialog and the top bar hidden while it is open.
        Assert.Equal(new UIDialog[] { CtrlUIBattleScenceController.uiOptions }, OpenDialogs());
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step(2);
        // The first Escape goes back to the pause dialog; only the second leaves the pause.
        Assert.Equal(new UIDialog[] { CtrlUIBattleScenceController.uiPause }, OpenDialogs());
        Input.SetKeyDown(KeyCode.Escape);
        EngineHost.Step(2);
        Assert.False(Game.GetIsPause());
        Assert.Equal(new UIDialog[] { TopBar }, OpenDialogs());
    }

    [Fact]
    public void MenuButtonGoesThroughTheLoadingScreenToTheMenu()
    {
        Begin(1);
        Press(TopBar, "PauseBtn");
        Press(CtrlUIBattleScenceController.uiPause, "MenuBtn");
        // The loading screen is shown at the press itself, before any step runs.
        Assert.True(Shown(CtrlUIBattleScenceController.ui_Loading));
        EngineHost.Run(0.5f);
        Assert.Equal("MenuSence", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Shown(CtrlMenuUIController.uiMainMenu));
        // No tank of any kind is left once the menu scene is active.
        Assert.Null(Object.FindObjectOfType<TankAbstracts>());
    }
}
