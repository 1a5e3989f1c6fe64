/*
 * Holds one ruins story entry, reading the id, bossType, icon, difficultyLevel, levelLimit and
 * bossId fields once from JSON and exposing each through a getter with no setters.
 */
using UnityEngine;

public class RuinsBoxConfig
{
    private int id_;
    private int bossType_;
    private int icon_;
    private int difficultyLevel_;
    private int levelLimit_;
    private int bossId_;
    /// <summary>
    /// Every field is read at construction, so later changes to the JSON do not affect this object.
    /// </summary>
    public RuinsBoxConfig(JsonValue json)
    {
        id_ = json.Get("id").GetInt();
        bossType_ = json.Get("bossType").GetInt();
        icon_ = json.Get("icon").GetInt();
        difficultyLevel_ = json.Get("difficultyLevel").GetInt();
        levelLimit_ = json.Get("levelLimit").GetInt();
        bossId_ = json.Get("bossId").GetInt();
    }

    public int GetId()
    {
        return id_;
    }

    public int GetBossType()
    {
        return bossType_;
    }

    public int GetIcon()
    {
        return icon_;
    }

    /// <summary>
    /// Returns the difficultyLevel field.
    /// </summary>
    public int GetDifficulty()
    {
        return difficultyLevel_;
    }

    public int GetLevelLimit()
    {
        return levelLimit_;
    }

    public int GetBossId()
    {
        return bossId_;
    }
}
