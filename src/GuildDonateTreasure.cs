
// 服务器中保存玩家每日可领取的宝箱 
public class GuildDonateTreasure
{
    /// <summary>
    /// Box id, read from the entry's "id" field.
    /// </summary>
    private int mActiveId;
    private int mActiveScore;
    private RewardInfo mRewardInfo;
    public GuildDonateTreasure(JsonValue json)
    {
        mActiveId = json.Get("id").GetInt();
        // Activity score, read from the "score" field.
        mActiveScore = json.Get("score").GetInt();
        // The reward is built from the same whole JSON entry, not from a nested field.
        mRewardInfo = new RewardInfo(json);
    }

    public int GetId()
    {
        return mActiveId;
    }

    public int GetScore()
    {
        return mActiveScore;
    }

    public RewardInfo GetReward()
    {
        return mRewardInfo;
    }
}
