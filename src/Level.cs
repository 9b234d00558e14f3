/// <summary>
/// Plain data record for one level: its ID and name, unlock flags for the normal, hero, infinite
/// and survival modes, and score statistics for normal, hero and survival play. Both constructors
/// reset every flag to false and every statistic to zero. All fields are public and have no logic,
/// so callers set them directly. ToString reports only the ID.
/// </summary>
public class Level
{
    /// <summary>
    /// Leaves ID and Name as empty strings rather than null.
    /// </summary>
    public Level()
    {
        this.ID = string.Empty;
        this.Name = string.Empty;
        this.NormalUnLock = false;

        this.Score = 0;
        this.Rank = 0;
        this.maxScore = 0;
        this.maxRank = 0;

        this.HeroUnLock = false;
        this.HeroScore = 0;
        this.HeroRank = 0;
        this.maxHeroScore = 0;
        this.maxHeroRank = 0;

        this.InfinitUnLock = false;

        this.SurvivalUnLock = false;

        this.KillNum = 0;
        this.RemainHP = 0;
        this.UseTime = 0;
        this.SurvivalScore = 0;
        this.maxKillNum = 0;
        this.maxRemainHP = 0;
        this.maxUseTime = 0;
        this.maxSurvivalScore = 0;
    }

    /// <summary>
    /// Resets the same fields as the parameterless constructor, so a field added to the class must
    /// be reset in both.
    /// </summary>
    public Level(string id, string name)
    {
        this.ID = id;
        this.Name = name;
        this.NormalUnLock = false;

        this.Score = 0;
        this.Rank = 0;
        this.maxScore = 0;
        this.maxRank = 0;

        this.HeroUnLock = false;
        this.HeroScore = 0;
        this.HeroRank = 0;
        this.maxHeroScore = 0;
        this.maxHeroRank = 0;

        this.InfinitUnLock = false;

        this.SurvivalUnLock = false;

        this.KillNum = 0;
        this.RemainHP = 0;
        this.UseTime = 0;
        this.SurvivalScore = 0;
        this.maxKillNum = 0;
        this.maxRemainHP = 0;
        this.maxUseTime = 0;
        this.maxSurvivalScore = 0;
    }

    public string ID;
    public string Name;
    public bool NormalUnLock;
    //score statistics
    public int Score;
    public int Rank;
    public int maxScore;
    public int maxRank;

    public bool HeroUnLock;
    //score statistics
    public int HeroScore;
    public int HeroRank;
    public int maxHeroScore;
    public int maxHeroRank;

    public bool InfinitUnLock;

    public bool SurvivalUnLock;
    //score statistics
    public int KillNum;
    public int RemainHP;
    public float UseTime;
    public int SurvivalScore;
    public int maxKillNum;
    public int maxRemainHP;
    public float maxUseTime;
    public int maxSurvivalScore;

    public override string ToString()
    {
        // Only the ID is printed, so two levels with the same ID print the same.
        return "Level id = " + this.ID;
    }
}
