/*
 * Holds one achievement's static settings in settable properties and exposes each through a plain
 * getter method; the only logic is in Init, which replaces a null reward list with an empty one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementConfig
{
    public int id { get; set; }
    public int heroId { get; set; }
    public int taskId { get; set; }
    public int mTaskType { get; set; }
    public int needLevel { get; set; }
    /// <summary>
    /// How targetValue is read depends on taskId: for 16 it packs difficulty*1000 plus a story id,
    /// for 66 step*100 plus star, and for 9 it is a story config id.
    /// </summary>
    public int targetValue { get; set; }
    public List<KnapsackItem> rewardInfo { get; set; }
    public string title { get; set; }
    public string content { get; set; }
    public int groupBy { get; set; }
    public int icon { get; set; }
    public int preId { get; set; }
    public int guideId { get; set; }

    public void Init()
    {
        if (rewardInfo == null)
        {
            rewardInfo = new List<KnapsackItem>();
        }
    }

    public int GuideId()
	{
		return guideId;
	}

	public int GetId()
	{
		return id;
	}

	public int GetHeroId()
	{
		return heroId;
	}

	public int GetTaskId()
	{
		return taskId;
	}

	public int GetNeedLevel()
	{
		return needLevel;
	}

	public int GetTargetValue()
	{
		return targetValue;
	}

	public List<KnapsackItem> GetRewardInfo()
	{
		return rewardInfo;
	}
	
	public string GetTitle()
	{
		return title;
	}
	
	public string GetContent()
	{
		return content;
	}

	public int GetGroupBy()
	{
		return groupBy;
	}
	
	public int GetIcon()
	{
		return icon;
	}

	public int GetPreId()
	{
		return preId;
	}
}
