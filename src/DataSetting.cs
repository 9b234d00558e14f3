/*
 * Two singletons keep values in GameSaveData under fixed keys. One stores the current scene name
 * as a string. The other loads a Setting record in Awake, creates and saves an all-true default
 * when the load gives null, and writes the record back after every change.
 */
using UnityEngine;

public class DataPresentSenceName : Singleton<DataPresentSenceName> {

    public void SetPresentSenceName(string leveName){
        Singleton<GameSaveData>.Instance.Save<string>("presentSenceName",leveName);
    }

    public string GetPresentSenceName(){
        return Singleton<GameSaveData>.Instance.Load<string>("presentSenceName");
    }
}


public class DataSetting:Singleton<DataSetting> {

    private const string keyData = "DataSetting";
    private Setting setting;

    void Awake(){
        InitData();
    }

    private void InitData() {
        setting = Singleton<GameSaveData>.Instance.Load<Setting>(keyData);
        if (setting == null) {
            setting = new Setting(true, true, true, true);
            Save ();
        }
    }

    private void Save(){
        Singleton<GameSaveData>.Instance.Save<Setting>(keyData,setting);
    }

    public Setting GetSettingData(){
        return setting;
    }

    /// <summary>
    /// Copies the four fields into the held instance instead of replacing it, so a Setting returned
    /// earlier by GetSettingData sees the new values.
    /// </summary>
    public void SetSettingData(Setting set){
        setting.BGAudio = set.BGAudio;
        setting.ParticalAudio = set.ParticalAudio;
        setting.GamePadInLeft = set.GamePadInLeft;
        setting.Vibrate = set.Vibrate;
        Save ();
    }
}
