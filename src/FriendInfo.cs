/*
 * Holds one player's entry from a friend, request or blacklist reply, reading every field from its
 * JSON object in the constructor.
 */
using Base;

public class FriendInfo
{
    public int uid;
    public string nickName;
    public int iconId;
    public int level;
    public int heroId;
    public int fightPower;
    public int fromLastUpdateTime;
    public int mVipLevel;
    public int mRank;
    public string mGuildName;
    public int mGuildDuty;
    public int honorId;
    public int hasPp;
    public int getV;
    public int sendV;
    public bool isFriend;
    public string applyMsg;
    public FriendLimit mLimit;

    private string mCoupleName;
    private int mTitleType;

    public FriendInfo(JsonValue json)
    {
        // Several fields take keys under other names, such as uid from "gpId", mRank from
        // "arenaRank" and mGuildName from "societyName".
        uid = json.Get("gpId").GetInt();
        nickName = json.Get("name").GetString();
        iconId = json.Get("icon").GetInt();
        level = json.Get("level").GetInt();
        // Only heroId and fromLastUpdateTime are optional, defaulting to 1 and -1; every other key
        // is read unconditionally.
        heroId = json.HasKey("heroId") ? json.Get("heroId").GetInt() : 1;
        fightPower = json.Get("battleCombat").GetInt();
        fromLastUpdateTime = json.HasKey("fromLastUpdateTime") ? json.Get("fromLastUpdateTime").GetInt() : -1;
        mVipLevel = json.Get("vipLevel").GetInt();
        mRank = json.Get("arenaRank").GetInt();
        mGuildName = json.Get("societyName").GetString();
        mGuildDuty = json.Get("societyDuty").GetInt();
        honorId = json.Get("honorId").GetInt();
        hasPp = json.Get("hasPp").GetInt();
        // getV comes from "hasRece" and sendV from "hasGive".
        getV = json.Get("hasRece").GetInt();
        sendV = json.Get("hasGive").GetInt();
        isFriend = json.Get("isFriend").GetBoolean();
        applyMsg = json.Get("applyMsg").GetString();
        mCoupleName = json.Get("coupleName").GetString();
        mTitleType = json.Get("titleType").GetInt();
        // The limit is parsed from this same object, so its keys sit alongside the player fields.
        mLimit = new FriendLimit(json);
    }

    public string GetCoulpeName()
    {
        return mCoupleName;
    }

    public int GetTitleType()
    {
        return mTitleType;
    }

    public void SetTitleType(int titleType)
    {
        mTitleType = titleType;
    }
}
