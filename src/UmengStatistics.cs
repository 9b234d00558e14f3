/*
 * Static event names plus thin wrappers that forward statistics to AdSdk. Level calls build a key
 * from the battle type and a level number padded to two digits, log it and pass it on. Event calls
 * pass the name, and an optional single key and value, unchanged.
 */
using UnityEngine;

public class UmengStatistics
{
    //dictionary key
    public static string fb_login_welcome = "fb_login_welcome";
    public static string fb_login_welcome_result = "fb_login_welcome_result";
    public static string fb_login_welcome_tipA = "fb_login_welcome_tipA";
    public static string fb_login_welcome_tipA_result = "fb_login_welcome_tipA_result";
    public static string fb_login_option = "fb_login_option";
    public static string fb_login_option_result = "fb_login_option_result";
    public static string fb_login_guest = "fb_login_guest";
    public static string fb_login_guest_result = "fb_login_guest_result";

    /// <summary>
    /// These and the names above are event ids for OnEvent or OnEventParams; each string equals its
    /// field name, and most have a matching _result name.
    /// </summary>
    public static string fb_login_box_invite_tipA = "fb_login_box_invite_tipA";
    public static string fb_login_box_invite_tipA_result = "fb_login_box_invite_tipA_result";
    public static string fb_login_box_give_tipA = "fb_login_box_give_tipA";
    public static string fb_login_box_give_tipA_result = "fb_login_box_give_tipA_result";
    public static string fb_login_box_askfor_tipA = "fb_login_box_askfor_tipA";
    public static string fb_login_box_askfor_tipA_result = "fb_login_box_askfor_tipA_result";
    public static string fb_login_topbar_add_tipA = "fb_login_topbar_add_tipA";
    public static string fb_login_topbar_add_tipA_result = "fb_login_topbar_add_tipA_result";
    public static string fb_login_survival_btn_tipB = "fb_login_survival_btn_tipB";
    public static string fb_login_survival_btn_tipB_result = "fb_login_survival_btn_tipB_result";
    public static string fb_login_level_tipB = "fb_login_level_tipB";
    public static string fb_login_level_tipB_result = "fb_login_level_tipB_result";
    public static string fb_login_battle_next_btn_tipC = "fb_login_battle_next_btn_tipC";
    public static string fb_login_battle_next_btn_tipC_result = "fb_login_battle_next_btn_tipC_result";
    public static string fb_login_share = "fb_login_share";
    public static string fb_login_share_result = "fb_login_share_result";

    //消息类
    public static string fb_message_give = "fb_message_give";
    public static string fb_message_askfor = "fb_message_askfor";
    public static string fb_message_invite = "fb_message_invite";

    /// <summary>
    /// RateController sends this with the key "star" and the star count as the value.
    /// </summary>
    public static string rate_stars_num = "rate_stars_num";//评分数量
    public static string vit_not_enough = "vit_not_enough";//体力不足

    /// <summary>
    /// Thin forwarder; when AdSdk has no activity, the event is dropped.
    /// </summary>
    public static void OnEvent(string eventId)
    {
        Singleton<AdSdk>.Instance.OnEvent(eventId);
    }

    /// <summary>
    /// Carries exactly one parameter pair per event.
    /// </summary>
    public static void OnEventParams(string eventId, string k, string v)
    {
        Singleton<AdSdk>.Instance.OnEventParams(eventId, k, v);
    }

    public static void StartLevel(string battleType, int levelId)
    {
        // D2 pads to at least two digits: battle type "survival" with level 5 gives "survival_05",
        // and level 123 gives "survival_123".
        string key = string.Format("{0}_{1:D2}", battleType, levelId);
        Debug.Log("UmengStatistics StartLevel key = " + key);
        Singleton<AdSdk>.Instance.StartLevel(key);
    }

    public static void FinishLevel(string battleType, int levelId)
    {
        // Uses the same key format as StartLevel, so the start, finish and fail records for a
        // level share one key.
        string key = string.Format("{0}_{1:D2}", battleType, levelId);
        Debug.Log("UmengStatistics FinishLevel key = " + key);
        Singleton<AdSdk>.Instance.FinishLevel(key);
    }

    public static void FailLevel(string battleType, int levelId)
    {
        string key = string.Format("{0}_{1:D2}", battleType, levelId);
        Debug.Log("UmengStatistics FailLevel key = " + key);
        Singleton<AdSdk>.Instance.FailLevel(key);
    }

}
