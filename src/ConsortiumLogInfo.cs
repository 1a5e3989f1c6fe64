/*
 * Parses one consortium log entry from JSON. Type 1 reads only the time and coin amount. Any other
 * type reads the time and the battle fields: log id, loss, target id, name and icon, win flag and
 * streak data. Fields that belong to the other kind stay at their defaults, so callers pick
 * getters by GetLogType.
 */
using UnityEngine;

public class ConsortiumLogInfo
{
    private int logType_;                //1.押运 2.掠夺
    private int time_;
    private int coin_;

    private long logId_;
    private int loss_;
    private string pillageGpId_;
    private string pillageName_;
    private int isWin_;
    private int isStreakingStop_;
    private int streakingCoin_;
    private int maxStreakingTimes_;
    private int pallageIcon_;

    public ConsortiumLogInfo()
    {

    }

    public void Init(JsonValue json)
    {
        logType_ = json.Get("logType").GetInt();
        time_ = json.Get("time").GetInt();

        if (logType_ == 1)
        {
            coin_ = json.Get("coin").GetInt();
        }
        else
        {
            logId_ = json.Get("logId").GetLong();
            loss_ = json.Get("loss").GetInt();
            pillageGpId_ = json.Get("pillageGpId").GetString();
            pillageName_ = json.Get("pillageName").GetString();
            isWin_ = json.Get("isWin").GetInt();
            isStreakingStop_ = json.Get("isStreakingStop").GetInt();
            streakingCoin_ = json.Get("streakingCoin").GetInt();
            maxStreakingTimes_ = json.Get("maxStreakingTimes").GetInt();
            pallageIcon_ = json.Get("pillageIcon").GetInt();
        }
    }

    public int GetPillageIcon()
    {
        return pallageIcon_;
    }

    public int GetLogType()
    {
        return logType_;
    }

    public int GetTime()
    {
        return time_;
    }

    public int GetRewardInfoCoinNum()
    {
        return coin_;
    }

    public long GetLogId()
    {
        return logId_;
    }

    public int GetLoss()
    {
        return loss_;
    }

    public string GetPillageGpId()
    {
        return pillageGpId_;
    }

    public string GetPillageName()
    {
        return pillageName_;
    }

    public bool GetIsWin()
    {
        // Any nonzero value counts as a win.
        return isWin_ == 0 ? false : true;
    }

    public bool GetIsStreakingStop
    {
        // Any nonzero value counts as stopped.
        get { return isStreakingStop_ == 0 ? false : true; }
    }

    public int GetStreakingCoin
    {
        get { return streakingCoin_; }
    }

    public int GetMaxStreakingTimes
    {
        get { return maxStreakingTimes_; }
    }
}
