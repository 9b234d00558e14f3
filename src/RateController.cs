/*
 * Decides from the win count when to offer the rating prompt. Rate handles the star rating the
 * player gives: it logs the rating and passes high ratings to the Android rate call.
 */
using UnityEngine;

/// <summary>
/// 評価星数控制
/// </summary>
public class RateController : Singleton<RateController>
{
    private const int RATE_NOTICE_OFF = 0;
    private const int RATE_NOTICE_1 = 1;
    private const int RATE_NOTICE_2 = 10;

    /// <summary>
    /// 是否显示评价框
    /// </summary>
    /// <returns></returns>
    public bool IsShowRate()
    {
        bool show = false;
        if (!Singleton<DataStatistics>.Instance.isRated)
        {
            int winTimes = Singleton<DataStatistics>.Instance.winTimes;
            // While not yet rated, the prompt shows at win 1 and at every multiple of 10; a win
            // count of 0 also passes the modulo test.
            if (winTimes == RATE_NOTICE_1)
            {
                show = true;
            }
            else if( winTimes % RATE_NOTICE_2 == RATE_NOTICE_OFF)
            {
                show = true;
            }
        }
        Debug.Log("RateController IsShowRate show = " + show + ", winTimes = " + Singleton<DataStatistics>.Instance.winTimes);
        return show;
    }

    /// <summary>
    /// 评价通过
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    bool IsRatePass(int star)
    {
        // Ratings of 4 and above pass; 3 or fewer do not.
        return star > 3;
    }

    /// <summary>
    /// 评价回调
    /// </summary>
    /// <param name="star"></param>
    public void Rate(int star)
    {
        Singleton<DataMessage>.Instance.CreateSystemMessage("Rate game reward", "2", null);
        UmengStatistics.OnEventParams(UmengStatistics.rate_stars_num, "star", star.ToString());
        if (IsRatePass(star))
        {
            Singleton<AdSdk>.Instance.ShowRate();
        }
        Debug.Log("RateController Rate star = " + star);
        // Runs whatever the star count, so every rating marks the player as rated.
        Singleton<DataStatistics>.Instance.SetRated();
    }
}
