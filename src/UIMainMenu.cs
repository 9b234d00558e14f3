using UnityEngine;

public class UIMainMenu : UIDialog
{
    /// <summary>
    /// UI Button
    /// The level menu opens once this menu has closed, with this menu as its owner.
    /// </summary>
    public void NormalMode()
    {
        Singleton<DataBattleMode>.Instance.SetBattleModeData(Define.Mode.normal);
        Close(true, delegate ()
        {
            CtrlMenuUIController.uiLevelMenu.Show(true, null, this);
        }, true);
    }
}
