/*
 * Keeps per-mode play and win counts plus a few player flags in one save object, loaded through
 * GameSaveData under a single key when the component wakes. Every setter and battle call changes
 * that object and writes it back whole. Totals across modes are summed on read rather than stored.
 * The hero-mode guide flag lives only in memory.
 */
using UnityEngine;

public class DataStatistics : Singleton<DataStatistics> {
    const string keyData = "DataStatistics";
    DataStatisticsSave dataSave;
    #region Init

    private void Awake() {
        InitData();
    }

    /// <summary>
    /// A failed load is only logged, and dataSave stays null, so the fresh-object branch below
    /// takes over.
    /// </summary>
    private void InitData() {
        try {
            dataSave = Singleton<GameSaveData>.Instance.Load<DataStatisticsSave>(keyData);
        }
        catch (System.Exception e) {
            Debug.Log("InitData exception = " + e.Message);
        }

        // Missing or unreadable data starts from zeroed counters and is written at once so the key
        // exists on the next launch.
        if (dataSave == null) {
            dataSave = new DataStatisticsSave();
            Save();
        }

        showHeroModeGuide = false;
    }

    void Save() {
        Singleton<GameSaveData>.Instance.Save<DataStatisticsSave>(keyData, dataSave);
    }

    #endregion

    #region 玩家是否首次玩这个游戏

    /// <summary>
    /// True only before the first StartBattle call in any mode, since each call raises one of the
    /// three summed counters.
    /// </summary>
    public bool IsFirstPlay() {
        return playTimes == 0;
    }
    #endregion

    #region 玩家是否首次赢这个游戏
    /// <summary>
    /// True while exactly one win is recorded across all modes, for example right after the first
    /// WinBattle call and until the second.
    /// </summary>
    public bool IsFirstWin() {
        return winTimes == 1;
    }
    #endregion


    #region setter && getter
    public int playTimes {
        get { return dataSave.normalPlayTimes + dataSave.heroPlayTimes + dataSave.survivalPlayTimes; }
    }

    public bool isRated {
        get { return dataSave.isRated; }
    }

    public void SetRated() {      
        dataSave.isRated = true;
        Save();
    }

    public int winTimes {
        get { return dataSave.normalWinTimes + dataSave.heroWinTimes + dataSave.survivalWinTimes; }
    }


    /// <summary>
    /// A mode outside the three cases changes no counter but still saves.
    /// </summary>
    public void StartBattle(Define.Mode mode) {
        switch (mode) {
            case Define.Mode.normal:
                 ++dataSave.normalPlayTimes;
                break;
            case Define.Mode.hero:
                 ++dataSave.heroPlayTimes;
                break;
            case Define.Mode.survival:
                ++dataSave.survivalPlayTimes;
                break;
        }
        Save();
    }

    public void WinBattle(Define.Mode mode) {
        switch (mode) {
            case Define.Mode.normal:
                ++dataSave.normalWinTimes;
                break;
            case Define.Mode.hero:
                ++dataSave.heroWinTimes;
                break;
            case Define.Mode.survival:
                ++dataSave.survivalWinTimes;
                break;
        }
        Save();
    }

    public bool hasFacebook {
        get { return dataSave.hasFacebook; }
    }

    public void SetLoginFacebook() {
        dataSave.hasFacebook = true;
        Save();
    }

    public bool showSurvivalModeGuide {
        get { return dataSave.showSurvivalModeGuide; }
    }

    public void SetShowSurvivalMode(bool show) {
        dataSave.showSurvivalModeGuide = show;
        Save();
    }

    /// <summary>
    /// Not part of the save object, so InitData resets it to false on every start.
    /// </summary>
    public bool showHeroModeGuide {
        get;set;
    }
    #endregion

    /// <summary>
    /// Holds everything stored under keyData. The constructor zeroes all counters and clears the
    /// rated and Facebook flags, while showSurvivalModeGuide keeps the bool default of false.
    /// </summary>
    class DataStatisticsSave {
        public DataStatisticsSave() {
            isRated = false;
            hasFacebook = false;
            normalPlayTimes = 0;
            heroPlayTimes = 0;
            survivalPlayTimes = 0;
            normalWinTimes = 0;
            heroWinTimes = 0;
            survivalWinTimes = 0;
        }

        public bool isRated {
            get;
            set;
        }
        public bool hasFacebook {
            get;
            set;
        }
        public bool showSurvivalModeGuide {
            get;
            set;
        }
        public int normalPlayTimes {
            get;
            set;
        }
        public int heroPlayTimes {
            get;
            set;
        }
        public int survivalPlayTimes {
            get;
            set;
        }
        public int normalWinTimes {
            get;
            set;
        }
        public int heroWinTimes {
            get;
            set;
        }
        public int survivalWinTimes {
            get;
            set;
        }
    }

}
