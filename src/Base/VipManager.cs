/*
 * Keeps the player's VIP level and score, month-card data, purchasable goods and bought goods ids,
 * together with VIP configs loaded from two JSON files. Other code reaches it through a static
 * instance. The constructor replaces any previous instance, unhooking that instance's listeners,
 * and subscribes to the events that fetch goods and apply VIP updates. Init is a coroutine that
 * must run before lookups: it fills the per-level VipConfig map and the per-level perk lists and
 * records the max level. Only after that does it listen for player-info fetches. Those fetches set
 * level and score, then ask the server for bought goods, and Clear undoes Init's registration and
 * configs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Base
{
	public class VipManager : IBaseManager
	{
		static VipManager instance_ = null;
		private List<string> boughtGoodIds_ = new List<string>();//已经购买过的物品
		List<GoodsInfo> data_ = new List<GoodsInfo>();//元宝购买数据
		Dictionary<int, VipConfig> vipConfig_ = new Dictionary<int, VipConfig>();//vip配置

		/// <summary>
		/// Perk configs grouped by VIP level. Each list keeps config-file order, which decides
		/// which row wins when a type repeats at one level.
		/// </summary>
		Dictionary<int, List<VipItemConfig>> vipLevelItems_ = new Dictionary<int, List<VipItemConfig>>();

		int vipLevel_ = 0;//玩家的vip等级
		int vipScore_ = 0;//玩家的vip积分

        MonthCardInfo monthCard_;//包月信息

        static string VIP_CONFIG_NAME = "GameConfigVip";//vip礼包配置文件名
        static string VIP_ITEM_CONFIG_NAME = "GameConfigVipItem";//vip道具配置文件名

        /// <summary>
        /// Highest level seen in the VipConfig file; lookups use it as an upper bound, and the code
        /// does not assume every level below it has entries.
        /// </summary>
        int maxVipLevel_ = 0;//最大vip等级

		/// <summary>
		/// Stays -1 until a player-info payload carries the flag; it is compared against
		/// CardGainState.CanGain.
		/// </summary>
		private int mMonthCardRewardFlag = -1;//月卡道具
		private int mFinalCardRewardFlag = -1;//终身派发道具
        private GiftInfo monthGift_;

        static int GPP_VIP_ITEM_TYPE = 11;//gpp道具类型

        public enum VIP_ITEM
        {
            ELITE_STORY,
        }

        public bool isOpenFinalCard;//是否开启终身月卡

		public VipManager(LSharpBehavior behavior)
		{
			// Only the last manager constructed stays reachable through GetInstance. The older one
			// drops its two event listeners so their handlers do not run twice.
			if (instance_ != null)
			{
				instance_.Destroy();
			}
			instance_ = this;

			EventNotificationCenter.GetInstance().AddListener("TASK_INIT", RequestGoods);
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("vip_info_update", UpdateVipInfo);
        }
		
		public static VipManager GetInstance()
		{
			return instance_;
		}
		
		void Destroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", RequestGoods);
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("vip_info_update", UpdateVipInfo);
        }

        //请求物品信息，缓存配置
        void RequestGoods()
        {
            // Once a response has filled data_, later TASK_INIT events send nothing. A response
            // with no goods leaves data_ empty, so the next event requests again.
            if (data_.Count > 0)
                return;

            SocketNetCommand netConfig = new SocketNetCommand(301, RequestGoodsSuccess);
            netConfig.SetHost(PlatformMetaData.Instance.slbHost);
            netConfig.SetPort(PlatformMetaData.Instance.slbPort);
            netConfig.UseSign();
            // The store id sent depends on the platform check: one platform sends a fixed value
            // instead of the platform's store id.
            if (GamePlatform.GetInstance().IsBJHome())
                netConfig.AddField("storeId", "weixin");
            else
                netConfig.AddField("storeId",GamePlatform.GetInstance().GetStoreId());
            SocketManager.GetInstance().Send(netConfig);
        }
		
		void RequestGoodsSuccess(JsonValue jsonData)
		{
			// Goes through GetInstance, so the goods land in whichever manager is current when the
			// reply arrives.
			GetInstance().SetGoods(jsonData.Get("goods"));
		}
		
		public IEnumerator Init()
		{
			MonitorManager.GetInstance().Add(this);
			
            JsonValue config = BJUtility.LoadJsonConfig(VIP_CONFIG_NAME).Get("root");
            for (int i = 0; i < config.GetLength(); ++i)
            {
                VipConfig vc = new VipConfig();
                vc.Init(config.Get(i));
                // A repeated level overwrites the earlier entry. maxVipLevel_ only grows, so
                // levels 0, 3 and 5 give 5.
                vipConfig_[vc.GetLevel()] = vc;
                maxVipLevel_ = Mathf.Max(maxVipLevel_, vc.GetLevel());
            }
            // Yields between the two config loads so the work is split across frames.
            yield return 1;

            JsonValue configItems = BJUtility.LoadJsonConfig(VIP_ITEM_CONFIG_NAME).Get("root");
            for (int i = 0; i < configItems.GetLength(); ++i)
            {
                VipItemConfig vic = new VipItemConfig();
                vic.Init(configItems.Get(i));
                AddVipItem(vic);
            }

			// Subscribed only after both configs are loaded, so NetLoadInfo can already look up
			// perks for the incoming level.
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
			
			yield return 1;
		}
		
		/// <summary>
		/// Drops configs and the player-info listener but keeps level, score, goods and bought ids;
		/// maxVipLevel_ is not reset.
		/// </summary>
		public void Clear()
		{
			MonitorManager.GetInstance().Remove(this);
			vipConfig_.Clear();
            vipLevelItems_.Clear();
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
		}
		
		/// <summary>
		/// Replaces the whole goods list. isOpenFinalCard ends true only if the new list has at
		/// least one final-card entry.
		/// </summary>
		public void SetGoods(JsonValue goodsJson)
		{
			data_.Clear();
            isOpenFinalCard = false;//默认终身月卡未开启
            for (int i = 0; i < goodsJson.GetLength(); i++)
			{
				GoodsInfo info = new GoodsInfo();
				info.Init(goodsJson.Get(i));
				data_.Add(info);
				if (info.GetType() == (int)ShopGoodsType.FinalCard)
				{
					isOpenFinalCard = true;
				}
			}
		}
		
		public List<GoodsInfo> GetGoods()
		{
			return data_;
		}

		/// <summary>
		/// Linear scan that returns the first goods entry of that type, or null if there is none.
		/// </summary>
		public GoodsInfo GetGoodInfo(ShopGoodsType type)
		{
			for(int i = 0; i < data_.Count; i++)
			{
				if (data_[i].GetType() == (int)type)
				{
					return data_[i];
				}
			}
			return null;
		}

        private void RequestBoughtInfo()
        {
            // Cleared before sending, so the gift stays null unless the reply contains the
            // matching id.
            monthGift_ = null;
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_BOUGHT_GOOD, RequestBoughtInfoSuccess);
            command.SetIsConfigRequest(true);
            SocketManager.GetInstance().Send(command);
        }
		
		void RequestBoughtInfoSuccess(JsonValue json)
		{
			// The id list is rebuilt from each reply, so IsPay and GetBoughtGoodIds reflect only
			// the latest one.
			boughtGoodIds_.Clear();
			JsonValue boughts = json.Get("boughtGoodIds");
            JsonUtility.CopyJsonToStringList(boughts, boughtGoodIds_);
            for (int i = 0; i < boughts.GetLength(); i++)
            {
                if (boughts.Get(i).GetString() == "7")
                {
                    JsonValue jb = boughts;
                    monthGift_ = new GiftInfo();
                    monthGift_.Init(jb);
                }
            }
		}
		
        /// <summary>
        /// Appends to the level's list and creates the list on first use; rows with the same type
        /// are kept in arrival order.
        /// </summary>
        private void AddVipItem(VipItemConfig item)
        {
            List<VipItemConfig> itemConfigs = null;
            if (vipLevelItems_.ContainsKey(item.GetLevel()))
            {
                itemConfigs = vipLevelItems_[item.GetLevel()];
            }

            if (itemConfigs != null)
            {
                itemConfigs.Add(item);
            }
            else
            {
                itemConfigs = new List<VipItemConfig>();
                itemConfigs.Add(item);
                vipLevelItems_.Add(item.GetLevel(), itemConfigs);
            }
        }

        void NetLoadInfo(JsonValue userJson)
        {
            // Level and score are always overwritten. The month card and both reward flags keep
            // their previous values when the payload lacks them.
            vipLevel_ = userJson.Get("vipLevel").GetInt();
            vipScore_ = userJson.Get("vipScore").GetInt();
            if (!userJson.Get("monthCardInfo").IsNull() && userJson.Get("monthCardInfo") != null)
            {
                monthCard_ = new MonthCardInfo();
                monthCard_.Init(userJson.Get("monthCardInfo"));
            }

            if (!userJson.Get("monthCardRecvFlag").IsNull() && userJson.Get("monthCardRecvFlag") != null)
            { mMonthCardRewardFlag = userJson.Get("monthCardRecvFlag").GetInt(); }

            if (!userJson.Get("finalCardRecvFlag").IsNull() && userJson.Get("finalCardRecvFlag") != null)
            { mFinalCardRewardFlag = userJson.Get("finalCardRecvFlag").GetInt(); }

            // Bought goods are refreshed on every player-info load, and the answer arrives later
            // through RequestBoughtInfoSuccess.
            RequestBoughtInfo();
            // Reads the current level's own perk of this type only, without the lower-level
            // fallback that GetVipItemNowCount uses.
            PlayerInfo.GetInstance().ESCanBuyCount = GetNowVipItemConfigByType(17).GetNum();
        }

        protected void UpdateVipInfo(JsonValue userJson)
        {
            // Runs the same load as a player-info fetch first, so vip_lv_up listeners and the
            // PlayerInfo calls below see the new level and score.
            NetLoadInfo(userJson);
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("vip_lv_up", userJson);
            PlayerInfo.GetInstance().SetVipLv(vipLevel_);
            // The three buy infos get the values of the exact perk rows of types 1, 2 and 3 at the
            // new level.
            PlayerInfo.GetInstance().GetBuyPpInfo().RrefreshInfo(GetNowVipItemConfigByType(1).GetNum());
            PlayerInfo.GetInstance().GetBuyCoinInfo().RrefreshInfo(GetNowVipItemConfigByType(2).GetNum());
            PlayerInfo.GetInstance().GetBuyHscInfo().RrefreshInfo(GetNowVipItemConfigByType(3).GetNum());
            PlayerInfo.GetInstance().ESCanBuyCount = GetNowVipItemConfigByType(17).GetNum();

            int gpmax = GetVipItemNowCount(GPP_VIP_ITEM_TYPE) >= GlobalConfig.GetInstance().GetMaxGiftPropPoint()
                ? GetVipItemNowCount(GPP_VIP_ITEM_TYPE) : GlobalConfig.GetInstance().GetMaxGiftPropPoint();

            StatManager.GetInstance().OnStat(StatType.VipLevelUp, null);
        }

        /// <summary>
        /// Returns null for any level absent from the config.
        /// </summary>
        public VipConfig GetVipConfigByLv(int level)
        {
            if (!vipConfig_.ContainsKey(level)) { return null; }

            return vipConfig_[level];
        }

        //取当前vip等级的数值
        public VipItemConfig GetNowVipItemConfigByType(int type)
        {
            // Only the exact current level is searched. The first row of a matching type wins, and
            // null means that level has none.
            List<VipItemConfig> lConfig = GetVipItemConfigs(vipLevel_);

            if (lConfig != null)
            {
                for (int i = 0; i < lConfig.Count; ++i)
                {
                    if (type == lConfig[i].GetItemType())
                    {
                        return lConfig[i];
                    }
                }
            }

            return null;
        }

        //获取某特定vip等级的某种道具,可能返回空
        public VipItemConfig GetVipItemConfig(int level, int type)
        {
            // Levels above the max return null without a lookup; a negative level finds no list
            // and also returns null.
            if (level > maxVipLevel_) { return null; }

            List<VipItemConfig> lConfig = GetVipItemConfigs(level);
            if (lConfig != null)
            {
                for (int i = 0; i < lConfig.Count; ++i)
                {
                    if (type == lConfig[i].GetItemType())
                    {
                        return lConfig[i];
                    }
                }
            }

            return null;
        }

        //获取vip某项系数
        public int GetVipItemNowCount(int type)
        {
            // Falls back level by level to the nearest lower level with a positive value. At level
            // 4 with a value only at level 2, the result is level 2's value; if nothing is found
            // down to 0, it is 0.
            if (vipLevel_ > maxVipLevel_) { return 0; }

            for (int i = vipLevel_; i >= 0; --i)
            {
                VipItemConfig vic = GetVipItemConfig(i, type);
                if (vic != null && vic.GetNum() > 0)
                {
                    return vic.GetNum();
                }
            }

            return 0;
        }
        //获取vip某项道具属性下一次开启需要的vip等级
        public int GetVipItemNextNeedLv(int type)
        {
            if (vipLevel_ > maxVipLevel_) { return 0; }

            // Searches upward from the current level, that level included, so a perk already
            // active returns the current level. The result 0 means none was found up to max, which
            // is also what level 0 itself returns.
            for (int i = vipLevel_; i <= maxVipLevel_; ++i)
            {
                VipItemConfig vic = GetVipItemConfig(i, type);
                if (vic != null && vic.GetNum() > 0)
                {
                    return vic.GetLevel();
                }
            }
            return 0;
        }

        //获取某vip等级的属性集合
        public List<VipItemConfig> GetVipItemConfigs(int level)
        {
            if (!vipLevelItems_.ContainsKey(level))
                return null;
            return vipLevelItems_[level];
        }

		/// <summary>
		/// Keeps the level of the last entry, in dictionary enumeration order, whose start exp is
		/// at most money. With entries at 0, 100 and 500 enumerated in that order, money 300 gives
		/// the level that starts at 100. Money below every threshold gives 0.
		/// </summary>
		public int CalVipLevel(int money)
		{
			int level = 0;
			foreach (VipConfig info in vipConfig_.Values)
			{
				if(money >= info.GetStartExp())
				{
					level = info.GetLevel();
				}
			}
			return level;
		}

        /// <summary>
        /// Needed score is the next level's start exp minus the stored score, for example 500 - 300
        /// = 200, and it is 0 when no next level is configured. The argument picks the threshold,
        /// but the score subtracted is always the manager's own.
        /// </summary>
        public int GetNextVipNeed(int vipLevel)
        {
            int need = 0;
            VipConfig nextInfo = null;
            if (vipConfig_.ContainsKey(vipLevel + 1))
            {
                nextInfo = vipConfig_[vipLevel + 1];
            }

            if (vipConfig_ != null && nextInfo != null)
            {
                need = nextInfo.GetStartExp() - vipScore_;
            }
            return need;
        }

        public int GetMaxLevel()
        {
            return maxVipLevel_;
        }
		//获取当前账号的vip等级
		public int GetVipLevel()
		{
			return vipLevel_;
		}

        public int GetVipScore()
        {
            return vipScore_;
        }

        /// <summary>
        /// Changes only the local score and refreshes PlayerInfo; the VIP level is not recomputed
        /// here.
        /// </summary>
        public void AddVipScore(int score)
        {
            vipScore_ += score;
            PlayerInfo.GetInstance().RefreshCoinPpInfo();
        }

		/// <summary>
		/// True once the latest bought-goods reply listed at least one id.
		/// </summary>
		public bool IsPay()
		{
			return boughtGoodIds_.Count > 0;
		}
		
		public List<string> GetBoughtGoodIds()
		{
			return boughtGoodIds_;
		}

        public GiftInfo GetGiftInfo()
        {
            return monthGift_;
        }

        public void SetMonthCardInfo(MonthCardInfo cardInfo)
        {
            monthCard_ = cardInfo;
        }

        public MonthCardInfo GetMonthCardInfo()
        {
            return monthCard_;
        }
		public Dictionary<int, VipConfig> GetVipGiftBagInfos()
        {
            return vipConfig_;
        }

		//是否有一个月钻卡或者终身卡
        public bool HasCard(CardType type)
        {
            if (monthCard_ == null)
                return false;

            if (type == CardType.monthCard)
            {
                // A month card needs positive money and an end time that parses as a positive
                // integer; int.Parse throws on a non-numeric end time.
                if (monthCard_.GetMoney() > 0 && int.Parse(monthCard_.GetEndTime()) > 0)
                { return true; }
            }
            else if (type == CardType.finalCard)
            {
                if (monthCard_.GetFinalCardMoney() > 0)
                { return true; }
            }
            return false;
        }
		
		public bool CanReciveCard(CardType type)
		{
            if (type == CardType.monthCard)
            {
                // A claim needs both the server flag set to CanGain and an owned card of that
                // kind.
                if (mMonthCardRewardFlag == (int)CardGainState.CanGain && HasCard(type))
                    return true;
            }
            else if (type == CardType.finalCard)
            {
                if (mFinalCardRewardFlag == (int)CardGainState.CanGain && HasCard(type))
                    return true;
            }
			return false;
		}

		/// <summary>
		/// Marks the reward as claimed locally, so CanReciveCard returns false until a later
		/// player-info payload sets the flag again.
		/// </summary>
		public void GainCardReward(CardType type)
		{
            if (type == CardType.monthCard) { mMonthCardRewardFlag = (int)CardGainState.CanNotGain; }
            else if (type == CardType.finalCard) { mFinalCardRewardFlag = (int)CardGainState.CanNotGain; }
		}
	}
}
