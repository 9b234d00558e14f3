/*
 * Decides on each ShowBanner call whether the Android banner should be up, then tells AdSdk to
 * show or hide it. The decision reads the remote show_type from UmengParams and, for first_rate,
 * the rated flag.
 */
using UnityEngine;

/// <summary>
/// banner广告控制
/// banner广告是否显示：
/// Normal广告：总是显示
/// First rate：第一次评价后显示
/// 非游戏状态下，Normal广告和First rate广告不显示
/// </summary>
public class BannerController : Singleton<BannerController>
{
    public enum SHOW_TYPE
    {
        hide = 0,//隐藏
        normal = 1,
        first_rate = 2,
        non_game = 3
    }

    /// <summary>
    /// Overwritten from UmengParams on every IsShowBanner call, so the value set in Awake lasts
    /// only until the first check.
    /// </summary>
    public SHOW_TYPE showType;
    
    void Awake()
    {
        showType = SHOW_TYPE.normal;
    }

    /// <summary>
    /// banner展示
    /// 游戏状态下显示
    /// </summary>
    public void ShowBanner()
    {
        if (IsShowBanner())
        {
            Singleton<AdSdk>.Instance.ShowBanner();
        }
        else
        {
            Singleton<AdSdk>.Instance.HideBanner();
        }
    }

    /// <summary>
    /// 隐藏banner
    /// 取消
    /// </summary>
    public void HideBanner()
    {
        Singleton<AdSdk>.Instance.HideBanner();
    }

	bool IsShowBanner ()
	{
        showType = (SHOW_TYPE)Singleton<UmengParams>.Instance.show_type;

        bool show = false;
        // In the Unity editor every type leaves show false; hide (0) and values outside the enum
        // also fall through the switch as false.
        if (Application.platform != RuntimePlatform.OSXEditor &&
            Application.platform != RuntimePlatform.WindowsEditor)
        {
            switch (showType)
            {
                case SHOW_TYPE.normal:
                    show = true;
                    break;
                case SHOW_TYPE.first_rate:
                    show = Singleton<DataStatistics>.Instance.isRated;
                    break;
                case SHOW_TYPE.non_game:
                    show = false;
                    break;
            }
        }

        Debug.Log("IsShowBanner show = " + show + ", showType = " + showType.ToString());
        return show;
	}
}
