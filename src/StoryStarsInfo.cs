/*
 * Tracks a chapter's earned star count and which star-reward boxes have been claimed, read from a
 * JSON object whose "sc" field is the count and "rsn" the claimed boxes. AddStarCount and
 * RefreshFetchedStarBox update that state later. IsOpenBox checks it against a reward array and
 * reports whether any box is earned but not yet claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 剧情星级信息
/// </summary>
public class StoryStarsInfo
{
    private int mChapterId;
    private int mType;
    private int mStarCount;
    /// <summary>
    /// Claimed boxes are identified by their star threshold, the reward's "num" value, not by their
    /// position in the reward array.
    /// </summary>
    private List<int> mFetchedStarBoxs;

    public StoryStarsInfo(int chapterId, JsonValue json, int type)
    {
        mChapterId = chapterId;
        mType = type;
        mStarCount = json.Get("sc").GetInt();

        JsonValue rsn = json.Get("rsn");
        RefreshFetchedStarBox(rsn);
    }

    /// <summary>
    /// 刷新已领取宝箱信息
    /// </summary>
    /// <param name="json"></param>
    public void RefreshFetchedStarBox(JsonValue json)
    {
        // Builds a new list instead of clearing the old one, so a list returned earlier by
        // GetFetchedStar keeps its old contents.
        mFetchedStarBoxs = new List<int>();

        for (int i = 0; i < json.GetLength(); i++)
        {
            mFetchedStarBoxs.Add(json.Get(i).GetInt());
        }
    }

    /// <summary>
    /// 添加星级
    /// </summary>
    /// <param name="starCount"></param>
    public void AddStarCount(int starCount)
    {
        mStarCount += starCount;
    }

    /// <summary>
    /// 判断是否有可领取宝箱
    /// </summary>
    /// <param name="rewardJson"></param>
    /// <returns></returns>
    public bool IsOpenBox(JsonValue rewardJson)
    {
        // Example: with 5 stars, rewards at thresholds 3 and 6, and box 3 already claimed, neither
        // entry qualifies and the result is false; an empty reward array also gives false.
        for (int i = 0; i < rewardJson.GetLength(); i++)
        {
            int num = rewardJson.Get(i).Get("num").GetInt();
            if (mStarCount >= num && !IsFetchedStarBoxByNum(num))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获得星级
    /// </summary>
    /// <returns></returns>
    public int GetStarCount()
    {
        return mStarCount;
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
    /// 获得星级章节类型
    /// </summary>
    /// <returns></returns>
    public int GetStarType()
    {
        return mType;
    }

    /// <summary>
    /// 判断宝箱是否领取
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public bool IsFetchedStarBoxByNum(int num)
    {
        return mFetchedStarBoxs.Contains(num);
    }

    /// <summary>
    /// Returns the live list, so a caller that changes it also changes what IsFetchedStarBoxByNum
    /// reports.
    /// </summary>
    public List<int> GetFetchedStar()
    {
        return mFetchedStarBoxs;
    }
}
