/*
 * Dialog announcing a newly available mode. The caller sets the mode and an optional play-now
 * callback, and OnShow displays the hero or survival box to match, or neither for other modes.
 * Play Now runs the callback and then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITip600_GetNewMode : UIDialog
{
	public Button uiCloseBtn;
	public Button uiPlayNowBtn;
	public GameObject uiHeroBoxGo;
	public GameObject uiSurvivalBoxGo;
	private Callback callback;

	private Define.Mode mode;


	private void Awake()
	{
		uiCloseBtn.onClick.AddListener (OnCloseBtn);
		uiPlayNowBtn.onClick.AddListener (OnPlayNowBtn);
		uiHeroBoxGo.SetActive (false);
		uiSurvivalBoxGo.SetActive (false);
	}

	private void OnCloseBtn()
	{
		Close (true, null, true);
	}

	private void OnPlayNowBtn()
	{
		if (callback != null) 
		{
			callback ();
		}
		OnCloseBtn ();
	}

	protected override void OnShow()
	{
		base.OnShow ();

		// Both boxes are reset first so a box from an earlier showing does not stay visible.
		uiHeroBoxGo.SetActive (false);
		uiSurvivalBoxGo.SetActive (false);
		if (mode == Define.Mode.hero) 
		{
			uiHeroBoxGo.SetActive (true);
		} 
		else if (mode == Define.Mode.survival) 
		{
			uiSurvivalBoxGo.SetActive (true);
		}
	}

	public void SetMode(Define.Mode m)
	{
		mode = m;
	}

	public void SetCallback(Callback cb)
	{
		callback = cb;
	}
}
