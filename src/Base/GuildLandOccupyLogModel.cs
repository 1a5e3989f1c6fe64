/*
 * Turns occupation-log replies into objects. LandOccupyInfo reads "occupyLogs" and "tc", saves the
 * raw logs to GuildManager when NetLoad is set, and builds one OccupyLog per array entry in order.
 * Each OccupyLog builds two SocietyInfo objects and two RoleInfo lists from its nested JSON, and
 * every field is read straight from a JSON key.
 */
using System.Collections;using System.Collections.Generic;
using UnityEngine;

namespace Base
{
public class LandOccupyInfo
{
    public long mLastTime;
    private JsonValue occupyLogs;

    public List<OccupyLog> logs;

    public LandOccupyInfo(JsonValue json, int chapterId, bool NetLoad = false)
    {
        logs = new List<OccupyLog>();
        occupyLogs = json.Get("occupyLogs");
        // This "tc" value is what the log panel later sends back as lastTime for the chapter.
        mLastTime = json.Get("tc").GetLong();
        // The raw JSON array is saved before any parsing, so saving does not depend on the entries
        // parsing successfully.
        if (NetLoad)
        {
            GuildManager.GetInstance().SaveOccupyLogs(occupyLogs, mLastTime, chapterId);
        }
        for (int i = 0; i < occupyLogs.GetLength(); i++)
        {
            OccupyLog log = new OccupyLog(occupyLogs.Get(i));
            logs.Add(log);
        }
    }
}

public class OccupyLog
{
    public int chapterId;
    public SocietyInfo lordSociety;
    public SocietyInfo occupySociety;

    public List<RoleInfo> occupyMembers;
    public List<RoleInfo> lordMembers;
    public int isWin;
    public long createdAt;
    public long id;

    public OccupyLog(JsonValue json)
    {
        this.occupyMembers = new List<RoleInfo>();
        this.lordMembers = new List<RoleInfo>();
        // The raw flag depends on viewpoint; the log row reinterprets it against the player's
        // guild in OnReplay.
        this.isWin = json.Get("isWin").GetInt();
        this.id = json.Get("id").GetLong();
        this.createdAt = json.Get("createdAt").GetLong();
        this.chapterId = json.Get("chapterId").GetInt();
        this.lordSociety = new SocietyInfo(json.Get("lordSociety"));
        this.occupySociety = new SocietyInfo(json.Get("occupySociety"));
        JsonValue occupyMembersJson = json.Get("occupyMembers");
        for (int i = 0; i < occupyMembersJson.GetLength(); i++)
        {
            RoleInfo roleinfo = new RoleInfo(occupyMembersJson.Get(i));
            this.occupyMembers.Add(roleinfo);
        }
        JsonValue lordMembersJson = json.Get("lordMembers");
        for (int j = 0; j < lordMembersJson.GetLength(); j++)
        {
            RoleInfo roleinfo = new RoleInfo(lordMembersJson.Get(j));
            this.lordMembers.Add(roleinfo);
        }
    }

}
/// <summary>
/// The id is a string, and the log row compares it with GuildManager.GetGuildId() to decide
/// attacker or defender.
/// </summary>
public class SocietyInfo
{
    public string id;
    public string name;
    public int logo;
    public int exp;
    public int societyWealth;
    public SocietyInfo(JsonValue json)
    {
        this.id = json.Get("id").GetString();
        this.name = json.Get("name").GetString();
        this.logo = json.Get("logo").GetInt();
        this.exp = json.Get("exp").GetInt();
        this.societyWealth = json.Get("societyWealth").GetInt();
    }
}
public class RoleInfo
{
    public string name;
    public int icon;
    public int level;
    public int vipLevel;

    public RoleInfo(JsonValue json)
    {
        this.name = json.Get("name").GetString();
        this.icon = json.Get("icon").GetInt();
        this.level = json.Get("level").GetInt();
        this.vipLevel = json.Get("vipLevel").GetInt();
    }
}
}
