/*
 * Holds the player's consortium state parsed from a server reply: escort status and count,
 * remaining loot count, merchant levels, upgrade cost, new-log flag and two absolute timestamps.
 * Init reads counts and levels from the nested "consortiumInfo" object and the rest from the top
 * level. The escort end time and the loot supply time are stored as absolute seconds. They come
 * either from a server countdown converted in Init, or from GlobalConfig durations in SetEndTime
 * and SetInitPillageSupplyTime. The boolean parameter of each setter resets its time to 0 instead.
 */
using UnityEngine;

/// <summary>
/// 商会信息
/// </summary>
public class ConsortiumInfo
{
	private bool isEscort_;                     // 是否正在押运车
	private int theEscortCount_;                // 剩余押运次数
	private int theLootCount_;                  // 剩余掠夺次数
	private int businessmanLevel_;              // 商人等级
	private int endTime_;                       // 当前押运结束时间
	private int pillageSupplyTime_;             // 掠夺补充恢复时间
    private int upBusinessmanLevelCostNum_;     // 提示商人价格
    private int convoyingBusinessmanLevel_;     // 当前押运的商人等级
    private bool hasNewLog_;
    private long tTime_;

	public ConsortiumInfo ()
	{

	}

	public void Init (JsonValue json)
	{
        JsonValue info = json.Get("consortiumInfo");

        isEscort_ = json.Get("isConvoying").GetBoolean();
        theEscortCount_ = info.Get("remainConvoyTimes").GetInt();
        theLootCount_ = info.Get("remainPillageTimes").GetInt();
        businessmanLevel_ = info.Get("businessmanLevel").GetInt();
        JsonValue costInfo = json.Get("upgradeBusinessmanCost");
        upBusinessmanLevelCostNum_ = costInfo.Get("num").GetInt();
        hasNewLog_ = json.Get("hasNewLog").GetBoolean();

        // Optional fields are only read when present; otherwise they keep their current value,
        // which is 0 on a new instance.
        if (!json.Get("endTime").IsNull())
        {
            endTime_ = json.Get("endTime").GetInt();
        }

        if (!json.Get("convoyingBusinessmanLevel").IsNull())
        {
            convoyingBusinessmanLevel_ = json.Get("convoyingBusinessmanLevel").GetInt();
        }

        if (!info.Get("remainPillageSupplyTime").IsNull())
        {
            // The server sends remaining seconds, which are turned into an absolute time here: 600
            // remaining at current time 1,000,000 stores 1,000,600.
            long tTime = long.Parse(info.Get("remainPillageSupplyTime").GetInt().ToString()) + GameManager.GetInstance().GetCurrentTime();
            pillageSupplyTime_ = int.Parse(tTime.ToString());
        }
	}

    public bool IsEscort
    {
        get { return isEscort_; }
        set { isEscort_ = value; }
    }

    public bool HasNewLog
    {
        get { return hasNewLog_; }
        set { hasNewLog_ = value; }
    }

	public int TheTheLootCount
	{
		get{ return theLootCount_; }
        set { theLootCount_ = value;}
	}

    public int BusinessmanLevel
    {
        set { businessmanLevel_ = value; }
    }

    public int GetBusinessmanLevel()
    {
        // While an escort runs, the merchant level in effect is the one that set out, not the
        // stored level.
        if (isEscort_)
            return convoyingBusinessmanLevel_;

        return businessmanLevel_;
    }

	public void SetConvoyingBusinessmanLevel(int level)
    {
        convoyingBusinessmanLevel_ = level;
    }

    public int GetConvoyingBusinessmanLevel()
    {
        return  convoyingBusinessmanLevel_;
    }

    public int LevelCostNum
    {
        get { return upBusinessmanLevelCostNum_; }
    }

    public int ConvoyingBusinessmanLevel
    {
        get { return convoyingBusinessmanLevel_; }
    }

    public void SubtractTheEscortCount()
    {
        theEscortCount_ --;
    }

    public int GetTheEscortCount()
    {
        return theEscortCount_;
    }

    /// <summary>
    /// 设置当前押运结束时间
    /// </summary>
    /// <param name="isSetZero"></param>
    public void SetEndTime(bool isSetZero = false)
    {
        if (isSetZero)
        {
            endTime_ = 0;
        }
        else
        {
            // EscortTime is in minutes, so a value of 30 gives an end time 1800 seconds after now.
            long tTime = long.Parse((GlobalConfig.EscortTime * 60).ToString()) + GameManager.GetInstance().GetCurrentTime();
            endTime_ = int.Parse(tTime.ToString());
        }
    }

    public int GetEndTime()
    {
        return endTime_;
    }

    /// <summary>
    /// 设置掠夺恢复时间
    /// </summary>
    /// <param name="isReset"></param>
    public void SetInitPillageSupplyTime(bool isReset = false)
    {
        if (isReset)
        {
            pillageSupplyTime_ = 0;
        }
        else
        {
            // Same conversion as the escort end time, using PillageSupplyMins.
            long tTime = long.Parse((GlobalConfig.PillageSupplyMins * 60).ToString()) + GameManager.GetInstance().GetCurrentTime();
            pillageSupplyTime_ = int.Parse(tTime.ToString());
        }
    }

    public int GetPillageSupplyTime()
    {
        return pillageSupplyTime_;
    }
}
