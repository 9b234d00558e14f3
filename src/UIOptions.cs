/*
 * Options dialog that mirrors four stored settings (music, sound, vibration, left-hand gamepad)
 * into toggles and writes every toggle change straight back to DataSetting. It also swaps the
 * login and logout buttons by the FBSdk login state. Login and logout results are reported through
 * tip dialogs owned by either the menu or the battle scene controller, chosen by comparing the
 * current scene name with "MenuSence". Logout first shows a UITip500_NyLogout confirmation that is
 * handed FBLogoutCb and calls it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptions : UIDialog
{
    public Text mUserName;
    public Toggle mSound;
    public Toggle mMusic;
    public Toggle mVibrate;
    public Toggle mLeftHand;
    public GameObject mSoundON;
    public GameObject mSoundOFF;
    public GameObject mMusicON;
    public GameObject mMusicOFF;
    public GameObject mVibrateON;
    public GameObject mVibrateOFF;
    public GameObject mLeftHandON;
    public GameObject mLeftHandOFF;
    public GameObject mLoginBtn;
    public GameObject mLogoutBtn;

    protected override void Init()
    {
        base.Init();

        bool music = Singleton<DataSetting>.Instance.GetSettingData().BGAudio;
        bool sound = Singleton<DataSetting>.Instance.GetSettingData().ParticalAudio;
        bool vibrate = Singleton<DataSetting>.Instance.GetSettingData().Vibrate;
        bool leftHand = Singleton<DataSetting>.Instance.GetSettingData().GamePadInLeft;
        // isOn is set before the listeners are added, so these assignments fire no handler; the
        // direct calls below then draw the ON/OFF images and apply the mute state once.
        mMusic.isOn = music;
        mSound.isOn = sound;
        mVibrate.isOn = vibrate;
        mLeftHand.isOn = leftHand;
        mMusic.onValueChanged.AddListener(OnMusicToggle);
        mSound.onValueChanged.AddListener(OnSoundToggle);
        mVibrate.onValueChanged.AddListener(OnVibrateToggle);
        mLeftHand.onValueChanged.AddListener(OnGamePadToggle);
        OnMusicToggle(mMusic.isOn);
        OnSoundToggle(mSound.isOn);
        OnVibrateToggle(mVibrate.isOn);
        OnGamePadToggle(mLeftHand.isOn);

        // 根据FB登录情况判断显示
        if (Singleton<FBSdk>.Instance.IsLoggedIn())
        {
            mLoginBtn.SetActive(false);
            mLogoutBtn.SetActive(true);
            mUserName.text = Singleton<DataUser>.Instance.userItem._name;
        }
        else
        {
            mLoginBtn.SetActive(true);
            mLogoutBtn.SetActive(false);
        }
    }

    public void OnMusicToggle(bool isOn)
    {
        // Each handler reads the current Setting, changes one field and hands it back to
        // SetSettingData, so the other fields keep their stored values.
        Setting setting = Singleton<DataSetting>.Instance.GetSettingData();
        setting.BGAudio = isOn;
        SaveSetting(setting);
        SetObjActive(mMusicON, mMusicOFF, isOn);
        // Music off mutes the SoundManager; the sound, vibrate and gamepad handlers only store
        // their flag and swap their images.
        Singleton<SoundManager>.Instance.SetMute(!setting.BGAudio);

		CloseAudio();

    }

    public void OnSoundToggle(bool isOn)
    {
        Setting setting = Singleton<DataSetting>.Instance.GetSettingData();
        setting.ParticalAudio = isOn;
        SaveSetting(setting);
        SetObjActive(mSoundON, mSoundOFF, isOn);
    }

    public void OnVibrateToggle(bool isOn)
    {
        Setting setting = Singleton<DataSetting>.Instance.GetSettingData();
        setting.Vibrate = isOn;
        SaveSetting(setting);
        SetObjActive(mVibrateON, mVibrateOFF, isOn);
    }

    public void OnGamePadToggle(bool isOn)
    {
        Setting setting = Singleton<DataSetting>.Instance.GetSettingData();
        setting.GamePadInLeft = isOn;
        SaveSetting(setting);
        SetObjActive(mLeftHandON, mLeftHandOFF, isOn);
    }

    /// <summary>
    /// UI Button
    /// FB Login
    /// </summary>
    public void FBLogin()
    {
        // The login result decides both the button swap and whether the tip shows success or
        // failure; the user name is read from DataUser only after success.
        Singleton<DataUser>.Instance.LoginFacebook(delegate (bool result)
       {
           if (result)
           {
               mLoginBtn.SetActive(false);
               mLogoutBtn.SetActive(true);
               mUserName.text = Singleton<DataUser>.Instance.userItem._name;

               // Any scene name other than "MenuSence" routes the tip to the battle scene
               // controller.
               if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
               {
                   CtrlMenuUIController.uiTipBoxLoginSucceed.Show();
                   CtrlMenuUIController.uiTipBoxLoginSucceed.SetContent(true, string.Empty);
               }
               else
               {
                   CtrlUIBattleScenceController.uiTipBoxLoginSucceed.Show();
                   CtrlUIBattleScenceController.uiTipBoxLoginSucceed.SetContent(true, string.Empty);
               }
           }
           else
           {
               if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
               {
                   CtrlMenuUIController.uiTipBoxLoginSucceed.Show();
                   CtrlMenuUIController.uiTipBoxLoginSucceed.SetContent(false, string.Empty);
               }
               else
               {
                   CtrlUIBattleScenceController.uiTipBoxLoginSucceed.Show();
                   CtrlUIBattleScenceController.uiTipBoxLoginSucceed.SetContent(false, string.Empty);
               }
           }
       });
    }

    /// <summary>
    /// UI Buttom
    /// FB Log out 
    /// </summary>
    public void FBLogout()
    {
        // Logout is not done here; the confirmation dialog receives FBLogoutCb and runs it only
        // when its Logout button is pressed.
        if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
        {
            CtrlMenuUIController.uiTip500_NyLogout.Show();
            CtrlMenuUIController.uiTip500_NyLogout.SetLogoutCb(FBLogoutCb);

        }
        else
        {
            CtrlUIBattleScenceController.uiTip500_NyLogout.Show();
            CtrlUIBattleScenceController.uiTip500_NyLogout.SetLogoutCb(FBLogoutCb);
        }
    }

    public void FBLogoutCb()
    {
        // Once FBSdk finishes logging out, the stored user is replaced by a new UserItem before
        // the buttons switch back to login.
        Singleton<FBSdk>.Instance.Logout(delegate
        {
            Singleton<DataUser>.Instance.SetUserItem(new UserItem());

            mLoginBtn.SetActive(true);
            mLogoutBtn.SetActive(false);

            if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
            {
                CtrlMenuUIController.uiTipFloatSucceed.Show();
                CtrlMenuUIController.uiTipFloatSucceed.SetContent(true, string.Empty);
            }
            else
            {
                CtrlUIBattleScenceController.uiTipFloatSucceed.Show();
                CtrlUIBattleScenceController.uiTipFloatSucceed.SetContent(true, string.Empty);
            }

        });
    }

    protected override void OnClose()
    {
        // Counts every UIDialog under the object named "Canvas"; the dialog closes itself only
        // when it is the only one found, and with two or more the close request does nothing.
        UIDialog[] menuObjUiDialogList = GameObject.Find("Canvas").GetComponentsInChildren<UIDialog>();
        if (menuObjUiDialogList.Length == 1)
        {
            Close(true, null,true);
        }
    }

    public void SaveSetting(Setting setting)
    {
        Singleton<DataSetting>.Instance.SetSettingData(setting);
    }

    /// <summary>
    /// Exactly one of the pair is left active: objON when ON is true, objOFF otherwise.
    /// </summary>
    public void SetObjActive(GameObject objON, GameObject objOFF, bool ON)
    {
        if (ON)
        {
            objON.SetActive(true);
            objOFF.SetActive(false);
        }
        else
        {
            objON.SetActive(false);
            objOFF.SetActive(true);
        }
    }
}
