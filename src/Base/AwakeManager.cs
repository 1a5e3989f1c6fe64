/*
 * Keeps the awakening data for the hero and each eidolon. It loads the level and cost table from
 * config at Init and fills per-character AwakeInfo and AwakeTipHandler maps from the
 * "fetch_player_info" payload and later "add_new_eidolon" events. It also tracks the first attack
 * team as the lineup. DoNetResponseImpl re-checks every tip handler and reports whether any
 * red-dot tip should show, counting eidolon ids of 70001 and up only when they are in the lineup.
 * The material helpers turn a one- or two-entry cost list into a fixed {primary, senior} pair.
 */
using System.Collections.Generic;

using UnityEngine;

using System.Collections;

namespace Base
{
    /// <summary>
    /// 觉醒管理器
    /// </summary>
    public class AwakeManager : IBaseManager
    {
		private const string AWAKE_CONFIG_PATH = "GameConfigAwake";

        private List<AwakeConfig> configList_  = new List<AwakeConfig>();
		private List<int> awakeSortList_ = new List<int>();
        private Dictionary<int, AwakeInfo> awakeDic_ = new Dictionary<int, AwakeInfo>();

		/// <summary>
		/// Only the most recently built manager is reachable through GetInstance.
		/// </summary>
		private static AwakeManager instance_;

		/// <summary>
		/// Ids of the first attack team. It comes from player info and is later replaced by
		/// "embattle_change_event" payloads.
		/// </summary>
		protected int[] mRetEmbattles;

		public bool isNetResponseEnd = false;
		private int type_ = 1;  //Awake

        private Dictionary<int, AwakeTipHandler> awakeTipHandlerMap = new Dictionary<int, AwakeTipHandler>();


        /// <summary>
        /// A new manager replaces the static instance, so callers always reach the latest one.
        /// </summary>
        public AwakeManager(LSharpBehavior behavior)
        {
			if (instance_ != null)
			{
				instance_.Destroy();
			}
			instance_ = this;
        }

        public static AwakeManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// Unregisters from the monitor and the events, and empties the per-character data.
        /// configList_ is kept, so the loaded config survives a Clear.
        /// </summary>
        public void Clear()
        {
          	MonitorManager.GetInstance().Remove(this);
            awakeDic_.Clear();
            awakeSortList_.Clear();
            awakeTipHandlerMap.Clear();
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
            EventNotificationCenter.GetInstance().RemoveListener<int[]>("embattle_change_event", DoNetResponseDate);
        }


		/// <summary>
		/// Registers with MonitorManager and the event listeners, then loads the config table. It
		/// yields once so it can run as a coroutine step.
		/// </summary>
		public IEnumerator Init()
		{
			MonitorManager.GetInstance().Add(this);
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("add_new_eidolon", AddEidolonAwakeDic);
			//获取上阵成员
			EventNotificationCenter.GetInstance().AddListener<int[]>("embattle_change_event", DoNetResponseDate);
			LoadAwakeConfig();
			yield return 1;
		}

		/// <summary>
		/// 网络数据获取完毕
		/// </summary>
		private void NetLoadInfo(JsonValue jsonData)
		{
			// Only the first attack team is used, both for the sort list and for the lineup.
			JsonValue teams = jsonData.Get("teamInfo").Get("attackTeams").Get(0);
			JsonValue eidolons = jsonData.Get("eidolonInfo").Get("battleProp");
			AwakeInfo info = new AwakeInfo(jsonData.Get("hero"));
			// The hero is keyed by heroId and each eidolon by eidolonId in the same dictionary. A
			// repeated id overwrites the earlier entry and gets a fresh tip handler.
			awakeDic_[jsonData.Get("hero").Get("heroId").GetInt()] = info;
			awakeTipHandlerMap[info.GetId()] = new AwakeTipHandler(info);

			JsonValue eidolonInfo = jsonData.Get("eidolonInfo");
			for (int i = 0; i < eidolonInfo.GetLength(); i++)
			{
				info = new AwakeInfo(eidolonInfo.Get(i));
				awakeDic_[eidolonInfo.Get(i).Get("eidolonId").GetInt()] = info;
				awakeTipHandlerMap[info.GetId()] = new AwakeTipHandler(info);
			}

            // The sort list is rebuilt each time player info is received.
            awakeSortList_.Clear();
            for (int i = 0; i < teams.GetLength(); i++)
            {
				awakeSortList_.Add(teams.Get(i).GetInt());
            }
			GetRetEmbattles(jsonData.Get("teamInfo"));

            isNetResponseEnd = true;
        }

