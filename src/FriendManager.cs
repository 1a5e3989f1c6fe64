/*
 * Keeps the player's friend, pending-request and blacklist data in one lazily created instance.
 * Send methods issue socket commands whose reply handlers replace the local lists, and the local
 * add and delete methods then edit those lists in place. The blacklist is held both as a list and
 * as a uid-keyed dictionary that must change together. UI code listens through two callbacks and
 * the static hasNewRequest flag.
 */
using System.Collections.Generic;
using Base;

public class FriendManager
{
    private const int FRIEND_RECE_PP_MAX_COUNT = 30;
    private const int BLACK_LIST_MAX_COUNT = 50;

    /// <summary>
    /// Static, so it is shared across instances; it is true while requestFriendList_ is non-empty
    /// and is recomputed in LoadFriendList and RemoveFriendRequest.
    /// </summary>
    public static bool hasNewRequest = false;

    private static FriendManager instance_ = null;

    private List<FriendInfo> friendList_ = new List<FriendInfo>();
    private List<FriendInfo> requestFriendList_ = new List<FriendInfo>();
    private List<FriendInfo> blackList_ = new List<FriendInfo>();
    private Dictionary<int, FriendInfo> blackListDic_ = new Dictionary<int, FriendInfo>();
    private FriendLimit mLimit;
    /// <summary>
    /// Stays 0 until LoadFriendMsg or SetRecePpNum sets it.
    /// </summary>
    private int recePpNum_ = 0;

    public SystemDelegate.VoidDelegate onNotifyGetFriendList;
    public SystemDelegate.VoidDelegate onNotifyRefreshLabel;

