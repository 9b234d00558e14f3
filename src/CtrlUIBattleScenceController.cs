/*
 * Builds the battle scene's dialogs when the controller wakes: the canvas renders through the UI
 * camera, the ad banner is hidden, and each dialog is created under the canvas and closed at once,
 * leaving only the loading dialog shown. Every dialog is kept in a static field, so other scripts
 * reach it through the class without a reference to this object. Each Awake replaces these fields
 * with the new scene's dialogs. The four battle guide dialogs come from InitGuide and are created
 * only while the first level has no best score yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class CtrlUIBattleScenceController : MonoBehaviour {
    public Transform canvas;
    public Camera uiCamera;

    public static UI_MissionBegin ui_MissionBegin;
    public static UI_MissionComplete uiMissionComplete;
    public static UI_MissionField uiMissionField;
    public static UITopBar uiTopBar;
    public static UIPause uiPause;
    public static UIOptions uiOptions;
    public static UI_MissionScore uiMissionScore;
    public static UIBattelMenu uiBattelMenu;

    public static UITip600_LoginTipC uiTip600_LoginTipC;
    public static UITip600_Invite uiTip600_Invite;
    public static UITip600_AskStr uiTip600_AskStr;
    public static UITip600_GetStrTips uiTip600_GetStrTips;
    public static UITip500_NyLogout uiTip500_NyLogout;
    public static UITip600_Rate uiTip600_Rate;
    public static UITipBoxTip uiTipBoxTip;
    public static UI_Guide_Crystal ui_Guide_Crystal;
    public static UI_Guide_Enemy1 ui_Guide_Enemy1;
    public static UITipFloatSucceed uiTipFloatSucceed;
    public static UITipBoxLoginSucceed uiTipBoxLoginSucceed;

    public static UI_Guide_Battle1 ui_Guide_Battle1;
    public static UI_Guide_Battle2 ui_Guide_Battle2;
    public static UI_Guide_Battle3 ui_Guide_Battle3;
    public static UI_Guide_Battle4 ui_Guide_Battle4;

    public static UI_Loading ui_Loading;
    static Callback cn;

    void Awake() 
    {
        Canvas c = canvas.GetComponent<Canvas>();
        // GetComponent returns null when the canvas has no Canvas component, and setting
        // worldCamera then throws.
        c.worldCamera = uiCamera;

        Singleton<BannerController>.Instance.HideBanner ();

        ui_MissionBegin = UIDialog.Create<UI_MissionBegin>(canvas);
        ui_MissionBegin.Close(false, null);

        uiMissionComplete = UIDialog.Create<UI_MissionComplete>(canvas);
        uiMissionComplete.Close(false, null);

        uiMissionField = UIDialog.Create<UI_MissionField>(canvas);
        uiMissionField.Close(false, null);

        uiTopBar = UIDialog.Create<UITopBar>(canvas);
        uiTopBar.Close(false, null);

        uiPause = UIDialog.Create<UIPause>(canvas);
        uiPause.Close(false, null);

        uiOptions = UIDialog.Create<UIOptions>(canvas);
        uiOptions.Close(false, null);

        uiMissionScore = UIDialog.Create<UI_MissionScore>(canvas);
        uiMissionScore.Close(false, null);

        uiBattelMenu = UIDialog.Create<UIBattelMenu> (canvas);
        // Unlike the other dialogs, the battle menu's close callback also deactivates its game
        // object, so the menu is inactive, not just closed, once Awake ends.
        uiBattelMenu.Close (false, (() => {
            uiBattelMenu.gameObject.SetActive (false);
        }));

        uiTip600_LoginTipC = UIDialog.Create<UITip600_LoginTipC> (canvas);
        uiTip600_LoginTipC.Close (false, null);

        ui_Guide_Crystal = UIDialog.Create<UI_Guide_Crystal> (canvas);
        ui_Guide_Crystal.Close (false, null);

        ui_Guide_Enemy1 = UIDialog.Create<UI_Guide_Enemy1>(canvas);
        ui_Guide_Enemy1.Close (false, null);

        uiTip600_Invite = UIDialog.Create<UITip600_Invite> (canvas);
        uiTip600_Invite.Close (false, null);

        uiTip600_AskStr = UIDialog.Create<UITip600_AskStr> (canvas);
        uiTip600_AskStr.Close (false, null);

        uiTip600_GetStrTips = UIDialog.Create<UITip600_GetStrTips> (canvas);
        uiTip600_GetStrTips.Close (false, null);

        uiTip500_NyLogout = UIDialog.Create<UITip500_NyLogout> (canvas);
        uiTip500_NyLogout.Close (false, null);

        uiTip600_Rate = UIDialog.Create<UITip600_Rate> (canvas);
        uiTip600_Rate.Close (false, null);

        uiTipBoxTip = UIDialog.Create<UITipBoxTip> (canvas);
        uiTipBoxTip.Close (false, null);

        uiTipFloatSucceed = UIDialog.Create<UITipFloatSucceed> (canvas);
        uiTipFloatSucceed.Close (false, null);

        uiTipBoxLoginSucceed = UIDialog.Create<UITipBoxLoginSucceed> (canvas);
        uiTipBoxLoginSucceed.Close (false, null);

        // Runs before the loading dialog is made, so the loading dialog is created after every
        // other dialog in the scene.
        InitGuide ();
      
        // Shown rather than closed: it is the one dialog visible when Awake finishes.
        ui_Loading = UIDialog.Create<UI_Loading>(canvas);
		ui_Loading.Show (false, null);
    }

    public void InitGuide() 
    {
        // Index 0 is read without a count check, so the level list must hold at least one level.
        List<Level> levlist = Singleton<DataLevel>.Instance.GetLevelList();
        // A best score of 0 on the first level counts as a first play; with any higher score the
        // guide fields are left untouched and keep whatever an earlier Awake put there, or null if
        // none did.
        if(levlist[0].maxScore == 0)
        {
            ui_Guide_Battle1 = UIDialog.Create<UI_Guide_Battle1> (canvas);
            ui_Guide_Battle1.Close (false, null);

            ui_Guide_Battle2 = UIDialog.Create<UI_Guide_Battle2> (canvas);
            ui_Guide_Battle2.Close (false, null);

            ui_Guide_Battle3 = UIDialog.Create<UI_Guide_Battle3> (canvas);
            ui_Guide_Battle3.Close (false, null);

            ui_Guide_Battle4 = UIDialog.Create<UI_Guide_Battle4> (canvas);
            ui_Guide_Battle4.Close (false, null);
        }
    }
}
