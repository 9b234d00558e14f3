/*
 * Counts interstitial chances and shows an ad on every pop_type-th chance, with pop_type taken
 * from UmengParams. ShowAd starts a coroutine that raises the count and decides once. It then
 * calls the Before hook at once and the After hook after the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InterstitialAdController : Singleton<InterstitialAdController>
{

    private enum POP_TYPE
    {
        hide = 0,//隐藏
        per_game = 1,
        two_games = 2,
        random = 3
    }

    /// <summary>
    /// Raised before each check, so with pop_type 3 the ads fall on the 3rd, 6th and 9th run of
    /// DoShowAd.
    /// </summary>
    private int popTimes = 0;

    void Awake()
    {
        popTimes = 0;
    }

    void IncresePopTimes()
    {
        popTimes++;
    }

    public void ShowAd(float delay = 1.0f)
    {
        // While IsFirstWin returns true no ad is tried and the count does not move.
        if (Singleton<DataStatistics>.Instance.IsFirstWin())
        {
            return;
        }
        StartCoroutine(DoShowAd(delay));
    }

    IEnumerator DoShowAd(float delay)
    {
        Singleton<InterstitialAdController>.Instance.IncresePopTimes();
        bool showInterAd = IsShowInterstitialAd();
        if (showInterAd)
        {
            Singleton<AdSdk>.Instance.ShowInterstitailBefore();
        }

        yield return new WaitForSeconds(delay);
        if (showInterAd)
        {
            Singleton<AdSdk>.Instance.ShowInterstitailAfter();
        }
    }

    /// <summary>
    /// 是否显示插屏广告
    /// 新游戏开始前，地图界面、底部按钮界面、结算界面返回按钮时
    /// </summary>
    /// <returns></returns>
    public bool IsShowInterstitialAd()
    {
        int popType = Singleton<UmengParams>.Instance.pop_type;
        bool show = false;
        // A pop_type of zero or less turns interstitials off and keeps the modulo away from zero;
        // a pop_type of 1 shows one every time.
        if (popType > 0)
        {
            show = (popTimes % popType == 0);
        }
        Debug.Log("ShowNewGameInterstitialAd popTimes = " + popTimes + ", pop_type = " + popType + ", show = " + show);
        return show;
    }
}
