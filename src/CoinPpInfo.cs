/// <summary>
/// Keeps the purchase counters for one buyable resource as parsed from a server JSON block: times
/// left, times already bought, the next cost and amount, and an optional detail object. Init
/// derives the total as remaining plus bought, and RrefreshInfo works backwards from a new total.
/// </summary>
public class CoinPpInfo
{
    private int remainTimes_;
    private int curBuyTimes_;
    private int nextCostNum_;
    private int nextBuyNum_;
    private int totalTimes;
    private JsonValue coinBuyInfo_;

    public void Init(JsonValue json)
    {
        BJDebug.LogCG("CoinPpInfo.Init");
        remainTimes_ = json.Get("remainTimes").GetInt();
        curBuyTimes_ = json.Get("currBuyTimes").GetInt();
        nextCostNum_ = json.Get("nextCostNum").GetInt();
        nextBuyNum_ = json.Get("nextBuyNum").GetInt();
        if (!json.Get("coinBuyInfo").IsNull())
        {
            // When coinBuyInfo is absent, the previous object is kept, not cleared.
            coinBuyInfo_ = json.Get("coinBuyInfo");
        }
        totalTimes = RemainTimes + CurBuyTimes;
    }

    public int RemainTimes
    {
        get { return remainTimes_; }
        set { remainTimes_ = value; }
    }

    public int CurBuyTimes
    {
        get { return curBuyTimes_; }
        set { curBuyTimes_ = value; }
    }

    public int TotalTimes()
    {
        return totalTimes;
    }

    public void SetTotalTimes(int total)
    {
        totalTimes = total;
    }

    public int NextCostNum
    {
        get { return nextCostNum_; }
        set { nextCostNum_ = value; }
    }

    public int NextBuyNum
    {
        get { return nextBuyNum_; }
        set { nextBuyNum_ = value; }
    }

    public JsonValue CoinBuyInfo
    {
        get { return coinBuyInfo_; }
        set { coinBuyInfo_ = value; }
    }

    public void RrefreshInfo(int total)
    {
        totalTimes = total;
        // Example: a total of 10 with 3 bought leaves 7 remaining.
        remainTimes_ = totalTimes - curBuyTimes_;
    }
}
