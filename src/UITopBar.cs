/*
 * A battle HUD bar that shows the score, HP icons, the player's current shell type and, in
 * survival mode, enemy counts. Init sets which panels are visible: the survival panel and the
 * shell icon. After that, LateUpdate polls CtrlGameController.gGameController every frame to
 * refresh the score, HP and survival numbers. The pause button pauses the game and closes this
 * bar, and the pause dialog opens once the close finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopBar : UIDialog
{

	//计分模块
	public Text mText_Score;
	/// <summary>
	/// The displayed score. It lags behind the controller's score and catches up step by step.
	/// </summary>
	private int mScores = 0; //初始分数均为0

	// UI组件
	public Image mNormal;		// 普通
	public Image mThree;		// 分身
	public Image mJump;         // 跳跃
	public Image mFollow;       // 追踪

	public Image mHP1;
	public Image mHP2;
	public Image mHP3;

    public GameObject mSurvivalInfo;
    public Text mNum;
    public Text mNumLimit;



	private void Awake()
	{
		
	}
	protected override void Init() {
        base.Init();
        ShowSurvivalInfo();
        ShowPlayerShell();
	}



	//分数更新函数
	public void SetScores()
	{
		int score = CtrlGameController.gGameController.GetScores();
		//保持计分的递增
		if(mScores < score)
		{
			// Rises by only one per call, so a jump from 10 to 15 takes five frames to show. A
			// lower controller score is never reflected.
			mScores ++;
		}
		//更新屏幕上的计分
		mText_Score.text = mScores.ToString(); 
	}

	public void SetSurvivalInfo() {
		// Outside survival mode the count texts are left untouched.
		if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.survival) {
			int num = CtrlGameController.gGameController.GetmEnemyExistNum ();
			int numLimit = CtrlGameController.gGameController.GetmEnemycharacterNum ();

			mNum.text = num.ToString ();
			mNumLimit.text = numLimit.ToString ();
		}
	}

	public void SetHP()
	{
		int hp = CtrlGameController.gGameController.GetPlayerHP();

		// Icons hide from mHP1 downward, so hp 1 shows only mHP3. Values outside 0–3 leave the
		// icons as they were.
		switch(hp)
		{
		case 0:
			mHP1.gameObject.SetActive(false);
			mHP2.gameObject.SetActive(false);
			mHP3.gameObject.SetActive(false);
			break;
		case 1:
			mHP1.gameObject.SetActive(false);
			mHP2.gameObject.SetActive(false);
			mHP3.gameObject.SetActive(true);
			break;
		case 2:
			mHP1.gameObject.SetActive(false);
			mHP2.gameObject.SetActive(true);
			mHP3.gameObject.SetActive(true);
			break;
		case 3:
			mHP1.gameObject.SetActive(true);
			mHP2.gameObject.SetActive(true);
			mHP3.gameObject.SetActive(true);
			break;

		}
	}

    public void ShowSurvivalInfo() {
        if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.survival) {
            mSurvivalInfo.SetActive(true);
        } else {
            mSurvivalInfo.SetActive(false);
        }
    }

	public void ShowPlayerShell()
	{
		TankAbstracts player = CtrlGameController.gGameController.GetPlayer();
		
		string shellName = player.GetShellName();
		
		// Exactly one icon is shown for a known shell, and the navigation shell maps to mJump. An
		// unknown name changes nothing.
		switch (shellName)
		{
		case "Shell_Normal_Player":
			mNormal.gameObject.SetActive(true);
			mThree.gameObject.SetActive(false);
			mFollow.gameObject.SetActive(false);
			mJump.gameObject.SetActive(false);
			break;
			
		case "Shell_Triple_Player":
			mNormal.gameObject.SetActive(false);
			mThree.gameObject.SetActive(true);
			mFollow.gameObject.SetActive(false);
			mJump.gameObject.SetActive(false);
			break;
			
		case "Shell_Following_Player":
			mNormal.gameObject.SetActive(false);
			mThree.gameObject.SetActive(false);
			mFollow.gameObject.SetActive(true);
			mJump.gameObject.SetActive(false);
			break;
			
		case "Shell_Navigation_Player":
			mNormal.gameObject.SetActive(false);
			mThree.gameObject.SetActive(false);
			mFollow.gameObject.SetActive(false);
			mJump.gameObject.SetActive(true);
			break;
			
		}
	}

    public void PauseButton() {

        // Does nothing when the game is already paused.
        if (!CtrlGameController.gGameController.GetIsPause())
        {
            CtrlGameController.gGameController.OnPauseGame();

            // The pause dialog is shown in the close callback, so it appears only after this bar
            // has closed.
            Close(true, () =>
            {                
                CtrlUIBattleScenceController.uiPause.Show(true, null, this);
            }, true);


        }
        else
        {
            return;
        }
    }

	/// <summary>
	/// Runs after Update, so it reads values the game logic set this frame.
	/// </summary>
	private void LateUpdate()
	{
		SetScores();
        SetSurvivalInfo();
		SetHP();
	}

	/// <summary>
	/// Closing triggers the pause logic, whose GetIsPause check stops a second pause.
	/// </summary>
	protected override void OnClose() {
		PauseButton ();
	}
}
