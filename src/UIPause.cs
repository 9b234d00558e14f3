/*
 * Pause dialog for the battle scene. It builds its title from the scene name and shows an
 * interstitial ad when opened. Each button closes the dialog and runs its follow-up in the close
 * callback. The dialog's own close path resumes the game, the same as the back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPause : UIDialog
{
    public Text uiPauseText;

    void Start () {
        string sceneName = Singleton<DataPresentSenceName>.Instance.GetPresentSenceName();
        // The title is the first two underscore-separated parts of the scene name joined by a
        // space, e.g. "Level_3_x" gives "Level 3".
        string[] nameParts = sceneName.Split('_');
        uiPauseText.text = nameParts[0] + " " + nameParts[1]; 
    }

    protected override void OnShow()
    {
        base.OnShow();

		Singleton<InterstitialAdController>.Instance.ShowAd (1f);
    }
    public void MenuButton()
    {
        Close(true, delegate() 
        {
            CtrlUIBattleScenceController.ui_Loading.SetSlider(0);
            CtrlUIBattleScenceController.ui_Loading.Show(true, delegate()
            {
                CtrlUIBattleScenceController.ui_Loading.DoGoToScence("MenuSence");
            }, null);
        }, true);

    }

    public void RetryButton()
    {
        Close(true, delegate ()
        {
            CtrlGameController.gGameController.StartGame();
        }, true);
    }

    public void BackGameButton()
    {
        Close(true, delegate ()
        {
            CtrlGameController.gGameController.OnResumeGame();
        }, true);
    }

    public void OptionsButton()
    {
        // Unlike the other buttons this passes false as the last Close argument, and the options
        // dialog is shown with this pause dialog as its third argument.
        Close(true, delegate ()
		{
			CtrlUIBattleScenceController.uiOptions.Show(true, null, this);
        }, false);
    }

    protected override void OnClose()
    {
        BackGameButton();
    }
}
