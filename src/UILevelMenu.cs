using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level list of the current battle mode; the tiles are made anew on every Init.
/// </summary>
public class UILevelMenu : UIDialog
{
    public Transform grid;

    private List<UIMission> missionList = new List<UIMission>();

    protected override void Init()
    {
        base.Init();

        foreach (UIMission mission in missionList)
        {
            mission.MissionDestroyItself();
        }
        missionList.Clear();

        int levelNum = Singleton<DataLevel>.Instance.getNormalLevelNum();
        if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.survival)
        {
            levelNum = Singleton<DataLevel>.Instance.getSurvivalLevelNum();
        }
        List<Level> levels = Singleton<DataLevel>.Instance.GetLevelList();
        for (int i = 0; i < levelNum; i++)
        {
            missionList.Add(UIMission.Create(grid, levels[i], OnMissionClick));
        }
    }

    /// <summary>
    /// A locked level does nothing; with no stamina left the stamina tip opens instead.
    /// </summary>
    private void OnMissionClick(UIMission mission, Level level)
    {
        if (!IsUnLock(level))
        {
            return;
        }

        if (Singleton<DataUser>.Instance.vitality == 0)
        {
            CtrlMenuUIController.uiTip500_Ny.Show();
            return;
        }

        Singleton<DataUser>.Instance.CutVitality();
        CtrlMenuUIController.ui_Loading.SetSlider(0);
        CtrlMenuUIController.ui_Loading.Show(true, delegate ()
        {
            CtrlMenuUIController.ui_Loading.DoGoToScence("Level_" + level.ID);
        }, null);
    }

    /// <summary>
    /// Back closes the level menu, and its owner, the main menu, comes back; a tip open over it
    /// takes the back key alone.
    /// </summary>
    protected override void OnClose()
    {
        if (GameObject.Find("Canvas").GetComponentsInChildren<UIDialog>().Length == 1)
        {
            Close(true, null, true);
        }
    }

    private bool IsUnLock(Level level)
    {
        if (level.ID.Equals("1"))
        {
            return true;
        }

        switch (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode)
        {
            case Define.Mode.hero:
                return level.HeroUnLock;
            case Define.Mode.survival:
                return level.SurvivalUnLock;
            default:
                return level.NormalUnLock;
        }
    }
}
