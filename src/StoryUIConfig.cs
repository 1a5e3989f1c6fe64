/*
 * Holds one story stage's row of the UI table; deserialization fills the properties and Init
 * derives a few more values. Init must run before the chapter, stage-number and enemy-tier
 * queries. It fills in empty reward lists, gets the chapter id by dividing the story id by the
 * global story interval, takes the first boss icon as the monster id, and counts how many of the
 * three enemy lists hold a positive id. Stages are linked forward through SetNextStory.
 * GetStoryCompleteName joins the chapter id, stage number and translated name into a label.
 */
using System.Collections.Generic;

/// <summary>
/// 剧情节点数据（UI配表）
/// </summary>
public class StoryUIConfig
{
	/// <summary>
	/// Aliases for the normal and difficulty story-type constants defined on StoryUIManager.
	/// </summary>
	public const int QY_TYPE = Base.StoryUIManager.NORMAL_STORY_TYPE;
	public const int JK_TYPE = Base.StoryUIManager.DIFFICULTY_STORY_TYPE;

	public int mainlineId { get; set; }

	public int storyId { get; set; }

	public int storyType { get; set; }
	
	public string name { get; set; }

	public string desc { get; set; }

	public int monsterId { get; set; }

	public List<int> enemy1 { get; set; }

    public List<int> enemy2 { get; set; }

    public List<int> enemy3 { get; set; }

	public int enemyCombat { get; set; }

	public int heroExp { get; set; }

	public int eidolonExp { get; set; }

	public List<KnapsackItem> rewardInfo { get; set; }

	public int costPp { get; set; }

    public int faildCostPp { get; set; }

	public int dailyCount { get; set; }

    public string unlockKey { get; set; }
    /// <summary>
    /// 主角初始气势PK力
    /// </summary>
    public int playerInitPowerRate { get; set; }

    public int enemyNum { get; set; }

    public List<StoryUIEnemyConfig> icons { get; set; }

    public int enemyCount { get; set; }

    public List<KnapsackItem> showDropInfo { get; set; }

    private int mChapterId;
    private StoryUIConfig mNextStory;

    /// <summary>
    /// Returned by GetMonsterId when MonsterManager finds no monster for monsterId.
    /// </summary>
    private const int DEFAULT_ID = 70001;


    public void Init()
    {
        if (rewardInfo == null)
        {
            rewardInfo = new List<KnapsackItem>();
        }
        if (showDropInfo == null)
        {
            showDropInfo = new List<KnapsackItem>();
        }
        // Integer division. For example, with an interval of 100, story 305 belongs to chapter 3.
        mChapterId = storyId / GlobalConfig.GetInstance().GetStoryInterval();


        // The first icon flagged as boss overrides the table's monsterId; if none is flagged, the
        // table value stays.
        if (icons != null)
        {
            for (int i = 0; i < icons.Count; ++i)
            {
                var item = icons[i];
                if (item.isBoss == true)
                {
                    monsterId = item.icon;
                    break;
                }
            }
        }

        // Recomputed here, so any value from deserialization is replaced; IsNormal, IsElite and
        // IsBoss read this count.
        enemyCount = 0;
        if (IsEmptyEnemy(enemy1) == false)
            enemyCount += 1;

        if (IsEmptyEnemy(enemy2) == false)
            enemyCount += 1;

        if (IsEmptyEnemy(enemy3) == false)
            enemyCount += 1;
    }

    /// <summary>
    /// A list counts as empty when it is null, has no items, or holds only ids of zero or less.
    /// </summary>
    private bool IsEmptyEnemy(List<int> enemy)
    {
        if (enemy == null)
            return true;

        for (int i = 0; i < enemy.Count; ++i)
        {
            if (enemy[i] > 0)
                return false;
        }

        return true;
    }

	/// <summary>
	/// 获得章节ID
	/// </summary>
	/// <returns></returns>
	public int GetChapterId()
	{
		return mChapterId;
	}

    /// <summary>
    /// 获得主线ID
    /// </summary>
    /// <returns></returns>
    public int GetMainLineId()
    {
        return mainlineId;
    }

	/// <summary>
	/// 获得节点ID
	/// </summary>
	/// <returns></returns>
	public int GetStoryId()
	{
		return storyId;
	}

