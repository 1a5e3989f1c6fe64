/*
 * Holds one stage's progress record: story id, chapter, best stars, runs counted today, purchases
 * today and reward box state. Init parses it from a server object, Refresh copies another record,
 * and the stage controllers read it and update the run, purchase and box fields.
 */
using UnityEngine;
using Base;

/*
chapterId章节ID
 storyId关卡ID
 starNum已通关关卡获取的最大星级
 availableCount已挑战次数
*/

 /// <summary>
 /// 故事线星级信息
 /// </summary>
public class StoryUIInfo
{
    protected int mChapterId;
    protected int mStoryId;
    protected int mStarnum;
    protected int mAvailableCount;
    protected int buyCountTimes;
    protected int rewardBoxState;  //0有奖品，1没有奖品2领取过
    private bool canGetRewardBox;

    //初始化各属性
    public void Init(JsonValue jsonData)
    {
        // Each call names a short and a long key for the same value.
        mStoryId = JsonUtility.GetIntOr(jsonData, "id","storyId");
        mStarnum = JsonUtility.GetIntOr(jsonData, "stn", "starNum");
        mAvailableCount = JsonUtility.GetIntOr(jsonData, "twc", "todayWinCount");
        buyCountTimes = JsonUtility.GetIntOr(jsonData, "tbc", "todayBuyCount");
        rewardBoxState = jsonData.Get("ot").GetInt();

        // The chapter is the integer quotient of the story id by the configured interval: with
        // interval 1000, story 3005 is chapter 3.
        mChapterId = mStoryId / GlobalConfig.GetInstance().GetStoryInterval();
    }

    /// <summary>
    /// Copies ids, stars, runs and purchases and leaves the box state unchanged.
    /// </summary>
    public void Refresh(StoryUIInfo info)
    {
        mStoryId = info.GetStoryId();
        mStarnum = info.GetStoryStarNum();
        mAvailableCount = info.GetAvailableCount();
        buyCountTimes = info.GetBuyCount();

        mChapterId = info.GetChapterId();
    }

    public int GetChapterId()
    {
        return mChapterId;
    }

    public int GetBuyCount()
    {
        return buyCountTimes;
    }

    public void SetBuyCount(int val)
    {
        buyCountTimes = val;
    }

    //获取当前故事ID
    public int GetStoryId()
    {
        return mStoryId;
    }

    //获取当前星星数目
    public int GetStoryStarNum()
    {
        return mStarnum;
    }

    //获取这天已挑战次数
    public int GetAvailableCount()
    {
        return mAvailableCount;
    }

    public void AddAvailableCount()
    {
        mAvailableCount ++;
    }

    public void AddAvailableCount(int count)
    {
        mAvailableCount += count;
    }

    public void SetAvailableCount(int count)
    {
        mAvailableCount = count;
    }

    public override string ToString()
    {
        return mStoryId + "--" + mStarnum;
    }

    /// <summary>
    /// True only for state 0; the result is also stored in canGetRewardBox.
    /// </summary>
    public bool CanGetBox()
    {
        if (rewardBoxState == 0)
        {
            return canGetRewardBox = true;
        }
        else
        {
            return canGetRewardBox = false;
        }
    }

    public void SetGetBoxState(int val)
    {
        rewardBoxState = val;
    }
}
