/*
 * Holds one chapter's row of the UI table; JSON deserialization fills the public properties, and
 * the JsonIgnore fields keep values derived from them. Init must run once after loading. It parses
 * the two star-reward strings and the boss-id string into JsonValue, sorts the rewards into normal
 * and difficult by their storyType, replaces both chapter names with translated text, and clears
 * the raw strings. GetStarRewardJson and GetBossId read only those derived fields, so they depend
 * on Init having run.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
/// <summary>
/// 剧情章节数据（UI配表）
/// </summary>
public class StoryUIChapterConfig
{

    /// <summary>
    /// 星级奖励信息
    /// </summary>
    [JsonIgnore]
    private JsonValue starRewardJson_;

    /// <summary>
    /// Set by Init to the "starRewardInfo" of the reward entry whose storyType is 1.
    /// </summary>
    [JsonIgnore]
    private JsonValue normalStarReward;

    /// <summary>
    /// Set by Init to the "starRewardInfo" of the reward entry whose storyType is anything other
    /// than 1.
    /// </summary>
    [JsonIgnore]
    private JsonValue difficulStarReward;

    /// <summary>
    /// bossID信息
    /// </summary>
    [JsonIgnore]
    private JsonValue bossIdJson;
    /// <summary>
    /// 章节ID
    /// </summary>
    public int chapterId { get; set; }
    /// <summary>
    /// 章节介绍
    /// </summary>
    public string chapterDesc { get; set; }
    /// <summary>
    /// 章节名字
    /// </summary>
    public string chapterName { get; set; }

    public string chapterNameDif { get; set; }
    /// <summary>
    /// 图标
    /// </summary>
    public string icon { get; set; }

    public string iconDifficulity { get; set; }

    public string bg { get; set; }

    public string bgDifficlity { get; set; }
    /// <summary>
    /// 限制等级
    /// </summary>
    public int levelLimit { get; set; }
    /// <summary>
    /// 一星的时间限制
    /// </summary>
    public int timeout1 { get; set; }

    public int timeout2 { get; set; }

    public int timeout3 { get; set; }
    /// <summary>
    /// 怪物最小等级
    /// </summary>
    public int monsterMinLvl { get; set; }
    /// <summary>
    /// 怪物最大等级
    /// </summary>
    public int monsterMaxLvl { get; set; }
    /// <summary>
    /// 本章的最大关卡号
    /// </summary>
    public int chapterEnd { get; set; }
    /// <summary>
    /// 英灵教义ID
    /// </summary>
    public int eidolonId { get; set; }

    /// <summary>
    /// 本章节的星级奖励
    /// </summary>
    public string starRewardInfo1 { get; set; }

    public string starRewardInfo2 { get; set; }

    public string bossId { get; set; }

    /// <summary>
    /// Not repeatable: it sets the raw strings to null and replaces the names with their translated
    /// text, so a second call would start from those values instead of the table's.
    /// </summary>
    public void Init()
    {
        JsonValue sri1 = JsonUtility.ToObjectFromJS(starRewardInfo1);
        JsonValue sri2 = JsonUtility.ToObjectFromJS(starRewardInfo2);

        starRewardJson_ = JsonValue.Array();
        starRewardJson_.Add(sri1);
        starRewardJson_.Add(sri2);

        // Only the parsed form in starRewardJson_ is kept after this point.
        starRewardInfo1 = null;
        starRewardInfo2 = null;

        bossIdJson = JsonUtility.ToObjectFromJS(bossId);

        // Any storyType other than 1 counts as difficult. If both entries have the same type, the
        // later one wins and the other slot stays null.
        for (int i = 0; i < starRewardJson_.GetLength(); i++)
        {
            if (starRewardJson_.Get(i).Get("storyType").GetInt() == 1)
            {
                normalStarReward = starRewardJson_.Get(i).Get("starRewardInfo");
            }
            else
            {
                difficulStarReward = starRewardJson_.Get(i).Get("starRewardInfo");
            }
        }

        // After this, chapterName and chapterNameDif hold display text, not language keys.
        chapterName = LanguageManager.GetInstance().GetText(chapterName);
        chapterNameDif = LanguageManager.GetInstance().GetText(chapterNameDif);

        bossId = null;
    }

    public int GetChapterId()
    {
        return chapterId;
    }
    public int GetEeidolonId()
    {
        return eidolonId;
    }
    public string GetChapterName()
    {
        return chapterName;
    }

    public string GetChapterNameDif()
    {
        return chapterNameDif;
    }

    public string GetChapterDesc()
    {
        return chapterDesc;
    }

    public string GetIcon()
    {
        return icon;
    }

    public string GetBg()
    {
        return bg;
    }

    public string GetDifficulityIcon()
    {
        return iconDifficulity;
    }

    public string GetDifficulityBg()
    {
        return bgDifficlity;
    }

    public int GetLevelLimit()
    {
        return levelLimit;
    }

    public int GetTimeout1()
    {
        return timeout1;
    }

    public int GetTimeout2()
    {
        return timeout2;
    }

    public int GetTimeout3()
    {
        return timeout3;
    }

    public int GetMonsterMinLvl()
    {
        return monsterMinLvl;
    }

    public int GetMonsterMaxLvl()
    {
        return monsterMaxLvl;
    }

    public int GetChapterEnd()
    {
        return chapterEnd;
    }

    /// <summary>
    /// 获得星级奖励
    /// </summary>
    /// <param name="type">1：普通剧情，2，困难剧情</param>
    /// <returns></returns>
    public JsonValue GetStarRewardJson(int type)
    {
        // Any type other than 1, not only 2, selects the difficult rewards.
        if (type == 1)
        {
            return normalStarReward;
        }
        else
        {
            return difficulStarReward;
        }
    }
    /// <summary>
    /// 获得boss信息
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetBossId(int type)
    {
        // bossIdJson is read as an array: index 0 is the normal boss and index 1 is used for every
        // other type. For example, if bossId parsed to [101, 102], type 2 returns 102.
        if (type == 1)
        {
            return bossIdJson.Get(0).GetInt();
        }
        else
        {
            return bossIdJson.Get(1).GetInt();
        }
    }
}
