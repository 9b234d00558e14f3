using System.Collections;
using UnityEngine;

public class UIMainMenu : UIDialog
{
    /// <summary>
    /// UI Button
    /// The level menu opens once this menu has closed, with this menu as its owner.
    /// </summary>
    public void NormalMode()
    {
        ChooseMode(Define.Mode.normal);
    }

    /// <summary>
    /// UI Button
    /// </summary>
    public void HeroMode()
    {
        ChooseMode(Define.Mode.hero);
    }

    /// <summary>
    /// UI Button
    /// Survival stays locked until the first Facebook login.
    /// </summary>
    public void SurvivalMode()
    {
        if (!Singleton<DataStatistics>.Instance.hasFacebook)
        {
            CtrlMenuUIController.uiTip600_ModeLock.SetMode("Survival");
            CtrlMenuUIController.uiTip600_ModeLock.SetText("Login facebook to unlock the survival mode.");
            CtrlMenuUIController.uiTip600_ModeLock.Show();
            return;
        }
        ChooseMode(Define.Mode.survival);
    }

    /// <summary>
    /// UI Button
    /// Options opens with this menu as its owner, so back on Options returns here.
    /// </summary>
    public void OptionsButton()
    {
        Close(true, delegate ()
        {
            CtrlMenuUIController.uiOption.Show(true, null, this);
        }, true);
    }

    /// <summary>
    /// UI Button
    /// </summary>
    public void GetStrButton()
    {
        CtrlMenuUIController.uiTip600_GetStrTips.Show();
    }

    void ChooseMode(Define.Mode mode)
    {
        Singleton<DataBattleMode>.Instance.SetBattleModeData(mode);
        Close(true, delegate ()
        {
            CtrlMenuUIController.uiLevelMenu.Show(true, null, this);
        }, true);
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(ShowNewMode());
    }

    /// <summary>
    /// The survival tip waits a frame, so at the scene's start it is built before it is shown.
    /// </summary>
    IEnumerator ShowNewMode()
    {
        yield return null;
        if (Singleton<DataStatistics>.Instance.showSurvivalModeGuide)
        {
            Singleton<DataStatistics>.Instance.SetShowSurvivalMode(false);
            CtrlMenuUIController.uiTip600_GetNewMode.SetMode(Define.Mode.survival);
            CtrlMenuUIController.uiTip600_GetNewMode.SetCallback(SurvivalMode);
            CtrlMenuUIController.uiTip600_GetNewMode.Show();
        }
    }
}
