/// <summary>
/// 剧情展示的配置信息
/// </summary>
public class MainPlotConfig
{
    public const int NORMAL_DUNGEON = 1;
    public const string SCENE_TYPE_KEY = "sceneType";
    public const string STORY_ID_KEY = "storyId";
    public const string LEVEL_KEY = "level";
    public const string ISSKIP_KEY = "isSkip";
    public const string DIALOGS_KEY = "dialogueIds";

    protected bool mCanSkip;
    protected int mSceneType;
    protected int mStoryId;
    protected int mLevel;
    protected string mDialogs;

    /// <summary>
    /// Reads five fields from one JSON object, using the key constants above.
    /// </summary>
    public MainPlotConfig(JsonValue data)
    {
        mSceneType = data.Get(SCENE_TYPE_KEY).GetInt();
        mStoryId = data.Get(STORY_ID_KEY).GetInt();
        mLevel = data.Get(LEVEL_KEY).GetInt();
        // An isSkip value of 0 makes the plot skippable; any other number makes it unskippable.
        mCanSkip = data.Get(ISSKIP_KEY).GetInt() == 0;
        mDialogs = data.Get(DIALOGS_KEY).GetString();
    }

    public int GetSceneType()
    {
        return mSceneType;
    }

    public int GetStoryId()
    {
        return mStoryId;
    }

    public int GetLevel()
    {
        return mLevel;
    }

    public string GetDialogs()
    {
        return mDialogs;
    }

    public bool CanSkip()
    {
        return mCanSkip;
    }

    public int GetUniqueKey()
    {
        return GetUniqueKey(mSceneType, mStoryId, mLevel);
    }

    public static int GetUniqueKey(int sceneType, int storyId, int level)
    {
        // Packs three ids into one int. For example, sceneType 1, storyId 23 and level 4 give
        // 1000000 + 230 + 4 = 1000234. Keys stay distinct only while level is 0–9 and storyId × 10
        // + level is below 1000000.
        return sceneType * 1000000 + storyId * 10 + level;
    }
}