		private void GetRetEmbattles(JsonValue json)
		{
			JsonValue attackTeam = json.Get("attackTeams");
			List<int> retEmbattles = new List<int>();
			// Reads exactly six slots of the first attack team.
			for (int i = 0; i < 6; i ++)
			{
				retEmbattles.Add(attackTeam.Get(0).Get(i).GetInt());
			}
			mRetEmbattles = retEmbattles.ToArray();
		}
			
		//处理网络数据
		private void DoNetResponseDate(int[] retEmbattles)
		{
			mRetEmbattles = retEmbattles;
		}

		/// <summary>
		/// Runs CheckTips on every handler before reading it, so the cached flags are fresh.
		/// Eidolon ids of 70001 and up count only when they appear in the lineup; all others,
		/// including the hero whose handler reports id 0, count directly. The results are OR-ed, so
		/// one true handler makes the whole result true.
		/// </summary>
		public bool DoNetResponseImpl()
		{
			bool huangdianTip = false;
			foreach (var handler in awakeTipHandlerMap.Values)
			{
				handler.CheckTips();
				if (handler.GetEidolonID() >= 70001)
				{
					huangdianTip |= CheckEmbattleTeamTips(handler);
				}
				else
				{
					huangdianTip |= handler.IsTip();
				}
					
			}
			return huangdianTip;
		}

		private bool CheckEmbattleTeamTips(AwakeTipHandler tipHandler)
		{
			// Goes through the current lineup looking for this handler's eidolon id; the id alone
			// isn't enough, the handler must also report a tip.
			foreach (int id in mRetEmbattles)
			{
				if (id == tipHandler.GetEidolonID() && tipHandler.IsTip())
				{
					return true;
				}
			}
			return false;
		}
			
		private void LoadAwakeConfig()
        {
			var dic = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<AwakeConfig>>>(AWAKE_CONFIG_PATH);
			List<AwakeConfig> awakeList = dic.root;
			// A config file with no root list leaves configList_ empty, so every cost lookup
			// returns null.
			if (awakeList != null)
            {
                for (int i = 0; i < awakeList.Count; i ++)
                {
                    AwakeConfig config = awakeList[i];
					config.Init();
					configList_.Add(config);
                }
            }
        }

		/// <summary>
		/// Returns the AwakeInfo for a hero or eidolon id, or null if none has been received.
		/// </summary>
		public AwakeInfo GetCurItemDic(int id)
        {
			if (awakeDic_.ContainsKey(id))
            {
                return awakeDic_[id];
            }

            return null;
        }

		public List<int> GetAwakeSortList()
		{
			return awakeSortList_;
		}
		public bool SortEidolonList(int eiId)
		{
			if(awakeSortList_.Contains(eiId))
				return true;
			else
				return false;
		}
        /// <summary>
        /// Linear search for the first entry with this level and awake type. Null means no such
        /// level exists, and callers take that as having passed the max level.
        /// </summary>
        public AwakeConfig GetAwakeCostMoney(int level, int type)
        {
			for (int i = 0; i < configList_.Count; i ++)
            {
				if (configList_[i].GetLevel() == level && configList_[i].GetAwakeType() == type)
                {
					return configList_[i];
                }
            }
            return null;
        }

		/// <summary>
		/// Each element that is present and not JSON null is read as one eidolon entry. When
		/// element i is missing or JSON null, jsonData itself is read as a single entry. Each entry
		/// replaces its dictionary slot and tip handler and broadcasts "awake_tip_change" for its
		/// id.
		/// </summary>
		public void AddEidolonAwakeDic(JsonValue jsonData)
		{
			for (int i = 0; i < jsonData.GetLength(); i++)
			{
				if ((jsonData.Get(i) != null) && !jsonData.Get(i).IsNull())
				{
					AwakeInfo awakeInfo = new AwakeInfo(jsonData.Get(i));
					awakeDic_[jsonData.Get(i).Get("eidolonId").GetInt()] = awakeInfo;
					awakeTipHandlerMap[awakeInfo.GetId()] = new AwakeTipHandler(awakeInfo);
					EventNotificationCenter.GetInstance().Broadcast("awake_tip_change", awakeInfo.GetId());
				}
				else
				{
					AwakeInfo awakeInfo = new AwakeInfo(jsonData);
					awakeDic_[jsonData.Get("eidolonId").GetInt()] = awakeInfo;
					awakeTipHandlerMap[awakeInfo.GetId()] = new AwakeTipHandler(awakeInfo);
					EventNotificationCenter.GetInstance().Broadcast("awake_tip_change", awakeInfo.GetId());
				}
			}
		}

