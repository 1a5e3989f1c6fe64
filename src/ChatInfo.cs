/*
 * Represents one chat message. Init fills it from a JSON object: it unescapes the content, records
 * a translation when a tsContent key exists and builds a ChatterInfo snapshot of the sender.
 * ToJson writes the same keys back, escaping the content again, so a message can round-trip
 * through JSON. Messages sort by time through CompareTo and are equal when their ids match.
 * GetTimeStr shows either the clock time or a localized days-ago text, and ToFriendInfo rebuilds
 * the sender as a FriendInfo.
 */
using System;

using UnityEngine;
using Newtonsoft.Json;

public class ChatInfo : System.IComparable<ChatInfo>, System.IEquatable<ChatInfo>
{
    private string  id_ = string.Empty;
	private string  fromGpId_ = string.Empty;
	private string  fromName_ = string.Empty;
    private string  toGpId_ = string.Empty;//私聊切换GpID
    private string  toName_ = string.Empty;//私聊切换名称
    private string  content_ = string.Empty;
    private string  areaName_ = string.Empty;

    private ChatType chatType_;
    private int     fromLevel_;
    private int     fromIcon_;
    private long    time_;
    private bool    isRead_;

	/// <summary>
	/// Only Init creates this, so a message built through setters alone returns null from
	/// GetChatter. Later SetFromName or SetFromLevel calls do not update the snapshot.
	/// </summary>
	private ChatterInfo chatter_;

    /// <summary>
    /// isTranslated records that a translation exists; isShowTs only picks which text style is
    /// shown.
    /// </summary>
    private bool isTranslated = false;//是否翻译了
    private string tsContent_ = string.Empty; //翻译的文字
    private bool isShowTs = false; //是否显示为翻译样式

    public void Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetString();
        fromGpId_ = jsonData.Get("fromGpId").GetString();
        fromName_ = jsonData.Get("fromName").GetString();
        toGpId_ = jsonData.Get("toGpId").GetString();
        toName_ = jsonData.Get("toName").GetString();
        // Stored unescaped, so content_ holds plain text; ToJson escapes it again.
        content_ =JsonUtility.UnEscapeJavascriptString(jsonData.Get("content").GetString());
        chatType_ = (ChatType)jsonData.Get("type").GetInt();
        fromLevel_ = jsonData.Get("fromLevel").GetInt();
        fromIcon_ = jsonData.Get("fromIcon").GetInt();
        time_ = jsonData.Get("time").GetLong();
        areaName_ = jsonData.Get("areaName").GetString();
        
        // Without tsContent, all three translation fields keep their defaults: false, empty and
        // false.
        if(jsonData.HasKey("tsContent"))
        {
            
            isTranslated = true;
            tsContent_ = jsonData.Get("tsContent").GetString();
            isShowTs = true; //默认显示为翻译的形式
        }

        chatter_ = new ChatterInfo();
        chatter_.SetGpId(fromGpId_);
        chatter_.SetName(fromName_);
        chatter_.SetLevel(fromLevel_);
        chatter_.SetIcon(fromIcon_);
        chatter_.SetChatType(chatType_);

