/*
 * Passes calls from the game to the current Android activity through AndroidJavaObject. These
 * calls cover ads, the rate prompt, the quit view, remote parameters and level and event
 * statistics. Awake runs Init, which fetches the activity once. Every later call goes through
 * SafeCall, which does nothing when the enable flag is off or no activity was obtained, and each
 * method name it sends must exist on the Java side of the activity.
 */
using UnityEngine;
using System.Collections.Generic;

///
///调用Android端的函数接口
///
public class AdSdk : Singleton<AdSdk>
{
    /// <summary>
    /// Activity handle set by Init; while it is null every call below is skipped and
    /// SafeCall&lt;T&gt; yields default(T).
    /// </summary>
    private AndroidJavaObject sdk;

    //暂时不做后台数据开关控制
    private bool enable = true;

    void Awake()
    {
        Init();
    }

    private void SafeCall(string method, params object[] args)
    {
        if (!enable)
            return;
        if (sdk != null)
        {
            sdk.Call(method, args);
        }
    }

    /// <summary>
    /// Typed variant; for a string result the fallback default(T) is null, not an empty string.
    /// </summary>
    private T SafeCall<T>(string method, params object[] args)
    {
        if (!enable)
            return default(T);
        if (sdk != null)
        {
            return sdk.Call<T>(method, args);
        }

        return default(T);
    }

    /// <summary>
    /// 获取当前Android Activity
    /// </summary>
    public void Init()
    {
        if (!enable)
            return;

        AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        sdk = cls.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// 显示banner广告
    /// </summary>
    public void ShowBanner()
    {
        SafeCall("showBanner");
    }

    /// <summary>
    /// 关闭banner广告
    /// </summary>
    public void HideBanner()
    {
        SafeCall("hideBanner");
    }

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    public void ShowInterstitailBefore()
    {
        // InterstitialAdController calls this at once and ShowInterstitailAfter only after its
        // delay.
        SafeCall("showInterstitialBefore");
    }

    public void ShowInterstitailAfter()
    {
        SafeCall("showInterstitialAfter");
    }

    /// <summary>
    /// 退出游戏时，跳转到更多游戏页面
    /// </summary>
    public void Quit()
    {
        SafeCall("switchQuitViewInUIThread");
    }

    #region Umeng SDK接口

    /// <summary>
    /// Reads one remote parameter group by key; off Android, or when the call is skipped, the
    /// result is empty or null, and ParseUmengParam treats both the same way.
    /// </summary>
    public string callUmeng(string key)
    {
        string umengStr = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            umengStr = SafeCall<string>("callUmeng", key);
        }
        return umengStr;
    }

    public Dictionary<string, string> ParseUmengParam(string umengStr)
    {
        // Expects text made of {key=value} groups; for example "{a=1}{b=2}" yields a=1 on the
        // first pass and b=2 on the second, then no '{' is left and the loop breaks.
        var dic = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(umengStr))
        {
            Debug.LogError("Utils::ParseUmengParam umengStr == null");
        }
        else
        {
            while (true)
            {
                // Only the first '{' and the first '}' after it are taken each pass, and the
                // matched span is removed afterwards, so the loop always ends.
                int fi = umengStr.IndexOf('{');
                int bi = umengStr.IndexOf('}', fi + 1);
                if (fi == -1 || bi == -1)
                {
                    break;
                }
                // The span runs from '{' to '}' inclusive, so it is at least two characters long
                // and the two Substring calls below strip exactly the braces.
                string keyV = umengStr.Substring(fi, bi - fi + 1);
                if (!string.IsNullOrEmpty(keyV))
                {
                    keyV = keyV.Substring(1);
                    keyV = keyV.Substring(0, keyV.Length - 1);
                    string[] keyS = keyV.Split('=');
                    // Groups with no '=' or with more than one, such as {x=1=2}, are dropped; a
                    // key that repeats makes Dictionary.Add throw.
                    if (keyS.Length == 2)
                    {
                        string key = keyS[0];
                        string value = keyS[1];
                        dic.Add(key, value);
                    }
                }
                umengStr = umengStr.Remove(fi, bi - fi + 1);
            }
        }
        return dic;
    }

    #endregion

    #region 点击 评价框

    public void ShowRate()
    {
        SafeCall("showRate");
    }

    #endregion

    #region 关卡统计

    /// <summary>
    /// 通关统计
    /// </summary>
    /// <param name="key">关卡名</param>
    public void StartLevel(string key)
    {
        SafeCall("startLevel", key);
    }

    public void FinishLevel(string key)
    {
        SafeCall("finishLevel", key);
    }

    public void FailLevel(string key)
    {
        SafeCall("failLevel", key);
    }

    public void OnEvent(string eventId)
    {
        SafeCall("onEvent", eventId);
    }

    public void OnEventParams(string eventId, string k, string v)
    {
        SafeCall("onEventParams", eventId, k, v);
    }

    #endregion
}
