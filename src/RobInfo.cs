

/// <summary>
/// Holds one convoy entry from the rob map. InitRob copies fields from a convoy JSON object plus an
/// elapsed time passed separately, and getters expose them to the map and info panels. When
/// playerInfo is null, InitRob stops early, so name, hero, icon, level, combat, society, team info
/// and relationship keep their defaults (null or 0). The map position is not read from JSON; only
/// SetPositionNow sets it.
/// </summary>
public class RobInfo
{
    private string mGpId;
    private int mTimeGo;
    private int mPillagedCount;
    private JsonValue team;
    private int mDragonId;
    private int mRewardType;
    private JsonValue rewardInfo;
    private JsonValue playerInfo;
    private string mName;
    private int mHeroId;
    private int mIcon;
    private int mLevel;
    private int mBattleCombat;
    private string mSocietyName;
    private JsonValue teamInfo;
    private int mRelationship;

    private int mPositionNow;

    private JsonValue convoyInfo;

    public RobInfo()
    {
    }


    /// <summary>
    /// time becomes mTimeGo, which RobController compares against the convoy's needed time to pick
    /// its state.
    /// </summary>
    public void InitRob(JsonValue convoyInfo, int time)
    {
        mGpId = convoyInfo.Get("gpId").GetString();

        mTimeGo = time;

        mPillagedCount = convoyInfo.Get("pillagedCount").GetInt();

        team = convoyInfo.Get("team");

        mDragonId = convoyInfo.Get("dragonId").GetInt();

        mRewardType = convoyInfo.Get("rewardType").GetInt();

        rewardInfo = convoyInfo.Get("rewardInfo");

        if (convoyInfo.Get("playerInfo").IsNull())
        {
            return;
        }

        playerInfo = convoyInfo.Get("playerInfo");


        mName = playerInfo.Get("name").GetString();

        mHeroId = playerInfo.Get("heroId").GetInt();

        mIcon = playerInfo.Get("icon").GetInt();

        mLevel = playerInfo.Get("level").GetInt();

        mBattleCombat = playerInfo.Get("battleCombat").GetInt();

        mSocietyName = playerInfo.Get("societyName").GetString();

        teamInfo = playerInfo.Get("teamInfo");

        // relationship is read from the convoy object, not from playerInfo, yet only when
        // playerInfo is present.
        mRelationship = convoyInfo.Get("relationship").GetInt();
    }

    public string GetGpId()
    {
        return mGpId;
    }

    /// <summary>
    /// Uses string equality against the current player's gpId, so a null mGpId never matches a
    /// non-null id.
    /// </summary>
    public bool GetIsMyGpId()
    {

        return mGpId == PlayerInfo.GetInstance().GetGpId();
    }

    public int GetTimeGo()
    {
        return mTimeGo;
    }

    public int GetPillagedCount()
    {
        return mPillagedCount;
    }

    public JsonValue GetTeam()
    {
        return team;
    }


    public int GetDragonId()
    {
        return mDragonId;
    }

    public int GetRewardType()
    {
        return mRewardType;
    }

    public JsonValue GetRewardInfo()
    {
        return rewardInfo;
    }

    public JsonValue GetPlayerInfo()
    {
        return playerInfo;
    }

    public string GetName()
    {
        return mName;
    }

    public int GetHeroId()
    {
        return mHeroId;
    }

    public int GetIcon()
    {
        return mIcon;
    }

    public int GetLevel()
    {
        return mLevel;
    }

    public int GetBattleCombat()
    {
        return mBattleCombat;
    }

    public string GetSocietyName()
    {
        return mSocietyName;
    }

    public JsonValue GetTeamInfo()
    {
        return teamInfo;
    }

    public int GetRelationship()
    {
        return mRelationship;
    }

    public void SetPositionNow(int position)
    {
        mPositionNow = position;
    }

    public int GetPositionNow()
    {
        return mPositionNow;
    }

}
