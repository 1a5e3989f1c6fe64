/*
 * Scene-attached singleton holding the logged-in player's profile: identity, VIP level, icon,
 * three purchase counters, bought VIP gift levels, attack team and weekly boss ids. Init registers
 * with the monitor manager, creates the sub-objects and subscribes to two events. On
 * "fetch_player_info", NetLoadInfo fills everything from one JSON object; on "RESPONSE_EVENT", the
 * attack team is re-read a frame later. Clear undoes the registration and resets the team and id
 * but leaves other fields in place. The title and couple-name setters broadcast their new value to
 * listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo : MonoBehaviour, IBaseManager
{
    protected static PlayerInfo instance_ = null;

    protected string gpId_;
    protected string name_;
    protected int vipLevel_;
    protected int icon_;
    protected CoinPpInfo buyCoinInfo_;
    protected CoinPpInfo buyPpInfo_;
    protected CoinPpInfo buyHscInfo_;
    protected List<int> buyVipGift_;
    protected long createTime_;
    protected AttackTeamInfo attackTeamInfo_;
    protected bool buyCoinPPIsClose = false;
    protected Dictionary<int, int> weekBossDic;
    protected int interludeFollowerId = 0;//只有情侣邀请时，在主界面显示帮助者
    private int titleType_;  //1-普通用户，2-vip用户，3-志愿者，4-gm，5-嘤斋模式, 6-侠客互助群管理员
	private string coupleName_ = string.Empty;//情侣名
	public int TitleType_
	{
	    get { return titleType_;}
	    set
	    {
            // The broadcast fires before the field is stored, so a listener reading TitleType_
            // during it still gets the old value; CoupleName_ follows the same order.
            EventNotificationCenter.GetInstance().Broadcast<int>("set_title_type",value);
	        titleType_ = value;
	    }
	}

    /// <summary>
    /// 体力现在可以购买的次数
    /// </summary>
    protected int eStoneCanBuyCount = 0;

    /// <summary>
    /// 剩余体力可购买次数
    /// </summary>
    public int ESCanBuyCount
    {
        get { return eStoneCanBuyCount; }
        set { eStoneCanBuyCount = value; }
    }

    /// <summary>
    /// 情侣昵称
    /// </summary>
	public string CoupleName_
	{
	    get { return coupleName_; }
	    set
	    {
	        EventNotificationCenter.GetInstance().Broadcast<string>("set_couple_name", value);
	        coupleName_ = value;
	    }
	}

    void Awake()
    {
        // Until some instance has woken, GetInstance returns null; after that it returns whichever
        // component woke last.
        instance_ = this;
        Init();
    }

    public static PlayerInfo GetInstance()
    {
        return instance_;
    }

    /// <summary>
    /// 保存UserInfo到文件
    /// </summary>
    /// <param name="filePath">文件全路径</param>
    public virtual void Save(string filePath)
    {
        JsonValue saveData = JsonValue.Object();
        saveData.Add("gpId", gpId_);
        saveData.Add("name", name_);

        // Only gpId and name are written; other fields are not saved.
        BJUtility.WriteJsonToFile(saveData, filePath);
    }

    public void Clear()
    {
        MonitorManager.GetInstance().Remove(this);
        // A fresh AttackTeamInfo has a rating of 0, so the next team data seeds it without showing
        // a tip.
        attackTeamInfo_ = new AttackTeamInfo();

        gpId_ = null;
        eStoneCanBuyCount = 0;
    }

    /// <summary>
    /// 加载账号信息
    /// </summary>
    public IEnumerator Init()
    {
        // Being an iterator, this body runs only when the returned enumerator is advanced, for
        // example by StartCoroutine. It must run before NetLoadInfo, which calls into the
        // CoinPpInfo objects and the list created here.
        MonitorManager.GetInstance().Add(this);

        buyCoinInfo_ = new CoinPpInfo();
        buyPpInfo_ = new CoinPpInfo();
        buyHscInfo_ = new CoinPpInfo();
        buyVipGift_ = new List<int>();
        attackTeamInfo_ = new AttackTeamInfo();
        EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
        EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", RefreshAttackTeam);
        yield return 0;
    }

    protected virtual void NetLoadInfo(JsonValue userJson)
    {
        gpId_ = userJson.Get("gpId").GetString();
        name_ = userJson.Get("name").GetString();
        vipLevel_ = userJson.Get("vipLevel").GetInt();
        icon_ = userJson.Get("icon").GetInt();
        createTime_ = userJson.Get("createdAt").GetLong();
        offlineTime = userJson.Get("offlineTime").GetLong();
        SessionManager.GetInstance().SetCreateTime(createTime_);
        instance_.SetCreateTime(createTime_);
        buyCoinInfo_.Init(userJson.Get("buyCoinInfo"));
        buyPpInfo_.Init(userJson.Get("buyPpInfo"));
        buyHscInfo_.Init(userJson.Get("buyHscInfo"));

        TitleType_ = userJson.Get("titleType").GetInt();

        //获取情侣真实昵称
        CoupleName_ = userJson.Get("coupleName").GetString();
        
        FriendManager.GetInstance().LoadFriendMsg(userJson);
        //返回的 mainPagePlayerEidolonIds
        if(userJson.HasKey("mainPagePlayerEidolonIds") && userJson.Get("mainPagePlayerEidolonIds").GetLength() > 0)
        {
            // Only the first id of mainPagePlayerEidolonIds is kept; an absent or empty array
            // resets the follower to 0.
            interludeFollowerId = userJson.Get("mainPagePlayerEidolonIds").Get(0).GetInt();
        }
        else
        {
            interludeFollowerId = 0;
        }

        if (!userJson.Get("vipLevelRewardBuyInfo").IsNull())
        {
            // The gift list is replaced only when the key is present; otherwise the earlier list
            // stays.
            buyVipGift_.Clear();
            for (int i = 0; i < userJson.Get("vipLevelRewardBuyInfo").GetLength(); i++)
            {
                buyVipGift_.Add(userJson.Get("vipLevelRewardBuyInfo").Get(i).GetInt());
            }
        }

        // Passes the whole user object; AttackTeamInfo reads teamInfo and nbc from it and shows a
        // tip only if a rating was already held.
        InitAttackTeam(userJson);
        StatManager.GetInstance().OnSDKEvent("player_start_game");

        //世界boss
        SetWeekBossIds(userJson);
    }

    private void SetWeekBossIds(JsonValue userJson)
    {
        // Rebuilt on every load, so ids from an earlier load never linger; if an index repeats,
        // the last bossId wins.
        weekBossDic = new Dictionary<int, int>();
        JsonValue worldBossInfos = userJson.Get("worldBossIds");
        for (int i = 0; i < worldBossInfos.GetLength(); i++)
        {
            int index = worldBossInfos.Get(i).Get("index").GetInt();
            int bossId = worldBossInfos.Get(i).Get("bossId").GetInt();
            weekBossDic[index] = bossId;
        }
    }

    public int GetWeekBossIdByIndex(int index)
    {
        if(weekBossDic == null || weekBossDic.Count == 0 || !weekBossDic.ContainsKey(index))
        {
            // Returns 0 when no load has happened yet or the index was not sent.
            return 0;
        }
        return weekBossDic[index];
    }

    private void InitAttackTeam(JsonValue json)
    {
        attackTeamInfo_.Init(json);
    }

    public void RefreshAttackTeam(int code, JsonValue json)
    {
        // Every RESPONSE_EVENT is handled regardless of code. The coroutine waits one frame, then
        // passes the response to AttackTeamInfo.Init, which skips the team and rating updates when
        // those keys are missing.
        StartCoroutine(YieldRefreshTeam(code, json));
    }

    IEnumerator YieldRefreshTeam(int code, JsonValue json)
    {
        yield return 0;
        attackTeamInfo_.Init(json);
        
    }

    public AttackTeamInfo GetAttackInfo()
    {
        return attackTeamInfo_;
    }

    public int GetBattleVal()
    {
        return attackTeamInfo_.GetCurBattleVal();
    }

    public string GetGpId()
    {
        return gpId_;
    }

    public long GetCreateTime()
    {
        return createTime_;
    }

    /// <summary>
    /// Filled by NetLoadInfo from offlineTime and reset to 0 by ClearOfflineTime.
    /// </summary>
    protected long offlineTime = 0;
    public long GetOfflineTime()
    {
        return offlineTime;
    }

    public void ClearOfflineTime()
    {
        offlineTime = 0;
    }

    public void SetCreateTime(long createTime)
    {
        createTime_ = createTime;
    }

    public string GetName()
    {
        return name_;
    }

    public void SetName(string newName)
    {
        name_ = newName;
    }

    public bool GetBuyCoinPPIsClose()
    {
        return buyCoinPPIsClose;
    }

    public void SetBuyCoinPPIsClose(bool coinPP)
    {
        buyCoinPPIsClose = coinPP;
    }

    public int GetVipLevel()
    {
        return vipLevel_;
    }

    public void SetVipLv(int vipLv)
    {
        vipLevel_ = vipLv;
    }

    public int GetIcon()
    {
        return icon_;
    }

    public void SetIcon(int newIcon)
    {
        icon_ = newIcon;
    }

    protected bool isPay_ = false;
    public bool IsPay()
    {
        return isPay_;
    }

    public void SetIsPay(bool isPay)
    {
        isPay_ = isPay;
    }

    public CoinPpInfo GetBuyCoinInfo()
    {
        return buyCoinInfo_;
    }

    public CoinPpInfo GetBuyPpInfo()
    {
        return buyPpInfo_;
    }

    public CoinPpInfo GetBuyHscInfo()
    {
        return buyHscInfo_;
    }

    public void RefreshCoinPpInfo()
    {
        // Asks the server for fresh purchase counters; LoadSuccess re-parses all three blocks from
        // the reply.
        SocketNetCommand net = new SocketNetCommand(NetProtocol.ON_LOAD_COIN_INFO, LoadSuccess);
        SocketManager.GetInstance().Send(net);
    }

    void LoadSuccess(JsonValue jsonData)
    {
        buyCoinInfo_.Init(jsonData.Get("buyCoinInfo"));
        buyPpInfo_.Init(jsonData.Get("buyPpInfo"));
        buyHscInfo_.Init(jsonData.Get("buyHscInfo"));
    }

    public List<int> GetBuyGiftList()
    {
        return buyVipGift_;
    }

    public void SetBuyGiftList(int lv)
    {
        // Skips levels already recorded, so the list holds each level once.
        if (buyVipGift_.Contains(lv))
        {
            return;
        }
        buyVipGift_.Add(lv);
    }

    public void SetGpId(string newGpId)
    {
        gpId_ = newGpId;
    }

    public int GetInterludeFollower()
    {
        return interludeFollowerId;
    }

    public void SetInterludeFollower(int newId)
    {
        interludeFollowerId = newId;
    }
}
