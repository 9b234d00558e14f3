/*
 * Fills GridParent with one toggle row per invitable friend, every toggle on. Invite collects the
 * ticked friends and sends them through DataFriends. Its callback shows a success or failure float
 * through whichever UI controller matches the recorded scene name, and closes the dialog only on
 * success.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dialog for inviting Facebook friends; every invitable friend starts selected.
/// </summary>
public class UITip600_Invite : UIDialog
{
    public Transform GridParent;

    private List<UIFirendsItemAskStr> mFirendsItemList = new List<UIFirendsItemAskStr>();

    public void CreatInvitableFriendsItem()
    {
        // Rows from an earlier call are destroyed and forgotten first, so a second call rebuilds
        // the grid instead of adding to it.
        foreach (UIFirendsItemAskStr item in mFirendsItemList)
        {
            item.FirendsItemAskStrDestroyItself();
        }
        mFirendsItemList.Clear();

        foreach (UserItem user in Singleton<DataFriends>.Instance.GetInvitableList())
        {
            UIFirendsItemAskStr helper = UIFirendsItemAskStr.Create(GridParent, user, null);
            helper.toggle.isOn = true;
            mFirendsItemList.Add(helper);
        }
    }

    /// <summary>
    /// UI Button
    /// Sends the selected friends, nothing when none is selected; the dialog closes only when the
    /// invite succeeded.
    /// </summary>
    public void Invite()
    {
        List<UserItem> inviteList = new List<UserItem>();
        foreach (UIFirendsItemAskStr item in mFirendsItemList)
        {
            if (item.toggle.isOn)
            {
                inviteList.Add(item.userItem);
            }
        }
        if (inviteList.Count == 0)
        {
            return;
        }

        Singleton<DataFriends>.Instance.InviteFriends(inviteList, delegate (bool result)
        {
            // Only the exact name MenuSence picks the menu controller's float; any other recorded
            // name, such as a level scene, uses the battle controller's.
            if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
            {
                CtrlMenuUIController.uiTipFloatSucceed.Show();
                CtrlMenuUIController.uiTipFloatSucceed.SetContent(result, string.Empty);
            }
            else
            {
                CtrlUIBattleScenceController.uiTipFloatSucceed.Show();
                CtrlUIBattleScenceController.uiTipFloatSucceed.SetContent(result, string.Empty);
            }

            if (result)
            {
                Close(true, null, true);
            }
        });
    }

    protected override void OnClose()
    {
        Close(true, null, true);
    }
}
