/*
 * Holds one betting pairing of the honor battle as loaded from server JSON. It records the round,
 * session, group, replay log id, the attacker and defender objects, and which side this player
 * backed. Load copies the top-level values and the two betWin flags. Name, icon, area, combat
 * power, gp id and result are read from the kept side objects on each call. After a bet reply the
 * bet flags are changed through the setters.
 */
using System;
using System.Text;
using Object = System.Object;

public class BetInfo
{
    private int session;
    private bool isOver;
    private string worldPvpType;
    private bool hasBet;
    private JsonValue attackJson;
    private JsonValue defendJson;
    private int groupNum;
    private long logId;

    private bool attackBetWin_;
    private bool defendBetWin_;

    public BetInfo()
    {
    }

    public void Load(JsonValue json)
    {
        session = json.Get("session").GetInt();
        isOver = json.Get("isOver").GetBoolean();
        worldPvpType = json.Get("worldPvpType").GetString();
        // hasBet and logId are assigned only when present, so a missing key keeps the earlier
        // value, which is false and 0 on a new object.
        if (!json.Get("hasBet").IsNull())
        {
            hasBet = json.Get("hasBet").GetBoolean();
        }
        attackJson = json.Get("attack");
        defendJson = json.Get("defend");
        groupNum = json.Get("groupNum").GetInt();
        if (!json.Get("logId").IsNull())
        {
            logId = json.Get("logId").GetLong();
        }
        // Each side's betWin says whether this player backed that side; SetAttackBetWin and
        // SetDefendBetWin later overwrite these after a bet.
        attackBetWin_ = attackJson.Get("betWin").GetBoolean();
        defendBetWin_ = defendJson.Get("betWin").GetBoolean();
    }

    public int GetSession()
    {
        return session;
    }

    public bool GetIsOver()
    {
        return isOver;
    }

    public string GetWorldPvpTypeStr()
    {
        return worldPvpType;
    }

    /// <summary>
    /// Turns the round name into the number of winners it leaves: "16Into8" gives 8, "2Into1" gives
    /// 1, and any other value, such as "qualifier", gives 16.
    /// </summary>
    public int GetWorldPvpType()
    {
        int worldPvpCount = 16;
        switch (worldPvpType)
        {
            case "16Into8":
                worldPvpCount = 8;
                break;
            case "8Into4":
                worldPvpCount = 4;
                break;
            case "4Into2":
                worldPvpCount = 2;
                break;
            case "2Into1":
                worldPvpCount = 1;
                break;
        }
        return worldPvpCount;
    }

    public bool GetHasBet()
    {
        return hasBet;
    }

    public void SetHasBet(bool hasBet_)
    {
        hasBet = hasBet_;
    }

    public JsonValue GetAttackJson()
    {
        return attackJson;
    }

    public JsonValue GetDefendJson()
    {
        return defendJson;
    }

    public int GetGroupNum()
    {
        return groupNum;
    }

    public long GetLogId()
    {
        return logId;
    }

    public int GetAttackAreaId()
    {
        return attackJson.Get("areaId").GetInt();
    }

    public int GetDefendAreaId()
    {
        return defendJson.Get("areaId").GetInt();
    }

    public string GetAttackName()
    {
        return attackJson.Get("name").GetString();
    }

    public string GetDefendName()
    {
        return defendJson.Get("name").GetString();
    }

    public int GetAttackIcon()
    {
        return attackJson.Get("icon").GetInt();
    }

    public int GetDefendIcon()
    {
        return defendJson.Get("icon").GetInt();
    }

    public int GetAttackBattleCombat()
    {
        return attackJson.Get("battleCombat").GetInt();
    }

    public int GetDefendBattleCombat()
    {
        return defendJson.Get("battleCombat").GetInt();
    }

    public string GetAttackGpId()
    {
        return attackJson.Get("gpId").GetString();
    }

    public string GetDefendGpId()
    {
        return defendJson.Get("gpId").GetString();
    }

    public bool GetAttackBetWin()
    {
        return attackBetWin_;
    }

    public void SetAttackBetWin(bool attackBetWin)
    {
        attackBetWin_ = attackBetWin;
    }

    public bool GetDefendBetWin()
    {
        return defendBetWin_;
    }

    public void SetDefendBetWin(bool defendBetWin)
    {
        defendBetWin_ = defendBetWin;
    }

    /// <summary>
    /// Returns the side's isWin number, or -1 when the field is missing, meaning no result yet; the
    /// rows test for 1, 0 and -1.
    /// </summary>
    public int IsAttackWin()
    {
        if (!attackJson.Get("isWin").IsNull())
        {
            return attackJson.Get("isWin").GetInt();
        }
        return -1;
    }

    public int IsDefendWin()
    {
        if (!defendJson.Get("isWin").IsNull())
        {
            return defendJson.Get("isWin").GetInt();
        }
        return -1;
    }
}
