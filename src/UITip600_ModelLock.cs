/*
 * Dialog showing a message; PlayNow closes it and, only when SetMode was given "Hero", switches
 * the main menu to its normal mode.
 */
using UnityEngine;

public class UITip600_ModelLock : UIDialog
{
	private string Mode;
	public UnityEngine.UI.Text text;
	public void SetMode(string mode) {
		Mode = mode;
	}
	public void SetText(string str) {
		text.text = str;
	}

	protected override void OnClose() {
		Close(true, null, true);
	}
	
	public void PlayNow() {
		UIMainMenu mainMenu = CtrlMenuUIController.uiMainMenu;
		// The mode check runs in the close callback, so the switch happens as the dialog closes.
		Close (true, delegate {
			if(Mode == "Hero") {
				CtrlMenuUIController.uiMainMenu.NormalMode();
			}
		}, true);
	}
}
