/// <summary>
/// Maps the one known key to fixed English text; any other key, including null, returns an empty
/// string.
/// </summary>
public class Localization
{
    public Localization()
    {

    }

    public static string COMMENT_REWARD = "COMMENT_REWARD";

    public static string GetLocalizedString(string key)
    {
        if (key == COMMENT_REWARD)
        {
            return "Thanks for your rating. Please check your extra 2 powers in your Gift Box.";
        }

        return string.Empty;
    }
}
