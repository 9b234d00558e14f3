/*
 * Runs the battle of a level scene. Awake publishes the instance in gGameController and takes the
 * level id from the scene name. StartGame clears what a previous battle left and creates the
 * player and the first enemies; one frame later, InitTanks inits them and starts play. While
 * playing and not paused, Update fails the battle when the player or crystal is gone, sends
 * survival replacements, and then wins when no enemy slot is filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle of a level scene: makes the tanks the scene gives it, keeps the score and decides when
/// the battle is won or lost.
/// </summary>
public class CtrlGameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check, so the last controller to wake replaces any earlier one; Program
    /// reads the battle through it.
    /// </summary>
    public static CtrlGameController gGameController;

    // Set by the scene: prefab names under Resources/Prefabs and their start points.
    public string mPlayerPrefab;
    public Vector3 mPlayerPoint;
    public string[] mEnemyPrefabs;
    public Vector3[] mEnemyPoints;
    /// <summary>
    /// Survival only: the number of enemies sent in all, the first wave included; a total below the
    /// number of points also shrinks the first wave.
    /// </summary>
    public int mSurvivalTotal;

    string mLevelID;
    Define.Mode mMode;
    TankAbstracts mPlayer;
    /// <summary>
    /// One slot per enemy point; a slot is null before its tank is sent and, by Unity's overloaded
    /// ==, after that tank is destroyed.
    /// </summary>
    TankAbstracts[] mEnemies;
    Crystal mCrystal;
    int mScores;
    int mEnemySentNum;
    float mStartTime;
    bool mIsPause;
    bool mIsPlaying;

    void Awake()
    {
        gGameController = this;
        // The scene is named "Level_<n>"; the level id is the part after "_".
        string senceName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        Singleton<DataPresentSenceName>.Instance.SetPresentSenceName(senceName);
        // Takes the part after the first '_': "Level_3" gives "3". With no '_', IndexOf gives -1,
        // the whole name is kept, and the later int.Parse calls throw.
        mLevelID = senceName.Substring(senceName.IndexOf('_') + 1);
        // Found once: a crystal gone in the last battle is inactive, and no lookup finds it.
        mCrystal = FindObjectOfType<Crystal>();
    }

    void Start()
    {
        CtrlUIBattleScenceController.ui_Loading.Close(false, null, true);
        StartGame();
    }

    public void StartGame()
    {
        foreach (TankAbstracts tank in FindObjectsOfType<TankAbstracts>())
        {
            Destroy(tank.gameObject);
        }
        foreach (Shell shell in FindObjectsOfType<Shell>())
        {
            shell.OnResume();
            Singleton<WidgetPool>.Instance.RecycleShell(shell);
        }
        foreach (SelfDestroyParticle sdp in FindObjectsOfType<SelfDestroyParticle>())
        {
            sdp.OnResume();
        }
        // Stops an InitTanks still waiting from an earlier StartGame; left running, it would Init
        // the new tanks a second time and start the statistics twice.
        StopAllCoroutines();
        CtrlUIBattleScenceController.uiMissionComplete.Close(false, null, true);
        CtrlUIBattleScenceController.uiMissionField.Close(false, null, true);
        mIsPause = false;
        mIsPlaying = false;
        mScores = 0;
        mMode = Singleton<DataBattleMode>.Instance.GetBattleModeData().mode;
        mCrystal.Restore();

        mPlayer = TankAbstracts.Create<TankAbstracts>(mPlayerPrefab);
        mPlayer.SetPosition(mPlayerPoint);
        int startEnemyNum = mEnemyPoints.Length;
        // In survival the total caps the first wave: 4 points with mSurvivalTotal 3 send 3 tanks,
        // and slot 3 stays empty because mEnemySentNum already equals the total.
        if (mMode == Define.Mode.survival && mSurvivalTotal < startEnemyNum)
        {
            startEnemyNum = mSurvivalTotal;
        }
        // Sized by the points, not by startEnemyNum, so Update can refill every point;
        // mEnemyPrefabs needs an entry per point.
        mEnemies = new TankAbstracts[mEnemyPoints.Length];
        for (int i = 0; i < startEnemyNum; i++)
        {
            mEnemies[i] = TankAbstracts.Create<TankAbstracts>(mEnemyPrefabs[i]);
            mEnemies[i].SetPosition(mEnemyPoints[i]);
        }
        mEnemySentNum = startEnemyNum;
        StartCoroutine(InitTanks());
    }

    // Init one frame later: PlayerLV2 and PlayerLv3 set mHP in Start, which Init takes as full health.
    IEnumerator InitTanks()
    {
        yield return null;
        mPlayer.Init();
        foreach (TankAbstracts enemy in mEnemies)
        {
            if (enemy != null)
                enemy.Init();
        }
        mStartTime = Time.time;
        mIsPlaying = true;
        Singleton<DataStatistics>.Instance.StartBattle(mMode);
        UmengStatistics.StartLevel(mMode.ToString(), int.Parse(mLevelID));
        CtrlUIBattleScenceController.uiTopBar.Show(false, null, null);
    }

    void Update()
    {
        if (!mIsPlaying || mIsPause)
            return;

        // Checked before the refill and the win test, so losing the player or the crystal in the
        // frame the last enemy falls counts as a loss.
        if (mPlayer == null || !mCrystal.gameObject.activeSelf)
        {
            mIsPlaying = false;
            UmengStatistics.FailLevel(mMode.ToString(), int.Parse(mLevelID));
            CtrlUIBattleScenceController.uiMissionField.Show(true, null, null);
            return;
        }

        // Example: 4 points with mSurvivalTotal 10 send 4 at once, then refill each emptied slot
        // at its own point until mEnemySentNum reaches 10.
        for (int i = 0; i < mEnemies.Length; i++)
        {
            // In survival a gone enemy is sent again at its point; enemies set mHP in Awake, so Init
            // follows at once.
            if (mEnemies[i] == null && mMode == Define.Mode.survival && mEnemySentNum < mSurvivalTotal)
            {
                mEnemies[i] = TankAbstracts.Create<TankAbstracts>(mEnemyPrefabs[i]);
                mEnemies[i].SetPosition(mEnemyPoints[i]);
                mEnemies[i].Init();
                mEnemySentNum++;
            }
        }

        // Runs after the refill, so in survival the win comes only once all mSurvivalTotal tanks
        // were sent and are gone.
        if (GetmEnemyExistNum() == 0)
        {
            Win();
        }
    }

    void Win()
    {
        mIsPlaying = false;
        int hp = GetPlayerHP();
        // The next id is this one plus one, so "3" gives "4"; when no level has that id, next is
        // null and only this level is saved.
        string nextID = (int.Parse(mLevelID) + 1).ToString();
        Level next = Singleton<DataLevel>.Instance.GetLevelList().Find(l => l.ID == nextID);
        switch (mMode)
        {
            case Define.Mode.normal:
                Singleton<DataLevel>.Instance.SetData(mLevelID, true, mScores, hp);
                // The next level is written only while it is still locked, and with its own stored
                // score and rank, so its records stay as they were.
                if (next != null && !next.NormalUnLock)
                    Singleton<DataLevel>.Instance.SetData(nextID, true, next.Score, next.Rank);
                break;
            case Define.Mode.hero:
                Singleton<DataLevel>.Instance.SetHeroData(mLevelID, true, mScores, hp);
                if (next != null && !next.HeroUnLock)
                    Singleton<DataLevel>.Instance.SetHeroData(nextID, true, next.HeroScore, next.HeroRank);
                break;
            case Define.Mode.survival:
                Singleton<DataLevel>.Instance.SetSurvivalData(mLevelID, true, mEnemySentNum, hp, Time.time - mStartTime, mScores);
                if (next != null && !next.SurvivalUnLock)
                    Singleton<DataLevel>.Instance.SetSurvivalData(nextID, true, next.KillNum, next.RemainHP, next.UseTime, next.SurvivalScore);
                break;
        }
        Singleton<DataStatistics>.Instance.WinBattle(mMode);
        UmengStatistics.FinishLevel(mMode.ToString(), int.Parse(mLevelID));
        CtrlUIBattleScenceController.uiMissionComplete.Show(true, null, null);
    }

    public void OnPauseGame()
    {
        mIsPause = true;
        foreach (TankAbstracts tank in FindObjectsOfType<TankAbstracts>())
            tank.OnPause();
        foreach (Shell shell in FindObjectsOfType<Shell>())
            shell.OnPause();
        foreach (SelfDestroyParticle sdp in FindObjectsOfType<SelfDestroyParticle>())
            sdp.OnPause();
    }

    public void OnResumeGame()
    {
        mIsPause = false;
        foreach (TankAbstracts tank in FindObjectsOfType<TankAbstracts>())
            tank.OnResume();
        foreach (Shell shell in FindObjectsOfType<Shell>())
            shell.OnResume();
        foreach (SelfDestroyParticle sdp in FindObjectsOfType<SelfDestroyParticle>())
            sdp.OnResume();
    }

    public bool GetIsPause()
    {
        return mIsPause;
    }

    public bool GetIsPlaying()
    {
        return mIsPlaying;
    }

    public void CountScores(int scores)
    {
        mScores += scores;
    }

    public int GetScores()
    {
        return mScores;
    }

    public TankAbstracts GetPlayer()
    {
        return mPlayer;
    }

    public int GetPlayerHP()
    {
        return mPlayer == null ? 0 : mPlayer.GetHP();
    }

    /// <summary>
    /// Needs StartGame to have run, since mEnemies is null before it; Update uses the count of
    /// filled slots as its win test.
    /// </summary>
    public int GetmEnemyExistNum()
    {
        int num = 0;
        foreach (TankAbstracts enemy in mEnemies)
        {
            if (enemy != null)
                num++;
        }
        return num;
    }

    public int GetmEnemycharacterNum()
    {
        return mMode == Define.Mode.survival ? mSurvivalTotal : mEnemyPoints.Length;
    }
}
