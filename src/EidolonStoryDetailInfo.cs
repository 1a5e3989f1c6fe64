/// <summary>
/// Holds one row of the story detail config, reading only "id", "difficultyLevel" and "levelLimit"
/// from its JSON. The manager keys these rows by difficulty level, and item cards use the level
/// limit for their difficulty buttons.
/// </summary>
public class EidolonStoryDetailInfo
{
    private int id_;

    private int nature_;

    private int icon_;

    private int diffcultyLevel_;

    private int levelLimit_;
    
    private int starNum_;

    public EidolonStoryDetailInfo(JsonValue jsonData)
    {
        this.id_ = jsonData.Get("id").GetInt();
        this.diffcultyLevel_ = jsonData.Get("difficultyLevel").GetInt();
        this.levelLimit_ = jsonData.Get("levelLimit").GetInt();
    }

    public int GetId()
    {
        return id_;
    }

    public int GetDiffcultyLevel()
    {
        return diffcultyLevel_;
    }

    public int GetLevelLimit()
    {
        return levelLimit_;
    }
}
