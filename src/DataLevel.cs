/*
 * Keeps per-level progress for normal, hero and survival play, saved as one list under a fixed
 * key. Awake loads the list and pads it to the larger of two level counts read from a CSV
 * resource. Each setter finds a level by id, updates its latest and best results and saves the
 * whole list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DataLevel : Singleton<DataLevel>
{
    const string keyData = "DataLevel";
    List<Level> levels;

    int normalLevelNum;
    int survivalLevelNum;

    void Awake()
    {
        InitData();
    }

    void InitData()
    {
        levels = Singleton<GameSaveData>.Instance.Load<List<Level>>(keyData);
        if (levels == null)
        {
            levels = new List<Level>();
            Save();
        }

        TextAsset bindata = Resources.Load("Csv/LevelsNum") as TextAsset;
        List < List<string>> list = CSV.LoadCSV( bindata );
        // The counts sit in the second column, with the normal count in row 0 and the survival
        // count in row 2; int.Parse throws on a value that is not a number.
        normalLevelNum = int.Parse( list [0] [1]);
        survivalLevelNum = int.Parse (list [2] [1]);
        // The list grows to the larger count, with ids continuing from its current size: 5 saved
        // levels and counts of 20 and 12 add ids "6" to "20". A list that is already long enough
        // is never shrunk.
        int maxLevelNum = normalLevelNum >= survivalLevelNum ? normalLevelNum : survivalLevelNum;
        if(levels.Count < maxLevelNum)
        {
            for (int i = levels.Count; i < maxLevelNum; i++)
            {
                string id = (i + 1).ToString();
                Level l = new Level(id, "");
                levels.Add(l);
            }
            Debug.Log("目前关卡数：" + levels.Count);
            Save();
        }
    }


    void Save()
    {
        Singleton<GameSaveData>.Instance.Save<List<Level>>(keyData, levels);
    }

    public List<Level> GetLevelList()
    {
        // Returns a new list, so adding to it or removing from it leaves the stored list
        // unchanged.
        List<Level> list = new List<Level>();
        list.AddRange(levels);

        return list;
    }

    /// <summary>
    /// An unknown id is ignored. The best score is compared against the stored best, and equal
    /// scores count as a new best.
    /// </summary>
    public void SetData(string id, bool unlock, int score, int rank)
    {
        int index = levels.FindIndex(findObj => { return findObj.ID == id; });
        if (index != -1)
        {
            // The unlock flag is overwritten even with false. The best rank follows the best score
            // rather than being compared on its own, and the latest score and rank are always
            // stored.
            levels[index].NormalUnLock = unlock;
            if (levels[index].maxScore <= score)
            {
                levels[index].maxScore = score;
                levels[index].maxRank = rank;
            }
            levels[index].Score = score;
            levels[index].Rank = rank;
            Save();
        }
    }

    public void SetHeroData(string id, bool unlock, int score, int rank)
    {
        int index = levels.FindIndex(findObj => { return findObj.ID == id; });
        if (index != -1)
        {
            // Same rules as SetData, applied to the hero fields.
            levels[index].HeroUnLock = unlock;
            if (levels[index].maxHeroScore <= score)
            {
                levels[index].maxHeroScore = score;
                levels[index].maxHeroRank = rank;
            }
            levels[index].HeroScore = score;
            levels[index].HeroRank = rank;
            Save();
        }
    }

    public void SetInfinitData()
    {

    }

    /// <summary>
    /// Survival bests are replaced only on a strictly higher score than the best one, while the
    /// latest run is always stored.
    /// </summary>
    public void SetSurvivalData(string id, bool survivalUnlock, int killNum, int remainHP, float useTime, int score)
    {
        int index = levels.FindIndex(findObj => { return findObj.ID == id; });
        if (index != -1)
        {
            levels[index].SurvivalUnLock = survivalUnlock;
            if(levels[index].maxSurvivalScore < score) {
                // Kill count, remaining HP and time are kept from the best-scoring run as a set,
                // not compared one by one.
                levels[index].maxKillNum = killNum;
                levels[index].maxRemainHP = remainHP;
                levels[index].maxUseTime = useTime;
                levels[index].maxSurvivalScore = score;
            }

            levels[index].KillNum = killNum;
            levels[index].RemainHP = remainHP;
            levels[index].UseTime = useTime;
            levels[index].SurvivalScore = score;
            Save();
        }
    }

    /// <summary>
    /// Both counts come from the CSV read in InitData.
    /// </summary>
    public int getNormalLevelNum() {
        return normalLevelNum;
    }
    public int getSurvivalLevelNum() {
        return survivalLevelNum;
    }
}
