/*
 * Dialog pointing the player to ways of getting more power. It shows the current vitality in three
 * rich-text messages and exactly one of three buttons. When FBSdk reports no login, the login
 * button shows. When logged in, invite shows if nothing was invited today and invitable friends
 * exist, and ask shows otherwise. Invite and a successful login both go on to the invite or ask
 * dialog by that same rule, on the menu scene controller when the scene is "MenuSence" and on the
 * battle scene controller otherwise.
 */
using UnityEngine;

using UnityEngine.UI;

public class UITip600_GetStrTips : UIDialog
{
    public Text StrNumInvite;
    public Text StrNumAsk;
    public Text StrNumLogin;
    public GameObject mInviteBtn;
    public GameObject mAskForBtn;
    public GameObject mLoginBtn;

    protected override void Init()
    {
        base.Init();

        int vit = Singleton<DataUser>.Instance.vitality;
        // Unity rich-text color tags highlight the vitality number and the suggested action; all
        // three texts get the same value.
        StrNumInvite.text = "you have <color=\"#00ff00\">" + vit + "</color> point power now.\n<color=\"#00ffff\">invite friends</color> to get more Power.";
        StrNumAsk.text = "you have <color=\"#00ff00\">" + vit + "</color> point power now.\n<color=\"#00ffff\">ask friends</color> to get more Power.";
        StrNumLogin.text = "you have <color=\"#00ff00\">" + vit + "</color> point power now.\n<color=\"#00ffff\">login facebook</color> to get more Power.";

        if (Singleton<FBSdk>.Instance.IsLoggedIn())
        {
            if (Singleton<DataFriends>.Instance.GetTodayInvitedNumber() == 0 && Singleton<DataFriends>.Instance.GetInvitableList().Count != 0)
            {
                mInviteBtn.SetActive(true);
                mAskForBtn.SetActive(false);
                mLoginBtn.SetActive(false);
            }
            else
            {
                mInviteBtn.SetActive(false);
                mAskForBtn.SetActive(true);
                mLoginBtn.SetActive(false);

            }
        }
        else
        {
            mInviteBtn.SetActive(false);
            mAskForBtn.SetActive(false);
            mLoginBtn.SetActive(true);
        }
    }

    protected override void OnClose()
    {
        Close(true, null, true);
    }

    public void Invite()
    {
        // The follow-up runs in the close callback, and the invite-or-ask choice is checked again
        // there rather than taken from the button that was shown.
        Close(true, delegate()
        {
            if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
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
            }
            else
            {
                if (Singleton<DataFriends>.Instance.GetTodayInvitedNumber() == 0 && Singleton<DataFriends>.Instance.GetInvitableList().Count != 0)
                {
                    CtrlUIBattleScenceController.uiTip600_Invite.Show();
                    CtrlUIBattleScenceController.uiTip600_Invite.CreatInvitableFriendsItem();
                }
                else
                {
                    CtrlUIBattleScenceController.uiTip600_AskStr.Show();
                    CtrlUIBattleScenceController.uiTip600_AskStr.CreatAskStrFriendsItem();
                }
            }
        }, true);

    }

    /// <summary>
    /// UI Button
    /// Shown when logged out; a login that succeeds goes on as FBLoginCallBack.
    /// </summary>
    public void FBLogin()
    {
        // A failed login shows nothing and leaves this dialog open.
        Singleton<DataUser>.Instance.LoginFacebook(delegate (bool result)
        {
            if (result)
            {
                FBLoginCallBack();
            }
        });
    }

    /// <summary>
    /// Unlike Invite, this opens the next dialog without closing this one first.
    /// </summary>
    public void FBLoginCallBack()
    {
        if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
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
        }
        else
        {
            if (Singleton<DataFriends>.Instance.GetTodayInvitedNumber() == 0 && Singleton<DataFriends>.Instance.GetInvitableList().Count != 0)
            {
                CtrlUIBattleScenceController.uiTip600_Invite.Show();
                CtrlUIBattleScenceController.uiTip600_Invite.CreatInvitableFriendsItem();
            }
            else
            {
                CtrlUIBattleScenceController.uiTip600_AskStr.Show();
                CtrlUIBattleScenceController.uiTip600_AskStr.CreatAskStrFriendsItem();
            }
        }
    }

}
