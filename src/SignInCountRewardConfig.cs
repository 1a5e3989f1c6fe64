/*
 * Holds the setup for a sign-in count milestone: an id, the month, the number of signed days
 * needed, the reward items, and a VIP level with extra items. The sign-in panel looks these up by
 * month and an id of 1 to 3 and compares GetCount with the days signed. Init swaps null reward
 * lists for empty ones.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class SignInCountRewardConfig
{
    public SignInCountRewardConfig()
    {
    }

    public int id { get; set; }
    public int month { get; set; }
    public int count { get; set; }
    public List<KnapsackItem> rewardInfo { get; set; }
    public int vipLevel { get; set; }
    public List<KnapsackItem> vipRewardInfo { get; set; }

    public void Init()
    {
        if (rewardInfo == null)
        {
            rewardInfo = new List<KnapsackItem>();
        }

        if (vipRewardInfo == null)
            vipRewardInfo = new List<KnapsackItem>();
    }

    public int GetID()
    {
        return id;
    }

    public int GetMonth()
    {
        return month;
    }

    public int GetCount()
    {
        return count;
    }

    public List<KnapsackItem> GetRewardInfo()
    {
        return rewardInfo;
    }

    public int GetVipLevel()
    {
        return vipLevel;
    }

    public List<KnapsackItem> GetVipRewardInfo()
    {
        return vipRewardInfo;
    }
}
