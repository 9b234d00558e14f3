/*
 * Dialog where No and the close path just close it. GetNow closes it and then, on the menu scene
 * controller, opens the invite dialog if nothing was invited today and invitable friends exist, or
 * the ask dialog otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITip500_Ny : UIDialog
{

    public void No()
    {
        Close(true, null, true);
    }

    protected override void OnClose()
    {
        Close(true, null, true);
    }

    public void GetNow()
    {
        Close(true, delegate()
        {
            if (Singleton<DataFriends>.Instance.GetTodayInvitedNumber() == 0 && Singleton<DataFriends>.Instance.GetInvitableList().Count != 0)
            {
                CtrlMenuUIController.uiTip600_Invite.Show();
                CtrlMenuUIController.uiTip600_Invite.CreatInvitableFriendsItem();
            }
            else
            {
                CtrlMenuUIController.uiTip600_AskStr.Show();
                CtrlMenuUIController.uiTip600_AskStr.CreatAskStrFriendsItem();
            }
        }, true);
    }
}