        // Each Init call marks the message unread, even if it was read before.
        isRead_ = false;
    }

    public void SetID(string val)
    {
        id_ = val;
    }
    public string GetID()
    {
        return id_;
    }

    public void SetFromGpId(string val)
    {
        fromGpId_ = val;
    }
    public string GetFromGpId()
    {
        return fromGpId_;
    }

    public void SetFromName(string val)
    {
        fromName_ = val;
    }
    public string GetFromName()
    {
        return fromName_;
    }

    public void SetToGpId(string val)
    {
        toGpId_ = val;
    }
    public string GetToGpId()
    {
        return toGpId_;
    }

    public void SetToName(string val)
    {
        toName_ = val;
    }
    public string GetToName()
    {
        return toName_;
    }

    public void SetContent(string val)
    {
        content_ = val;
    }
    public string GetContent()
    {
        return content_;
    }

    public void SetChatType(ChatType val)
    {
        chatType_ = val;
    }
    public ChatType GetChatType()
    {
        return chatType_;
    }

    public void SetFromLevel (int val)
    {
        fromLevel_ = val;
    }
    public int GetFromLevel()
    {
        return fromLevel_;
    }

    public void SetFromIcon (int val)
    {
        fromIcon_ = val;
    }
    public int GetFromIcon ()
    {
        return fromIcon_;
    }

    public void SetTime (long val)
    {
        time_ = val;
    }
    public long GetTime ()
    {
        return time_;
    }

    #region Override Method
    public int CompareTo(ChatInfo other)
    {
        // Sorts by ascending time. The long difference is cast to int, so for gaps beyond the int
        // range only the low 32 bits decide the sign.
        return (int)(GetTime() - other.GetTime());
    }

    public bool Equals(ChatInfo b)
    {
        // Identity is the id alone; other fields may differ.
        return GetID() == b.GetID();
    }
    #endregion

    #region Public Method
    public string GetTimeStr()
    {
        DateTime sendTime = BJUtility.ToDataTimeSec(time_).ToLocalTime();

        DateTime currentTimeData = BJUtility.ToDataTimeSec(GameManager.GetInstance().GetCurrentTime()).ToLocalTime();
        // Subtracting the local time of day from each timestamp gives the start of its local day,
        // so the difference below counts whole calendar days rather than elapsed time.
        long sendTime2 = time_ - (sendTime.Hour * 3600 + sendTime.Minute * 60 + sendTime.Second);
        long currTime2 = GameManager.GetInstance().GetCurrentTime() - (currentTimeData.Hour * 3600 + currentTimeData.Minute * 60 + currentTimeData.Second);
        currTime2 = currTime2 - sendTime2;

        // Example: sent yesterday at 23:50 and now 00:10 gives day starts 86400 s apart, so Days =
        // 1 and the days-ago text is shown. Sent earlier today gives 0, so the clock time is
        // shown.
        TimeSpan timeSpan = TimeSpan.FromSeconds(currTime2);
        if (timeSpan.Days > 0)
        {
            // The day count fills the {0} slot of the localized format string.
            return string.Format(LanguageManager.GetInstance().GetText("guild_day_ago"), timeSpan.Days);
        }

        // 24-hour local time of sending, such as "08:05".
        return sendTime.ToString("HH:mm");
    }

    public bool IsRead()
    {
        return isRead_;
    }

    public void SetRead()
    {
        isRead_ = true;
    }

    public ChatterInfo GetChatter()
    {
        return chatter_;
    }

    public string GetAreaName()
    {
        return areaName_;
    }
    #endregion
    #region 转换方法
    public JsonValue ToJson()
    {
        JsonValue data = new JsonValue();
        data.Add("id", id_);
        data.Add("fromGpId", fromGpId_);
        data.Add("fromName", fromName_);
        data.Add("toGpId", toGpId_);
        data.Add("toName", toName_);
        data.Add("content", JsonUtility.EscapeJavascriptString(content_));
        int chatInt =(int)chatType_;
        data.Add("type", chatInt);
        data.Add("fromLevel", fromLevel_);
        data.Add("fromIcon", fromIcon_);
        data.Add("time", time_);
        data.Add("areaName", areaName_);

        // tsContent is written only when a translation exists. isShowTs is not saved, so reloading
        // through Init shows the translation again by default.
        if (isTranslated)
        {
            data.Add("tsContent", tsContent_);
        }
        return data;
    }

    //将 ChatInfo 转换为 FriendInfo
    public FriendInfo ToFriendInfo()
    {
        JsonValue data = new JsonValue();

        data.Add("gpId", fromGpId_);
        data.Add("icon", fromIcon_);
        data.Add("level", fromLevel_);
        data.Add("name", fromName_);
        // int.Parse throws if fromGpId_ is not a plain integer.
        data.Add("isFriend", FriendManager.GetInstance().IsFrienByGpid(int.Parse(fromGpId_)));

        FriendInfo friendInfo = new FriendInfo(data);

        return friendInfo;
    }

    #endregion

    #region 翻译获取与修改
    public bool GetIsTranslated() {
        return isTranslated;
    }

    /// <summary>
    /// Sets only the flag; tsContent_ must be set separately through SetTSContent for ToJson to
    /// write a meaningful value.
    /// </summary>
    public void SetIsTranslated() {
        isTranslated = true;
    }

    public bool GetIsShowTranslate() {
        return isShowTs;
    }

    public void SetIsShowTs(bool isShow)
    {
        isShowTs = isShow;
    }

    public string GetTSContent() {
        return tsContent_;
    }

    public void SetTSContent(string c) {
        tsContent_ = c;
    }
    #endregion
}
