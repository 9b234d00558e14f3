/*
 * Holds remotely set switches for notifications, the banner and interstitials. Awake sets
 * defaults, and UpdateData then overwrites each value whose key appears in the two parameter
 * groups fetched through AdSdk. In the Unity editor, or when a key is missing, the default stays.
 * show_type feeds BannerController and pop_type feeds InterstitialAdController.
 */
using System.Collections.Generic;
using UnityEngine;

public class UmengParams : Singleton<UmengParams>
{
    public int wake_type
    {
        get;
        private set;
    }

    public int app_invite
    {
        get;
        private set;
    }

    public int show_type
    {
        get;
        private set;
    }

    public int back_game
    {
        get;
        private set;
    }

    public int pop_type
    {
        get;
        private set;
    }

    void Awake()
    {
        // Defaults go in first because UpdateData replaces only the keys it finds; for example the
        // default pop_type of 3 shows an interstitial on every third chance.
        wake_type = 99;
        app_invite = 1;

        show_type = 1;
        back_game = 1;
        pop_type = 3;
        UpdateData();
    }

    public void UpdateData()
    {
        if (Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            //PC端数据
        }
        else
        {
            string notificationStr = Singleton<AdSdk>.Instance.callUmeng("notification_ctrl");
            Dictionary<string, string> notificationDic = Singleton<AdSdk>.Instance.ParseUmengParam(notificationStr);

            if (notificationDic.ContainsKey("wake_type"))
            {
                // A value that is not an integer makes int.Parse throw, which skips every
                // assignment after it.
                wake_type = int.Parse(notificationDic["wake_type"]);
            }
            if (notificationDic.ContainsKey("app_invite"))
            {
                app_invite = int.Parse(notificationDic["app_invite"]);
            }

            string bannerStr = Singleton<AdSdk>.Instance.callUmeng("in_app_banner_ctrl");
            Dictionary<string, string> bannerDic = Singleton<AdSdk>.Instance.ParseUmengParam(bannerStr);

            if (bannerDic.ContainsKey("show_type"))
            {
                show_type = int.Parse(bannerDic["show_type"]);
            }
            if (bannerDic.ContainsKey("back_game"))
            {
                back_game = int.Parse(bannerDic["back_game"]);
            }

            if (bannerDic.ContainsKey("pop_type"))
            {
                pop_type = int.Parse(bannerDic["pop_type"]);
            }
        }
    }
}