    public static FriendManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new FriendManager();
        }
        return instance_;
    }

    /// <summary>
    /// Builds one FriendInfo per array element, in order; an empty array gives an empty list.
    /// </summary>
    public static List<FriendInfo> ParseFriendList(JsonValue json)
    {
        List<FriendInfo> list = new List<FriendInfo>();
        for (int i = 0; i < json.GetLength(); i++)
        {
            list.Add(new FriendInfo(json.Get(i)));
        }
        return list;
    }

    public void LoadFriendMsg(JsonValue userJson)
    {
        mLimit = new FriendLimit(userJson);
        recePpNum_ = userJson.Get("recePpNum").GetInt();
    }

    public void SendGetFriendRequest()
    {
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_LOAD_FRIEND_INFO, LoadFriendList);
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Reply handler for SendGetFriendRequest: both lists are replaced outright, not merged, and
    /// the list callback fires before the label callback.
    /// </summary>
    public void LoadFriendList(JsonValue jsonData)
    {
        friendList_ = ParseFriendList(jsonData.Get("friends"));
        requestFriendList_ = ParseFriendList(jsonData.Get("requestFriends"));
        hasNewRequest = requestFriendList_.Count > 0;
        if (onNotifyGetFriendList != null)
        {
            onNotifyGetFriendList();
        }
        if (onNotifyRefreshLabel != null)
        {
            onNotifyRefreshLabel();
        }
    }

    public void SendGetFriendBackListRequest()
    {
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_LOAD_FRIEND_BLACKLIST_REQUEST, LoadFriendBackList);
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// Rebuilds the dictionary from the fresh list so IsInBlackList matches it; a uid repeated in
    /// the reply stays twice in the list but once in the dictionary, keeping the later entry.
    /// </summary>
    private void LoadFriendBackList(JsonValue jsonData)
    {
        blackList_ = ParseFriendList(jsonData.Get("blacklistInfo"));
        blackListDic_.Clear();
        foreach (FriendInfo info in blackList_)
        {
            blackListDic_[info.uid] = info;
        }
    }

    public void SendAddBlackList(int gpId)
    {
        // Once the server replies, the target leaves the local friend list and the blacklist is
        // fetched again rather than edited locally.
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_ADD_FRIEND_BLACKLIST, (JsonValue json) =>
        {
            DeleteFriendByUid(gpId);
            SendGetFriendBackListRequest();
        });
        cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
        cmd.AddField("targetGpId", gpId);
        SocketManager.GetInstance().Send(cmd);
    }

    public bool IsCanAddBlackList()
    {
        // Compares the blacklist as last loaded: 49 entries still allow one more, 50 do not.
        return blackList_.Count < BLACK_LIST_MAX_COUNT;
    }

    public bool IsInBlackList(int uid)
    {
        return blackListDic_.ContainsKey(uid);
    }

    public void DeleteBlackListByUid(int uid)
    {
        // Both collections are edited together so IsInBlackList and GetFriendBackList agree.
        blackList_.RemoveAll(info => info.uid == uid);
        blackListDic_.Remove(uid);
    }

    /// <summary>
    /// Returns the live field, so caller changes show here; a later reply assigns a new list,
    /// leaving a held reference stale.
    /// </summary>
    public List<FriendInfo> GetFriendBackList()
    {
        return blackList_;
    }

    public Dictionary<int, FriendInfo> GetFriendBackListDic()
    {
        return blackListDic_;
    }

    public List<FriendInfo> GetFriendList()
    {
        return friendList_;
    }

    public List<FriendInfo> GetRequestFriendList()
    {
        return requestFriendList_;
    }

    public int GetFriendCount()
    {
        return friendList_.Count;
    }

    public int GetFriendMaxCount()
    {
        return GlobalConfig.friendMaxCount;
    }

    public int GetFriendRecePpMaxCount()
    {
        return FRIEND_RECE_PP_MAX_COUNT;
    }

    public int GetRecePpNum()
    {
        return recePpNum_;
    }

    public void SetRecePpNum(int num)
    {
        recePpNum_ = num;
    }

    public FriendInfo GetFriendByUid(int uid)
    {
        // List.Find returns null when no uid matches.
        return friendList_.Find(info => info.uid == uid);
    }

    public bool IsFrienByGpid(int gpId)
    {
        return GetFriendByUid(gpId) != null;
    }

    public void AddFriend(FriendInfo info)
    {
        // A uid already present is not added again, yet the label callback still fires.
        if (!IsFrienByGpid(info.uid))
        {
            friendList_.Add(info);
        }
        if (onNotifyRefreshLabel != null)
        {
            onNotifyRefreshLabel();
        }
    }

    public void AddFriends(JsonValue friends)
    {
        foreach (FriendInfo info in ParseFriendList(friends))
        {
            // Each accepted friend is also dropped from the pending requests, which may clear
            // hasNewRequest.
            RemoveFriendRequest(info);
            AddFriend(info);
        }
    }

    public void DeleteFriendByUid(int uid)
    {
        friendList_.RemoveAll(info => info.uid == uid);
        if (onNotifyRefreshLabel != null)
        {
            onNotifyRefreshLabel();
        }
    }

    public void RemoveFriendRequest(FriendInfo info)
    {
        requestFriendList_.RemoveAll(request => request.uid == info.uid);
        hasNewRequest = requestFriendList_.Count > 0;
    }

    public void SetLimit(FriendLimit limit)
    {
        mLimit = limit;
    }

    /// <summary>
    /// mLimit is null until LoadFriendMsg or SetLimit has run, so these two getters need one of
    /// them first.
    /// </summary>
    public int GetLimitType()
    {
        return mLimit.mLimitType;
    }

    public int GetLimitLevel()
    {
        return mLimit.mAddLevel;
    }

    public void OnAddFriendFail(JsonValue json)
    {
        // Maps the reply's "sc" code to a localized tip; any other code shows nothing.
        int sc = json.Get("sc").GetInt();
        if (sc == (int)ServerErrType.FRIEND_SERVER_FRIEND_EXIST)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendKey.has_been_friend.ToString()), true);
        }
        else if (sc == (int)ServerErrType.FRIEND_SERVER_REACH_MAX)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
        }
        else if (sc == (int)ServerErrType.FRIEND_SERVER_REQUEST_EXIST)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendKey.has_send_friend_request.ToString()), true);
        }
        else if (sc == (int)ServerErrType.CHAT_ADD_FRIEND_SELF)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendKey.can_not_ddd_self.ToString()), true);
        }
    }
}
