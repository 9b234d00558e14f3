/*
 * Logout confirmation: a caller stores a callback with SetLogoutCb, and Logout closes the dialog
 * and then runs it; Cancel and the close path only close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITip500_NyLogout : UIDialog
{
    public Callback LogoutCb;

    public void Cancel()
    {
        Close(true, null, true);
    }

    public void SetLogoutCb(Callback cb = null)
    {
        // A null argument leaves any callback from an earlier call in place rather than clearing
        // it.
        if (cb != null)
        {
            LogoutCb = cb;
        }
    }

    public void Logout()
    {
        Close(true, delegate ()
        {
                if(LogoutCb!=null)
                LogoutCb();
        }, true);
    }

    protected override void OnClose()
    {
        Close(true, null, true);
    }
}
