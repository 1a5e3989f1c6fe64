/*
 * Holds one game server area entry parsed from a JSON object and turns its numeric status into
 * icon names and localized text. Init fills the server-list fields (order, suggestion and audit
 * flags), while RecentInit fills the same server fields plus the character last played there.
 * Fields the chosen method skips keep their defaults, null or 0. Status checks compare the stored
 * status, and the maintenance check also treats a missing host as maintenance.
 */
using System;
using UnityEngine;

public class AreaServerInfo
{
    /// <summary>
    /// The numbers match the server's integer status code, and the lowercased member names are
    /// spliced into icon and text keys, so renaming a member changes those keys.
    /// </summary>
    private enum Status
    {
        Deleted = 0,
        Recommend = 1,
        Crowd = 2,
        Full = 3,
        Maintain = 4,
    }
    private const string ICON_FORMAT = "status_{0}";
    private const string STATUS_FORMAT = "server_status_{0}";

    private string gpId_;
    private string playerName_;
    private int icon_;
    private int heroId_;
    private int level_;
    private int vipLevel_;
    private int id_;
    private string name_;
    private Status status_;
    private long publishTime_;
    private string host_;
    private int port_;
    private int order_;
    private int isSuggest_;
    private int isAudit_;

    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("areaId").GetInt();
        name_ = jsonData.Get("areaName").GetString();
        // An int with no matching member is still stored, and its ToString gives the digits, so a
        // code of 7 yields the icon name "status_7".
        status_ = (Status)jsonData.Get("status").GetInt();
        publishTime_ = jsonData.Get("publishTime").GetLong();
        host_ = jsonData.Get("host").GetString();
        port_ = jsonData.Get("port").GetInt();
        order_ = jsonData.Get("order").GetInt();
        isSuggest_ = jsonData.Get("isSuggest").GetInt();
        isAudit_ = jsonData.Get("isAudit").GetInt();
    }

    public void RecentInit(JsonValue jsonData)
    {
        id_ = jsonData.Get("areaId").GetInt();
        name_ = jsonData.Get("areaName").GetString();
        status_ = (Status)jsonData.Get("status").GetInt();
        publishTime_ = jsonData.Get("publishTime").GetLong();
        host_ = jsonData.Get("host").GetString();
        port_ = jsonData.Get("port").GetInt();
        gpId_ = jsonData.Get("gpId").GetString();
        playerName_ = jsonData.Get("name").GetString();
        icon_ = jsonData.Get("icon").GetInt();
        heroId_ = jsonData.Get("heroId").GetInt();
        level_ = jsonData.Get("level").GetInt();
        vipLevel_ = jsonData.Get("vipLevel").GetInt();
    }

    public string GetGpId()
    {
        return gpId_;
    }

    public string GetPlayerName()
    {
        return playerName_;
    }

    public int GetIcon()
    {
        return icon_;
    }

    public int GetHeroId()
    {
        return heroId_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int GetVipLevel()
    {
        return vipLevel_;
    }

    public int GetID()
    {
        return id_;
    }

    public string GetName()
    {
        return name_;
    }

    public long GetPublishTime()
    {
        return publishTime_;
    }

    public string GetHost()
    {
        return host_;
    }

    public int GetPort()
    {
        return port_;
    }

    public int GetOrder()
    {
        return order_;
    }

    public int GetIsSuggest()
    {
        return isSuggest_;
    }

    public int GetIsAudit()
    {
        return isAudit_;
    }

    public string GetStatusIcon()
    {
        if(IsDeleted())
        {
            // Deleted servers reuse the maintain icon, giving "status_maintain"; other codes map
            // directly, so Crowd (2) gives "status_crowd".
            return string.Format(ICON_FORMAT, Status.Maintain.ToString().ToLower());
        }
        return string.Format(ICON_FORMAT, status_.ToString().ToLower());
    }

    public string GetStatusText()
    {
        // Unlike the icon, a deleted server is not remapped here, so it looks up the key
        // "server_status_deleted".
        return LanguageManager.GetInstance().GetText(string.Format(STATUS_FORMAT, status_.ToString().ToLower()));
    }

    public bool IsDeleted()
    {
        return Status.Deleted == status_;
    }

    public bool IsRecommend()
    {
        return Status.Recommend == status_;
    }

    public bool IsCrowd()
    {
        return Status.Crowd == status_;
    }

    public bool IsFull()
    {
        return Status.Full == status_;
    }

    public bool IsMaintain()
    {
        // A null or empty host also counts as maintenance, so a server can report both IsRecommend
        // and IsMaintain.
        return status_ == Status.Maintain || string.IsNullOrEmpty(host_);
    }
}