		public void RefreshLocalAwakeDic(AwakeInfo newInfo, int eidolonId)
		{
			awakeDic_[eidolonId] = newInfo;
			// A fresh handler starts with no stored state string, so its next CheckTips always
			// broadcasts.
			awakeTipHandlerMap[newInfo.GetId()] = new AwakeTipHandler(newInfo);
		}

		public AwakeTipHandler GetTipHandler(int id)
		{
			if (awakeTipHandlerMap.ContainsKey(id))
			{
				return awakeTipHandlerMap[id];
			}
			return null;
		}


		//消耗物品 primary 3004  senior  3006
		public int[] GetAwakeMaterialNum(List<KnapsackItem> costInfo)
		{
			int primaryCost = 0;
			int seniorCost = 0;
			if (costInfo.Count == 2)
			{
				primaryCost = costInfo[0].GetOffset();
				seniorCost = costInfo[1].GetOffset();
			}
			else
			{
				if (costInfo[0].GetItemType() == 3004)
				{
					primaryCost = costInfo[0].GetOffset();
				}
				if (costInfo[0].GetItemType() == 3006)
				{
					seniorCost = costInfo[0].GetOffset();
				}
			}
			int[] material = {primaryCost, seniorCost};

			return material;
		}

		//拥有物品
		public int[] GetCurAwakeMaterialNum(List<KnapsackItem> costInfo)
		{
			int primaryCost = 0;
			int seniorCost = 0;
			// With two or more entries the first two are read by position. With one entry, the
			// other material's owned count comes from KnapsackManager.GetAwakeCoin(), whose index
			// 0 is primary and index 1 senior.
			if (costInfo.Count >= 2)
			{
				primaryCost = costInfo[0].GetNum();
				seniorCost = costInfo[1].GetNum();
			}
			else
			{
				if (costInfo[0].GetItemType() == 3004)
				{
					primaryCost = costInfo[0].GetNum();
					seniorCost = KnapsackManager.GetInstance().GetAwakeCoin()[1];
				}
				if (costInfo[0].GetItemType() == 3006)
				{
					primaryCost = KnapsackManager.GetInstance().GetAwakeCoin()[0];
					seniorCost = costInfo[0].GetNum();
				}
			}
			int[] material = {primaryCost, seniorCost};

			return material;
		}

		//消耗物品 primary 3004  senior  3006
		public int[] GetAwakeMaterialNum(JsonValue costJson)
		{
			int primaryCost = 0;
			int seniorCost = 0;
			if (costJson.GetLength() == 2)
			{
				primaryCost = costJson.Get(0).Get("num").GetInt();
				seniorCost = costJson.Get(1).Get("num").GetInt();
			}
			else
			{
				if (costJson.Get(0).Get("type").GetInt() == 3004)
				{
					primaryCost = costJson.Get(0).Get("num").GetInt();
				}
				if (costJson.Get(0).Get("type").GetInt() == 3006)
				{
					seniorCost = costJson.Get(0).Get("num").GetInt();
				}
			}
			int[] material = {primaryCost, seniorCost};

			return material;
		}

		//拥有物品
		public int[] GetCurAwakeMaterialNum(JsonValue costJson)
		{
			int primaryCost = 0;
			int seniorCost = 0;
			if (costJson.GetLength() >= 2)
			{
				primaryCost = costJson.Get(0).Get("currentNum").GetInt();
				seniorCost = costJson.Get(1).Get("currentNum").GetInt();
			}
			else
			{
				if (costJson.Get(0).Get("type").GetInt() == 3004)
				{
					primaryCost = costJson.Get(0).Get("currentNum").GetInt();
					seniorCost = KnapsackManager.GetInstance().GetAwakeCoin()[1];
				}
				if (costJson.Get(0).Get("type").GetInt() == 3006)
				{
					primaryCost = KnapsackManager.GetInstance().GetAwakeCoin()[0];
					seniorCost = costJson.Get(0).Get("currentNum").GetInt();
				}
			}
			int[] material = {primaryCost, seniorCost};

			return material;
		}
    }
}
