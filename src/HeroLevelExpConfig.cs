/// <summary>
/// Holds one row of the hero level experience configuration, filled by Init from JSON: hero id,
/// level, experience and an unlock string. GetKeyFormat joins id and level with an underscore, e.g.
/// hero 101 at level 5 gives "101_5". GetUnlockKey parses the stored unlock string into a JsonValue
/// again on each call.
/// </summary>
public class HeroLevelExpConfig
{
    private int id_;
    private int level_;
    private int exp_;
    private string unlockKey_;
    public HeroLevelExpConfig()
    {
    }
    public void Init(JsonValue json)
    {
        id_ = json.Get("heroId").GetInt();
        level_ = json.Get("level").GetInt();
        exp_ = json.Get("exp").GetInt();
        unlockKey_ = json.Get("levelUnlock").GetString();
    }
    public int GetId()
    {
        return id_;
    }
    /// <summary>
    /// 等级
    /// </summary>
    public int GetLevel()
    {
        return level_;
    }
    /// <summary>
    /// 经验
    /// </summary>
    public int GetExp()
    {
        return exp_;
    }
    /// <summary>
    /// 格式key
    /// </summary>
    public string GetKeyFormat()
    {
        return id_ + "_" + level_;
    }

    //解锁相关。
    public JsonValue GetUnlockKey()
    {
        return JsonUtility.ToObjectFromJS(unlockKey_);
    }
}
