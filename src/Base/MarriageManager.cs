/*
 * Loads the wedding ring level table and the ring extra-attribute table, then rebuilds the
 * player's marriage state each time a fetch_player_info event arrives and pushes button and
 * red-dot updates through EventNotificationCenter. Init must finish before that event, because
 * InitRingInfo only fills mPointsLevel for the attribute types found in mPointLevelConfigs.
 * Remaining points are the sum of addPropPoint_ over ring levels 0 through mRingLevel minus the
 * points spent on each type. GetBattleMap and GetPointBattleMap merge string-valued attribute maps
 * by integer addition.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


namespace Base
{
    /// <summary>
    /// 婚戒等级配置
    /// </summary>
    public class MarriageRingLevelConfig
    {
        /// <summary>
        /// Prefix for the ring's name key; the constructor appends the raw icon field read as a
        /// string, not the level.
        /// </summary>
        private const string RING_NAME_ = "ring_name_key_";
        /// <summary>
        /// Parses one ring table row; costInfo is a string that is parsed again through RewardInfo
        /// into cost items, and BattleProp.Init reads the row's attribute columns into
        /// battlePorpDic_.
        /// </summary>
        public MarriageRingLevelConfig(JsonValue json)
        {
            level_ = json.Get("level").GetInt();
            iconId_ = json.Get("icon").GetInt();
            nameKey_ = RING_NAME_ + json.Get("icon").GetString();
            addPropPoint_ = json.Get("propPoint").GetInt();
            intimacyExp_ = json.Get("intimacy").GetInt();

            RewardInfo rwd = new RewardInfo();
            rwd.InitCostInfo(JsonUtility.ToObjectFromJS(json.Get("costInfo").GetString()));
            costItems = rwd.GetCostItems();


            BattleProp propInfo = new BattleProp();
            propInfo.Init(json);
            battlePorpDic_ = propInfo.GetPropMap();
        }

        public int level_ { get; private set; }
        /// <summary>
        /// Points this level grants; InitRingInfo and ResetPoint total it over every level from 0
        /// to the current ring level.
        /// </summary>
        public int addPropPoint_ { get; private set; }
        public int intimacyExp_ { get; private set; }
        public List<KnapsackItem> costItems { get; private set; }
        public int iconId_ { get; private set; }
        public string nameKey_ { get; private set; }
		/// <summary>
		/// Attribute name to value, both strings; the merge methods parse values with int.Parse
		/// before adding them.
		/// </summary>
		public Dictionary<string,string> battlePorpDic_ { get; private set;}
    }
    /// <summary>
    /// 附加属性配置
    /// </summary>
    public class RingPointPropLevelConfig
    {
        /// <summary>
        /// id_ is the attribute type and level_ the level within that type; the propType and
        /// propVal columns become battlePorpDic_.
        /// </summary>
        public RingPointPropLevelConfig(JsonValue json)
        {
            level_ = json.Get("level").GetInt();
            id_ = json.Get("id").GetInt();
            BattleProp propInfo = new BattleProp();
            propInfo.InitPropMore(json,"propType","propVal");
            battlePorpDic_ = propInfo.GetPropMap();
        }

        public int level_ { get; private set; }

        public int id_ { get; private set; }
		public Dictionary<string,string> battlePorpDic_ { get; private set;}
    }
	   /// <summary>
    /// 婚戒管理
    /// </summary>
    public class MarriageManager : IBaseManager
    {
        /// <summary>
        /// Holds the most recently constructed manager; GetInstance returns it.
        /// </summary>
        private static MarriageManager instance_;
        private LSharpBehavior mBehavior;

        private bool mIsMarried;
        private int mMoneyPacket;  //未领取的红包数
        public int weeklyPayMoney;
        public int weeklyMoneyGiftCount;

        private int pauseCount;
        private int msgCount;
        private int battleCount;
        /// <summary>
        /// Set from coupleTaskRecv; while true the task counter setters stop broadcasting and the
        /// gift red dot stays off once no red packets are left.
        /// </summary>
        private bool isReceive;

        //配置表相关
        private string POINT_LEVEL_CONFIG = "GameConfigRingProp";
        private string RING_LEVEL_CONFIG = "GameConfigRing";
        /// <summary>
        /// Spent points per attribute type; InitRingInfo creates an entry only for types in
        /// mPointLevelConfigs.
        /// </summary>
        private Dictionary<int, int> mPointsLevel = new Dictionary<int, int>();

        /// <summary>
        /// Keyed by ring level; a later row with the same level replaces an earlier one.
        /// </summary>
        private Dictionary<int, MarriageRingLevelConfig> mRingLevelConfigs = new Dictionary<int, MarriageRingLevelConfig>();
        /// <summary>
        /// Keyed by attribute type id, then by level within that type.
        /// </summary>
        private Dictionary<int, Dictionary<int, RingPointPropLevelConfig>> mPointLevelConfigs = new Dictionary<int, Dictionary<int, RingPointPropLevelConfig>>();

        public MarriageManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Unsubscribes the previous instance so only the newest manager rebuilds state on
            // fetch_player_info.
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", InitRingInfo);
        }

		/// <summary>
		/// Married closes the ring button and opens the gift button; unmarried does the reverse.
		/// </summary>
		public bool isMarried{
			get{
				return mIsMarried;
			}
			set{
				mIsMarried = value;
                if (value) // 设置通知信息的显示状态
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("close_button", (int)SystemFuncType.FUN_MARRIAGE_RING);
                    EventNotificationCenter.GetInstance().Broadcast<int>("open_button", (int)SystemFuncType.FUN_MARRIAGE_GIFT);
                }
                else
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("open_button", (int)SystemFuncType.FUN_MARRIAGE_RING);
                    EventNotificationCenter.GetInstance().Broadcast<int>("close_button", (int)SystemFuncType.FUN_MARRIAGE_GIFT);
                }
			}
		}

		public int MoneyPacket
        {
			get{ 
				return mMoneyPacket;
			}
			set{ 
				mMoneyPacket = value;
                // Every change re-evaluates the red dot, so a count of 0 falls through to the task
                // checks in RefreshNotif.
                RefreshNotif();
			}
        }
		
		public long mMarriedTime{get;set;}
		public int mCouple{get;set;}
		public int mRingLevel{get; set;}
		public int mRemainPoint{get; set;}

        /// <summary>
        /// Unlike MsgCount and BattleCount, this setter also calls RefreshNotif.
        /// </summary>
        public int PauseCount
        {
            get
            {
                return pauseCount;
            }
            set
            {
                pauseCount = value;
                if (!isReceive)
                {
                    EventNotificationCenter.GetInstance().Broadcast("refresh_married_task");
                    RefreshNotif();
                }
            }
        }

        public int MsgCount
        {
            get
            {
                return msgCount;
            }
            set
            {
                msgCount = value;
                if (!isReceive)
                {
                    EventNotificationCenter.GetInstance().Broadcast("refresh_married_task");
                }
            }
        }

        public int BattleCount
        {
            get
            {
                return battleCount;
            }
            set
            {
                battleCount = value;
                if (!isReceive)
                {
                    EventNotificationCenter.GetInstance().Broadcast("refresh_married_task");
                }
            }
        }

        public bool IsReceive
        {
            get
            {
                return isReceive;
            }
            set
            {
                isReceive = value;
            }
        }

        public static MarriageManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", InitRingInfo);
        }

        /// <summary>
        /// Coroutine: loads the attribute table, yields, loads the ring table, yields again. A
        /// table is skipped when LoadJsonConfig returns null. The MonitorManager registration is
        /// undone by Clear.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            JsonValue PointConfigs = BJUtility.LoadJsonConfig(POINT_LEVEL_CONFIG);    //附加属性配置
            if (PointConfigs != null)
            {
                JsonValue ps = PointConfigs.Get("root");
                for (int i = 0; i < ps.GetLength(); i++)
                {
                    RingPointPropLevelConfig cn = new RingPointPropLevelConfig(ps.Get(i));
                    // The inner dictionary is created on the first row of each type; a repeated
                    // type and level pair overwrites the earlier row.
                    if (!mPointLevelConfigs.ContainsKey(cn.id_))
                    {
                        mPointLevelConfigs[cn.id_] = new Dictionary<int, RingPointPropLevelConfig>();
                    }
                   mPointLevelConfigs[cn.id_][cn.level_] = cn;
                }
            }
            yield return 1;

            JsonValue ringLevelConfigs = BJUtility.LoadJsonConfig(RING_LEVEL_CONFIG);  //婚戒配置
            if( ringLevelConfigs != null)
            {
                JsonValue rlc = ringLevelConfigs.Get("root");
                for (int i = 0; i < rlc.GetLength(); i++)
                {
                    MarriageRingLevelConfig cn = new MarriageRingLevelConfig(rlc.Get(i));
                    mRingLevelConfigs[cn.level_] = cn;
                }
            }
            yield return 1;
        }

        /// <summary>
        /// Only the tables are dropped; mPointsLevel and the marriage fields keep their values.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            mRingLevelConfigs.Clear();
            mPointLevelConfigs.Clear();
        }

        /// <summary>
        /// Reads the task flag and weekly money fields, then, only when marryInfo is present, the
        /// partner, red packets, marriage time, ring level and spent points.
        /// </summary>
        private void InitRingInfo(JsonValue json)
        {
            IsReceive = (json.Get("coupleTaskRecv").GetInt() == 1);

            weeklyPayMoney = json.Get("weeklyPayMoney").GetInt();
            weeklyMoneyGiftCount = json.Get("weeklyMoneyGiftCount").GetInt();

			JsonValue marryInfo = json.Get("marryInfo");
			if(marryInfo!= null)
			{
				// An absent or empty couple field, or a couple value of 0, means unmarried.
				if(marryInfo.HasKey("couple")
                && marryInfo.Get("couple").GetString() != string.Empty)
			    {	
				    mCouple = marryInfo.Get("couple").GetInt();
					if(mCouple != 0)
			        {
                        isMarried = true;
                    }
                    else
                    {
                        isMarried = false;
                    }
                }
			    else
			    {	
			    	isMarried = false;
			    }
			    if(marryInfo.HasKey("recvGiftList")
                && marryInfo.Get("recvGiftList").GetString() != string.Empty)
			    { 	
			    	// The red packet count is the length of recvGiftList; if the field is absent
			    	// or empty MoneyPacket keeps its previous value.
			    	MoneyPacket = marryInfo.Get("recvGiftList").GetLength();
                }
			    if(marryInfo.HasKey("marryTime")
                && marryInfo.Get("marryTime").GetString() != string.Empty)
			    {	
				    mMarriedTime = marryInfo.Get("marryTime").GetLong();
                }
				mRingLevel = marryInfo.Get("ringLevel").GetInt();	

                JsonValue pMap = marryInfo.Get("pointMap");

                // Walks the configured types, not the server map: ids in pointMap with no config
                // are ignored and a configured type missing from pointMap counts as 0 spent.
                foreach(var p in mPointLevelConfigs)
                {
                    if (pMap.HasKey(p.Key.ToString()))
                    {
                        mPointsLevel[p.Key] = pMap.Get(p.Key.ToString()).GetInt();
                    }
                    else
                    {
                        mPointsLevel[p.Key] = 0;
                    }
                }

                mRemainPoint = 0;

                if (isMarried)      // 设置通知信息的显示状态
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("close_button", (int)SystemFuncType.FUN_MARRIAGE_RING);
                    EventNotificationCenter.GetInstance().Broadcast<int>("open_button", (int)SystemFuncType.FUN_MARRIAGE_GIFT);
                }
                else
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("open_button", (int)SystemFuncType.FUN_MARRIAGE_RING);
                    EventNotificationCenter.GetInstance().Broadcast<int>("close_button", (int)SystemFuncType.FUN_MARRIAGE_GIFT);
                }
                // Counts levels 0 through mRingLevel, so every level in that range needs a ring
                // config row. With mRingLevel 2 and addPropPoint_ 1, 2 and 3, the total is 6;
                // spent points of 2 and 1 on two types leave mRemainPoint at 3.
                for (int i = 0; i <= mRingLevel; i++)
                {
                    mRemainPoint += mRingLevelConfigs[i].addPropPoint_;
                }

                foreach (int key in mPointLevelConfigs.Keys)
                {
                    mRemainPoint -= mPointsLevel[key];
                }
            }

            RefreshNotif();    // 刷新提示信息
        }

        /// <summary>
        /// 根据婚戒等级取配置
        /// </summary>
        /// <returns>The ring level config.</returns>
        /// <param name="level">Level.</param>
        public MarriageRingLevelConfig GetRingLevelConfig(int level)
        {
            if (mRingLevelConfigs.ContainsKey(level))
            {
                return mRingLevelConfigs[level];
            }
            BJDebug.LogCR("婚戒等级 " + level + " 配置为空");
            return null;
        }

        /// <summary>
        /// 根据附加属性类型、等级取配置
        /// </summary>
        /// <returns>The point level config.</returns>
        /// <param name="type">Type.</param>
        /// <param name="level">Level.</param>
        public RingPointPropLevelConfig GetRingPointPropLevelConfig(int type, int level)
        {
            if (mPointLevelConfigs.ContainsKey(type))
            {
                if (mPointLevelConfigs[type].ContainsKey(level))
                {
                    return mPointLevelConfigs[type][level];
                }

                BJDebug.LogCR("取附加属性类型：" + type + "等级：" + level + " 配置为空");
                return null;
            }
            BJDebug.LogCR("取附加属性类型：" + type + "等级：" + level + " 配置为空");
            return null;
        }
		
		/// <summary>
		/// Combines the current ring level's attributes with those of each type's chosen point
		/// level; returns an empty map when not married. A key worth 10 from the ring and 5 from a
		/// point type ends as "15".
		/// </summary>
		public Dictionary<string, string> GetBattleMap()
		{
			if(isMarried)
			{
				Dictionary<string,string> ret = new Dictionary<string, string>();

				Dictionary<string,string> ringBattle = new Dictionary<string, string>();
				if( GetRingLevelConfig(mRingLevel) != null)
				{
					ringBattle = GetRingLevelConfig(mRingLevel).battlePorpDic_;
				}

				foreach(KeyValuePair<string,string> kv in ringBattle)
				{
					if(ret.ContainsKey(kv.Key))
					{
						ret[kv.Key] =(int.Parse(ret[kv.Key])+int.Parse(kv.Value)).ToString();
					}
					else
					{
						ret[kv.Key] = kv.Value;
					}
				}

                foreach(int type in mPointLevelConfigs.Keys)
				{
                    // Skips a type whose current level has no config row; the lookup logs that
                    // case.
                    if( GetRingPointPropLevelConfig(type, mPointsLevel[type]) == null)
					{
						continue;
					}
                    foreach( KeyValuePair<string,string> kv in GetRingPointPropLevelConfig(type, mPointsLevel[type]).battlePorpDic_)
					{
						if(ret.ContainsKey(kv.Key))
						{
							ret[kv.Key] =(int.Parse(ret[kv.Key])+int.Parse(kv.Value)).ToString();
						}
						else
						{
							ret[kv.Key] = kv.Value;
						}
					}
				}
				return ret;
			}
			return new Dictionary<string,string>();
		}

        /// <summary>
        /// Same summing as GetBattleMap but over point types only, without the ring level's own
        /// attributes.
        /// </summary>
        public Dictionary<string, string> GetPointBattleMap()
        {
            if (isMarried)
            {
                Dictionary<string, string> ret = new Dictionary<string, string>();

                foreach (int type in mPointLevelConfigs.Keys)
                {
                    if (GetRingPointPropLevelConfig(type, mPointsLevel[type]) == null)
                    {
                        continue;
                    }
                    foreach (KeyValuePair<string, string> kv in GetRingPointPropLevelConfig(type, mPointsLevel[type]).battlePorpDic_)
                    {
                        if (ret.ContainsKey(kv.Key))
                        {
                            ret[kv.Key] = (int.Parse(ret[kv.Key]) + int.Parse(kv.Value)).ToString();
                        }
                        else
                        {
                            ret[kv.Key] = kv.Value;
                        }
                    }
                }
                return ret;
            }
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns the internal dictionary itself, so a caller's changes alter the manager's state.
        /// </summary>
        public Dictionary<int, int> GetAllPointsLevel()
        {
            return mPointsLevel;
        }

        public int GetPonitLevelByType(int id)
        {
            if (mPointsLevel.ContainsKey(id))
            {
                return mPointsLevel[id];
            }
            return 0;
        }

        /// <summary>
        /// 客户端请求更新附加属性
        /// </summary>
        public void ResetPoint()
        {
            // Zeroes every configured type and restores mRemainPoint to the full total for ring
            // levels 0 through mRingLevel, the same sum InitRingInfo uses.
            foreach(int key in mPointLevelConfigs.Keys)
            {
                mPointsLevel[key] = 0;
            }
            mRemainPoint = 0;
            for (int i = 0; i <= mRingLevel; i++)
            {
                mRemainPoint += mRingLevelConfigs[i].addPropPoint_;
            }
        }

        /// <summary>
        /// 客户端请求设置附加属性等级
        /// </summary>
        /// <param name="id_">类型</param>
        /// <param name="v">等级</param>
        public void SetPointLevel(int id_, int v)
        {
            // Only stores the level; mRemainPoint is not adjusted here.
            mPointsLevel[id_] = v;
        }

        /// <summary>
        /// 设置婚戒相关按钮小红点提示
        /// </summary>
        public void RefreshNotif()
        {

            // Not married: close the gift button and show no dot.
            if (!isMarried)
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", (int)SystemFuncType.FUN_MARRIAGE_GIFT);
                return;
            }

            // Unclaimed red packets alone turn the dot on, without checking tasks.
            if (MoneyPacket > 0)
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)SystemFuncType.FUN_MARRIAGE_GIFT, true);
                return;
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)SystemFuncType.FUN_MARRIAGE_GIFT, false);
                // The dot has just been switched off. It comes back on only when the task reward
                // is not yet received and every marriage task has reached its target.
                if (isReceive)
                {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)SystemFuncType.FUN_MARRIAGE_GIFT, false);
                }
                else
                {
                    foreach (var i in DailyTaskManager.GetInstance().GetMarriageTaskMap())
                    {
                        // The first task below its target ends the method with the dot left off.
                        if (DailyTaskManager.GetInstance().GetDailyTaskInfo(i.Key).GetDtv() < i.Value.GetTargetValue())
                        {
                            return;
                        }
                    }
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)SystemFuncType.FUN_MARRIAGE_GIFT, true);
                }
            }
        }
    }
}
