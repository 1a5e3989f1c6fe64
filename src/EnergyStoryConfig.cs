/*
 * Holds one energy story entry read from a JSON object; EnergyStoryManager keys these entries by
 * GetId.
 */
using System.Text;

public class EnergyStoryConfig
{
    private int id_;
    private int nature_;
    private int icon_;
    private int rate_;
    private int difficultyLevel_;
    private int levelLimit_;
    private string dropStr_;

    public EnergyStoryConfig(JsonValue json)
    {
        id_ = json.Get("id").GetInt();
        nature_ = json.Get("nature").GetInt();
        icon_ = json.Get("icon").GetInt();
        rate_ = json.Get("rate").GetInt();
        difficultyLevel_ = json.Get("difficultyLevel").GetInt();
        levelLimit_ = json.Get("levelLimit").GetInt();
        // Kept as the raw "showDropInfo" string; GetShowDropJson returns it unparsed.
        dropStr_ = json.Get("showDropInfo").GetString();
    }

    public int GetId()
    {
        return id_;
    }

    public int GetNature()
    {
        return nature_;
    }

    public int GetIcon()
    {
        return icon_;
    }

    public int GetRate()
    {
        return rate_;
    }

    public int GetDifficutyLevel()
    {
        return difficultyLevel_;
    }

    public int GetLevelLimit()
    {
        return levelLimit_;
    }

    public string GetShowDropJson()
    {
        return dropStr_;
    }
}