	/// <summary>
	/// 是否为普通剧情
	/// </summary>
	/// <returns></returns>
	public bool IsOrdinaryStory()
	{
		if (storyType == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 获得小关卡ID
	/// </summary>
	/// <returns></returns>
	public int GetLittleLevelId()
	{
		int littleLevelId = 0;
		if (IsOrdinaryStory())
		{
            // Example with an interval of 100: story 305 in chapter 3 gives 305 % 300 = 5. A
            // chapter id of 0 makes the divisor zero, which throws.
            littleLevelId = storyId % (mChapterId * GlobalConfig.GetInstance().GetStoryInterval());
		}
		else
		{
            // Difficult stages are offset by 50 inside the chapter: story 355 in chapter 3 gives
            // 355 % 350 = 5.
            littleLevelId = storyId % (mChapterId * GlobalConfig.GetInstance().GetStoryInterval() + 50);
		}
		return littleLevelId;
	}

	/// <summary>
	/// 节点类型
	/// </summary>
	/// <returns></returns>
	public int GetStoryType()
	{
		return storyType;
	}

	/// <summary>
	/// 节点名称
	/// </summary>
	/// <returns></returns>
	public string GetName()
	{
		return name;
	}

	/// <summary>
	/// 节点描述
	/// </summary>
	/// <returns></returns>
	public string GetDesc()
	{
		return desc;
	}

	/// <summary>
	/// 获得怪物ID
	/// </summary>
	/// <returns></returns>
	public int GetMonsterId()
	{
        // Maps the configured monster id to its connected id through the monster table.
        MonsterConfig data = MonsterManager.GetInstance().GetMonsterMapById(monsterId);
		if (data != null)
		{
            return data.GetConnectId();
		}
		return DEFAULT_ID;
	}

    /// <summary>
    /// These flags follow the count from Init: one non-empty enemy list is normal, two is elite,
    /// three is boss, and zero matches none of them.
    /// </summary>
    public bool IsNormal()
    {
        return enemyCount == 1;
    }

    public bool IsBoss()
    {
        return enemyCount == 3;
    }

    public bool IsElite()
    {
        return enemyCount == 2;
    }

    public List<int> GetEnemy1()
    {
        return enemy1;
    }

    public List<int> GetEnemy2()
    {
        return enemy2;
    }

    public List<int> GetEnemy3()
    {
        return enemy3;
    }

    /// <summary>
    /// 获得推荐战力
    /// </summary>
    /// <returns></returns>
    public int GetSuggestCombat()
    {
        return enemyCombat;
    }

    /// <summary>
    /// 获得主角经验
    /// </summary>
    /// <returns></returns>
    public int GetHeroExp()
    {
        return heroExp;
    }

    /// <summary>
    /// 获得英灵经验
    /// </summary>
    /// <returns></returns>
    public int GetEidolonExp()
    {
        return eidolonExp;
    }

    /// <summary>
    /// 获得奖励信息
    /// </summary>
    /// <returns></returns>
    public List<KnapsackItem> GetRewardInfo()
    {
        return rewardInfo;
    }

    public List<KnapsackItem> GetShowDropInfo()
    {
        return showDropInfo;
    }

    /// <summary>
    /// 获得消耗体力
    /// </summary>
    /// <returns></returns>
    public int GetCostPp()
    {
        return costPp;
    }

    public int GetFaildCostPp()
    {
        return faildCostPp;
    }

    /// <summary>
    /// 获得每日打关卡次数
    /// </summary>
    /// <returns></returns>
    public int GetDailyCount()
    {
        return dailyCount;
    }

    /// <summary>
    /// 获得主角初始气势PK力
    /// </summary>
    /// <returns></returns>
    public int GetPlayerInitPowerInit()
    {
        return playerInitPowerRate;
    }

    public int GetEnemyNum()
    {
        return this.enemyNum;
    }

    public List<StoryUIEnemyConfig> GetEnemy()
    {
        return icons;
    }

	/// <summary>
	/// 设置下一个节点
	/// </summary>
	/// <param name="storyConfig"></param>
	public void SetNextStory(StoryUIConfig storyConfig)
	{
		// Only a forward link is stored; the caller builds the chain of stages.
		mNextStory = storyConfig;
	}

	/// <summary>
	/// 获得下一个节点
	/// </summary>
	/// <returns></returns>
	public StoryUIConfig GetNextStory()
	{
		return mNextStory;
	}

    public string GetUnlockKey()
    {
        return unlockKey;
    }

	/// <summary>
	/// The name key is translated on every call. Example: chapter 3, stage 5 and translated name
	/// "Forest" give "3-5   Forest" when isSpace is true and "3-5Forest" when it is false.
	/// </summary>
	public string GetStoryCompleteName(bool isSpace = true)
	{
		string storyName = LanguageManager.GetInstance().GetText(name);
		if (isSpace)
		{
			storyName = mChapterId + "-" + GetLittleLevelId() + "   " + storyName;
		}
		else
		{
			storyName = mChapterId + "-" + GetLittleLevelId() + storyName;
		}
		return storyName;
	}
};
