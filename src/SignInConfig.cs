/*
 * Holds the reward setup for one day of a monthly sign-in: the month, the day count, the reward
 * items, and a VIP level with its own items. Init replaces null reward lists with empty ones, and
 * the getters return the fields as they are.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class SignInConfig
{
    public SignInConfig()
    {
    }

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
        {
            vipRewardInfo = new List<KnapsackItem>();
        }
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
