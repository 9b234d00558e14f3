/*
 * Holds the saved battle mode: Awake loads it from GameSaveData under a fixed key and saves a new
 * default when nothing is stored, and SetBattleModeData changes the mode and saves at once.
 */
using UnityEngine;

public class DataBattleMode : Singleton<DataBattleMode>
{
    const string keyData = "DataBattleMode";
    BattleMode battleMode;

    void Awake() 
    {
        InitData ();
    }

    void InitData() 
    {  
        battleMode = Singleton<GameSaveData> .Instance.Load<BattleMode> (keyData);
        if(battleMode == null)
        {
            battleMode = new BattleMode ();
            Save ();
        }
    }

    void Save() 
    {
        Singleton<GameSaveData>.Instance.Save<BattleMode> (keyData, battleMode);
    }

    public BattleMode GetBattleModeData()
    {
        // Returns the stored object itself, so a direct change to it is not saved until
        // SetBattleModeData runs.
        return battleMode;
    }

    public void SetBattleModeData(Define.Mode bm)
    {
        battleMode.mode = bm;
        Save ();
    }
}
