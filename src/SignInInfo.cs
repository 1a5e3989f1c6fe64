/*
 * Keeps the player's sign-in record for the current month. It holds the days signed, the month,
 * whether today is signed, the repairs used, the claimed milestone ids and today's day of the
 * month. Init loads the record from a server reply, and the panel then changes it locally after
 * sign-ins, repairs and chest claims.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Base;

public class SignInInfo
{
    List<int> mRecvCountRewardIdList = new List<int>();

    int mCountMonth;
    int mMonth;
    int mMonthDayCount;
    int mRepairCount;
    int mDay;
    bool mSignStatus;

    public SignInInfo()
    {
    }

    public void Init(JsonValue json)
    {
        mCountMonth = json.Get("countMonth").GetInt();
        mMonth = json.Get("month").GetInt();
        mSignStatus = json.Get("todaySignInCount").GetInt() > 0;
        var list = json.Get("signInList");
        var recvCountRewardIdList = json.Get("recvCountRewardIdList");
        // Ids are added only if not already present; ids from earlier calls are kept, not cleared.
        for (int i = 0; i < recvCountRewardIdList.GetLength(); ++i)
        {
            if (!mRecvCountRewardIdList.Contains(recvCountRewardIdList.Get(i).GetInt()))
            {
                mRecvCountRewardIdList.Add(recvCountRewardIdList.Get(i).GetInt());
            }
        }

        mMonthDayCount = json.Get("monthDayCount").GetInt();
        mRepairCount = json.Get("repairCount").GetInt();

        var dtNow = ActivityDataManager.instance.GetNetTimeDate();

        // Day of the month from network time, converted to local time.
        mDay = int.Parse(dtNow.ToLocalTime().ToString("dd"));
    }

    public void SetSignStatus(bool status)
    {
        mSignStatus = status;
    }

    public void AddRecvCountRewardIdList(int id)
    {
        // Adds the id without checking for duplicates.
        mRecvCountRewardIdList.Add(id);
    }

    public void AddSignInCount()
    {
        mCountMonth++;
    }

    public int GetDay()
    {
        return mDay;
    }

    public bool GetSignStatus()
    {
        return mSignStatus;
    }

    public int GetMonthDayCount()
    {
        return mMonthDayCount;
    }

    public int GetRepairCount()
    {
        return mRepairCount;
    }

    public int AddRepairCount()
    {
        // Returns the count from before the increment.
        return mRepairCount++;
    }

    public List<int> GetRecvCountRewardIdList()
    {
        return mRecvCountRewardIdList;
    }

    public void SetCountMonth(int countMonth)
    {
        mCountMonth = countMonth;
    }

    public int GetCountMonth()
    {
        return mCountMonth;
    }

    public void SetMonth(int month)
    {
        mMonth = month;
    }

    public int GetMonth()
    {
        return mMonth;
    }
}
