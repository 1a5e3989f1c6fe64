/*
 * Holds one small story stage config. The setters in the litjson region are filled from data, and
 * Init must run afterwards: it derives the chapter id from storyId and the story interval, takes
 * the first boss enemy's icon as monsterId, and counts the non-empty enemy groups. IsNormal,
 * IsElite and IsBoss classify the stage by that count. GetLittleLevelId depends on the chapter id
 * computed by Init. SetNextStory links stages into a chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryUISmallConfig
{
    public StoryUISmallConfig()
    {

    }
    //forLitjson
    #region "for_litjson"

    public int storyId { get; set; }
    public string name { get; set; }
    public string desc { get; set; }
    public int monsterId { get; set; }
    public string enemy1 { get; set; }
    public string enemy2 { get; set; }
    public string enemy3 { get; set; }
    public int suggestCombat { get; set; }
    public int heroExp { get; set; }
    public int eidolonExp { get; set; }
    public RewardInfo dropInfo { get; set; }
    public int costPp { get; set; }
    public int faildCostPp { get; set; }
    public int dailyCount { get; set; }
    public string unlockKey { get; set; }
    public JsonValue mEnemys { get; set; }
    #endregion
    public int mEnemyCount { get; set; }
    /// <summary>
    /// An enemy group whose string equals this literal counts as empty.
    /// </summary>
    const string EMPTY_ENEMY = "[0,0,0,0,0,0]";
    private int mChapterId;
    public int costMoney { get; set; }
    public List<KnapsackItem> showDropInfo { get; set; }
    private StoryUISmallConfig mNextStory;
    /// <summary>
    /// GetMonsterId returns this id when the monster lookup fails.
    /// </summary>
    const int DEFAULT_ID = 70001;

    public void Init()
    {
        // Integer division, e.g. storyId 30105 with an interval of 10000 gives chapter 3.
        mChapterId = storyId / GlobalConfig.GetInstance().GetStoryInterval();
        
        // The first enemy with isBoss > 0 wins; if there is none, monsterId keeps its loaded
        // value.
        for (int i = 0; i < mEnemys.GetLength(); i++)
        {
            JsonValue enemy = mEnemys.Get(i);
            if (enemy.Get("isBoss").GetInt() > 0)
            {
                monsterId = enemy.Get("icon").GetInt();
                break;
            }
        }
        

        // Counts the groups that are neither null, empty nor equal to EMPTY_ENEMY, giving a result
        // from 0 to 3.
        mEnemyCount = 0;
        if (!string.IsNullOrEmpty(enemy1) && enemy1 != EMPTY_ENEMY)
        {
            mEnemyCount++;
        }
        if (!string.IsNullOrEmpty(enemy2) && enemy2 != EMPTY_ENEMY)
        {
            mEnemyCount++;
        }
        if (!string.IsNullOrEmpty(enemy3) && enemy3 != EMPTY_ENEMY)
        {
            mEnemyCount++;
        }
    }

    public int GetChapterId()
    {
        return mChapterId;
    }

    public int GetStoryId()
    {
        return storyId;
    }

    public int GetLittleLevelId()
    {
        int id = 0;
        // This is the remainder after the chapter base, e.g. 30105 % 30000 = 105. If mChapterId is
        // 0, the modulus throws DivideByZeroException.
        id = storyId % (mChapterId * GlobalConfig.GetInstance().GetStoryInterval());
        return id;
    }

    public string GetName()
    {

        return name;
    }

    public string GetDesc()
    {
        return desc;
    }

    public int GetMonsterId()
    {
        // Maps the stored monster id to its connected id.
        MonsterConfig monster = MonsterManager.GetInstance().GetMonsterMapById(monsterId);
        if (monster != null)
        {
            return monster.GetConnectId();
        }
        else
        {
            return DEFAULT_ID;
        }

    }

    /// <summary>
    /// A count of 0 matches none of IsNormal, IsElite or IsBoss.
    /// </summary>
    public bool IsNormal()
    {
        return mEnemyCount == 1;
    }

    public bool IsBoss()
    {
        return mEnemyCount == 3;
    }

    public bool IsElite()
    {
        return mEnemyCount == 2;
    }



    public string GetEnemy1()
    {

        return enemy1;
    }

    public string GetEnemy2()
    {
        return enemy2;
    }

    public string GetEnemy3()
    {
        return enemy3;
    }

    public int GetSuggestCombat()
    {
        return suggestCombat;
    }

    public int GetHeroExp()
    {
        return heroExp;
    }

    public int GetEidolonExp()
    {
        return eidolonExp;
    }

    public RewardInfo GetDropInfo()
    {
        return dropInfo;
    }

    public List<KnapsackItem> GetShowDropInfo()
    {
        return showDropInfo;
    }

    public int GetCostPp()
    {
        return costPp;
    }

    public int GetFaildCostPp()
    {
        return faildCostPp;
    }

    public int GetDailyCount()
    {
        return dailyCount;
    }

    public JsonValue GetEnemy()
    {
        return mEnemys;
    }

    public void SetNextStory(StoryUISmallConfig storyConfig)
    {
        mNextStory = storyConfig;
    }

    public StoryUISmallConfig GetNextStory()
    {
        return mNextStory;
    }

    public string GetUnlockKey()
    {
        return unlockKey;
    }

    public string GetStoryCompleteName(bool isSpace = true)
    {
        // name is used as a language key, and isSpace does not affect the result.
        string title = LanguageManager.GetInstance().GetText(name);

        return title;
    }

}
