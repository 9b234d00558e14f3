/*
 * Sets up the menu scene's UI when the scene wakes. The canvas is pointed at the scene camera, the
 * banner is shown, the scene name is recorded and the menu music starts. Then each dialog is built
 * under the canvas and kept in a static field, so other code can reach it without a reference to
 * this component. Only the main menu is left visible; every other dialog is created and closed at
 * once. The two guide dialogs are built only while the first level still has a max score of zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class CtrlMenuUIController : MonoBehaviour {
    public Transform canvas;
	public Camera mainCamera;

    /// <summary>
    /// These static fields hold the instances made by the latest Awake and stay null until it runs;
    /// each new Awake overwrites them.
    /// </summary>
    public static UIMainMenu uiMainMenu;
	public static UIOptions uiOption;
	public static UILevelMenu uiLevelMenu;
	public static UITip600_LoginTipB uiTip600_LoginTipB;
	public static UITip600_Invite uiTip600_Invite;
	public static UITip600_GiveStr uITip600_GiveStr;
	public static UITip600_AskStr uiTip600_AskStr;
	public static UITip600_Message uiTip600_Message;
	public static UITip500_Ny uiTip500_Ny;
	public static UITip500_NyLogout uiTip500_NyLogout;
	public static UITip600_GetStrTips uiTip600_GetStrTips;
	public static UITip600_LoginTipA uiTip600_LoginTipA;
	public static UITip600_ModelLock uiTip600_ModeLock;
	public static UITip600_GetNewMode uiTip600_GetNewMode;
	public static UITip600_GuestToLogin uiTip600_GuestToLogin;
	public static UITipFloatSucceed uiTipFloatSucceed;
	public static UITipBoxLoginSucceed uiTipBoxLoginSucceed;

	public static UI_Guide_MainMenu ui_Guide_MainMenu;
	public static UI_Guide_LevelMenu ui_Guide_LevelMenu;

	public static UI_Loading ui_Loading;

    private void Awake()
    {
        // Set MainCanvas camera
        Canvas canvasComp = canvas.GetComponent<Canvas>();
		// A canvas in camera or world space renders and takes input through its worldCamera.
		canvasComp.worldCamera = this.mainCamera;

        // Banner show
        Singleton<BannerController>.Instance.ShowBanner();

        // Data input
        Singleton<DataPresentSenceName>.Instance.SetPresentSenceName("MenuSence");
		Singleton<SoundManager>.Instance.PlayMusic(SoundManager.BGM_MENU);

		// UI Create and input
		uiMainMenu = UIDialog.Create<UIMainMenu>(canvas);
		uiMainMenu.Show (false, null, null);
		uiOption = UIDialog.Create<UIOptions>(canvas);
		// Each dialog after the main menu is created and then closed with isImmediate true and no
		// mask, so it starts hidden and waits for a later Show.
		uiOption.Close (isShowMask:false, isImmediate:true);
		uiLevelMenu = UIDialog.Create<UILevelMenu>(canvas);
		uiLevelMenu.Close (isShowMask:false, isImmediate:true);
		uiTip600_LoginTipB = UIDialog.Create<UITip600_LoginTipB>(canvas);
		uiTip600_LoginTipB.Close (isShowMask:false,isImmediate:true);
		uiTip600_Invite = UIDialog.Create<UITip600_Invite>(canvas);
		uiTip600_Invite.Close (isShowMask:false,isImmediate:true);
		uITip600_GiveStr = UIDialog.Create<UITip600_GiveStr>(canvas);
		uITip600_GiveStr.Close (isShowMask:false,isImmediate:true);
		uiTip600_AskStr = UIDialog.Create<UITip600_AskStr>(canvas);
		uiTip600_AskStr.Close (isShowMask:false,isImmediate:true);
		uiTip600_Message = UIDialog.Create<UITip600_Message>(canvas);
		uiTip600_Message.Close (isShowMask:false,isImmediate:true);
		uiTip500_Ny = UIDialog.Create<UITip500_Ny>(canvas);
		uiTip500_Ny.Close (isShowMask:false,isImmediate:true);
		uiTip500_NyLogout = UIDialog.Create<UITip500_NyLogout>(canvas);
		uiTip500_NyLogout.Close (isShowMask:false,isImmediate:true);
		uiTip600_GetStrTips = UIDialog.Create<UITip600_GetStrTips>(canvas);
		uiTip600_GetStrTips.Close (isShowMask:false,isImmediate:true);
		uiTip600_LoginTipA = UIDialog.Create<UITip600_LoginTipA>(canvas);
		uiTip600_LoginTipA.Close (isShowMask:false,isImmediate:true);
		uiTip600_ModeLock = UIDialog.Create<UITip600_ModelLock>(canvas);
		uiTip600_ModeLock.Close (isShowMask:false,isImmediate:true);
		uiTip600_GetNewMode = UIDialog.Create<UITip600_GetNewMode>(canvas);
		uiTip600_GetNewMode.Close (isShowMask:false,isImmediate:true);
		uiTip600_GuestToLogin = UIDialog.Create<UITip600_GuestToLogin>(canvas);
		uiTip600_GuestToLogin.Close (isShowMask:false, isImmediate:true);
		uiTipFloatSucceed = UIDialog.Create<UITipFloatSucceed>(canvas);
		uiTipFloatSucceed.Close (isShowMask:false, isImmediate:true);
		uiTipBoxLoginSucceed = UIDialog.Create<UITipBoxLoginSucceed>(canvas);
		uiTipBoxLoginSucceed.Close (isShowMask:false, isImmediate:true);
		// InitGuide reads the level list, so DataLevel must already hold its levels when this
		// scene wakes.
		InitGuide ();

		ui_Loading = UIDialog.Create<UI_Loading>(canvas);
		ui_Loading.Close (false, null, true);
    }

	public void InitGuide()
	{
		List<Level> list = Singleton<DataLevel>.Instance.GetLevelList ();
		// The list must hold at least one level. A first level with maxScore 0 creates both
		// guides. Any other score skips them, so the guide fields keep their previous values, or
		// null if never set.
		if (list [0].maxScore == 0) {
			ui_Guide_MainMenu = UIDialog.Create<UI_Guide_MainMenu>(canvas);
			ui_Guide_MainMenu.Close (false, null, true);
			ui_Guide_LevelMenu = UIDialog.Create<UI_Guide_LevelMenu>(canvas);
			ui_Guide_LevelMenu.Close (false, null, true);
		}
	}
}
