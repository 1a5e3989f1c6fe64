/*
 * Holds one arena battle record built from a JSON object: the attacking side comes from the
 * battle-prefixed keys and the defending side from the target-prefixed keys. The constructor
 * copies every field once, and read-only properties expose them, so an instance does not change
 * after it is built. ToJson writes fields back out under the key names they were read from.
 * CompareTo orders records by createdAt so that sorting a list puts the newest record first.
 */
using System;
using System.Text;

public class ArenaLogsInfo : IComparable<ArenaLogsInfo>
{
    private string mId;
    private int mBattleRank;
    private string mBattleGpId;
    private string mBattleName;
    private int mBattleIcon;
    private int mBattleLevel;
    private int mTargetRank;
    private string mTargetGpId;
    private string mTargetName;
    private int mTargetIcon;
    private int mTargetLevel;
    private int mIsWin;
    private long mCreatedAt;
    private int mAttackerBattlePower;
    private int mDefenderBattlePower;

    private int mBattleBuffId;
    private int mBattleVip;
    private int mTargetBuffId;
    private int mTargetVip;

    /// <summary>
    /// Reads each key with Get and a typed getter and does no null checks, so every key read here
    /// is expected in the input. The battleCombat and targetCombat values go into the attacker and
    /// defender power fields.
    /// </summary>
    public ArenaLogsInfo (JsonValue json)
    {
        mId = json.Get ("id").GetString();
        mBattleRank = json.Get ("battleRank").GetInt();
        mBattleGpId = json.Get ("battleGpId").GetString();
        mBattleName = json.Get ("battleName").GetString();
        mBattleIcon = json.Get ("battleIcon").GetInt();
        mBattleLevel = json.Get ("battleLevel").GetInt();
        mTargetRank = json.Get ("targetRank").GetInt();
        mTargetGpId = json.Get ("targetGpId").GetString();
        mTargetName = json.Get ("targetName").GetString();
        mTargetIcon = json.Get ("targetIcon").GetInt();
        mTargetLevel = json.Get ("targetLevel").GetInt();
        mIsWin = json.Get ("isWin").GetInt();
        mCreatedAt = json.Get ("createdAt").GetLong();
        mAttackerBattlePower = json.Get ("battleCombat").GetInt();
        mDefenderBattlePower = json.Get ("targetCombat").GetInt();

        mBattleBuffId = json.Get ("battleBuffId").GetInt();
        mBattleVip = json.Get ("battleVipLevel").GetInt();
        mTargetBuffId = json.Get ("targetBuffId").GetInt();
        mTargetVip = json.Get ("targetVipLevel").GetInt();
    }
    public string id
    {
        get{ return mId;}
    }

    public int battleBuffId
    {
        get{ return mBattleBuffId; }
    }

    public int battleVip
    {
        get{ return mBattleVip;}
    }

    public int targetBuffId
    {
        get { return mTargetBuffId; }
    }

    public int targetVip
    {
        get{ return mTargetVip;}
    }

    public int battleRank
    {
        get{ return mBattleRank;}
    }

    public string battleGpId
    {
        get{ return mBattleGpId;}
    }

    public string battleName
    {
        get{ return mBattleName;}
    }

    public int battleIcon
    {
        get{ return mBattleIcon;}
    }

    public int battleLevel
    {
        get{ return mBattleLevel;}
    }

    public int targetRank
    {
        get{ return mTargetRank;}
    }

    public string targetGpId
    {
        get{ return mTargetGpId;}
    }

    public string targetName
    {
        get{ return mTargetName;}
    }

    public int targetIcon
    {
        get{ return mTargetIcon;}
    }

    public int targetLevel
    {
        get{ return mTargetLevel;}
    }

    /// <summary>
    /// Kept as the raw integer from the isWin key rather than converted to a bool.
    /// </summary>
    public int isWin
    {
        get{ return mIsWin;}
    }

    public long createdAt
    {
        get{ return mCreatedAt;}
    }

    /// <summary>
    /// Widens the stored int to long, but the value came from battleCombat through GetInt, so its
    /// range is still that of int.
    /// </summary>
    public long attackPower
    {
        get{ return mAttackerBattlePower;}
    }

    public long defendPower
    {
        get{ return mDefenderBattlePower;}
    }

    /// <summary>
    /// Builds a fresh JsonValue holding id through targetCombat, reusing the input key names, so
    /// the power fields go back out as battleCombat and targetCombat.
    /// </summary>
    public JsonValue ToJson()
    {
        JsonValue tJson = new JsonValue ();

        tJson.Add ("id", mId);
        tJson.Add ("battleRank", mBattleRank);
        tJson.Add ("battleGpId", mBattleGpId);
        tJson.Add ("battleName", mBattleName);
        tJson.Add ("battleIcon", mBattleIcon);
        tJson.Add ("battleLevel", mBattleLevel);
        tJson.Add ("targetRank", mTargetRank);
        tJson.Add ("targetGpId", mTargetGpId);
        tJson.Add ("targetName", mTargetName);
        tJson.Add ("targetIcon", mTargetIcon);
        tJson.Add ("targetLevel", mTargetLevel);
        tJson.Add ("isWin", mIsWin);
        tJson.Add ("createdAt", mCreatedAt);
        tJson.Add ("battleCombat",mAttackerBattlePower);
        tJson.Add ("targetCombat", mDefenderBattlePower);

        return tJson;
    }

    /// <summary>
    /// Sorts newest first: a record whose createdAt is later than the other's returns -1 and comes
    /// earlier. Example: 200 against 100 gives -1, and 100 against 200 gives 1. Equal timestamps
    /// also give 1, so 0 is never returned.
    /// </summary>
    public int CompareTo (ArenaLogsInfo other)
    {
        if (createdAt <= other.createdAt) 
        {
            return 1;
        }
        return -1;
    }
}
