using UnityEngine;

public class MonthCardInfo
{

    private long endTime_;
    private int money_;
	private int mFanalMoney;

    /// <summary>
    /// A null payload leaves all fields at zero, so the card reads as invalid.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        if (!jsonData.IsNull())
        {
            endTime_ = jsonData.Get("end").GetLong();
            money_ = jsonData.Get("money").GetInt();
			mFanalMoney = jsonData.Get("finalCardMoney").GetInt();
        }
    }

    /// <summary>
    /// get the money of month card
    /// </summary>
    /// <returns></returns>
    public int GetMoney() 
    {
        return money_;
    }

	public int GetFinalCardMoney() 
	{
		return mFanalMoney;
	}

    /// <summary>
    /// calculate the remaining day of month card ,ceiling method
    /// </summary>
    /// <returns></returns>
    public string GetEndTime() 
    {
		// This is a difference in seconds, despite the name.
		long day = endTime_ - GameManager.GetInstance().GetCurrentTime();
		if( day <= 0)
		{
			return  string.Format("{0:D2}",0);
		}
		// Rounds partial days up: 90000 s gives 1 + 1 = "02", and exactly 86400 s also gives "02".
		string dayStr = string.Format("{0:D2}", (int)(day / (24*60*60)) + 1);
        return dayStr;
    }
    /// <summary>
    /// 月卡是否有效
    /// </summary>
    /// <returns></returns>
    public bool MonthCardIsValid()
    {
        // Zero end time means no card; otherwise the end must still lie in the future.
        if (endTime_ > 0 && endTime_ - GameManager.GetInstance().GetCurrentTime() > 0)
        {
            return true;
        }
        return false;
    }
}
