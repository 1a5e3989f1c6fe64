/*
 * Singleton that joins owned-fashion data from the server with fashion configs loaded from the
 * game's config tables. Init, run as a coroutine, registers with the monitor and the event centre,
 * then loads the fashion, level, extra and group tables one per step. Owned fashions arrive in
 * mInfoMap through the fetch_player_info and fashion_add_event events. Lookups combine that map
 * with the hero's worn list to answer which fashions are owned or worn for each type. GetNotifys
 * broadcasts whether any owned type has nothing worn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Base;

namespace Base
{
	/// <summary>
	/// 时装管理器
	///   1.把服务端与本地时装结合
	///   2.管理时装改造配置数据
	///   3.管理时装进阶、等级配置数据
	///   4.管理时装扩展配置数据
	/// </summary>
	public class FashionManager:IBaseManager 
	{
		private static string FASHION_CONFIG_PATH = "GameConfigFashion";
		private Dictionary<int, FashionConfig> mFashionConfigMap = new Dictionary<int, FashionConfig>();
		private static string FASHION_LV_CONFIG_PATH = "GameConfigFashionLevel";
		/// <summary>
		/// Nested config tree: type, then FashionLvQualityMap by quality, then FashionLvMap by
		/// level, then FashionLevelConfig.
		/// </summary>
		private Dictionary<int,FashionLvQualityMap> mFashionTypeQuaLvConfigMap = new Dictionary<int, FashionLvQualityMap>();
		private static string FASHION_EXTRA_CONFIG_PATH = "GameConfigFashionExtra";
		private Dictionary<int,FashionExtraUnlockMap> mFashionExtraConfigMap = new Dictionary<int, FashionExtraUnlockMap>();
		private static string FASHION_GROUP_CONFIG_PATH = "GameConfigFashionGroup";
		private Dictionary<int,FashionGroupConfig> mFashionGroupMap = new Dictionary<int, FashionGroupConfig>();
		private static FashionManager mInstance;
		//服务端的时装数据
		private Dictionary<int,FashionInfo> mInfoMap = new Dictionary<int, FashionInfo>();

		/// <summary>
		/// A new instance clears the previous one's listeners and config maps before taking its
		/// place, so only the latest instance is reachable through GetInstance; the old instance's
		/// mInfoMap is left as it was.
		/// </summary>
		public FashionManager(LSharpBehavior behavior)
		{
			if (mInstance != null)
			{
				mInstance.Clear();
			}
			mInstance = this;
		}

		public void Clear()
		{
			MonitorManager.GetInstance().Remove(this);
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
			EventNotificationCenter.GetInstance().RemoveListener<int>("fashion_add_event", AddFashion);
			EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT",RefreshNotify);
			mFashionConfigMap.Clear();
			mFashionTypeQuaLvConfigMap.Clear();
			mFashionExtraConfigMap.Clear();
			mFashionGroupMap.Clear();
		}

		public static FashionManager GetInstance()
		{
			return mInstance;
		}

		/// <summary>
		/// Listeners are added before the tables load, and each yield lets the caller spread the
		/// four loads over separate steps.
		/// </summary>
		public IEnumerator Init()
		{
			MonitorManager.GetInstance().Add(this);
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
			EventNotificationCenter.GetInstance().AddListener<int>("fashion_add_event", AddFashion);
			EventNotificationCenter.GetInstance().AddListener("TASK_INIT",RefreshNotify);
			InitFashionConfig();
			yield return 1;
			InitFashionLvConfig();
			yield return 1;
			InitFashionExtraConfig();
			yield return 1;
			InitFashionGroupConfig();
			yield return 1;
		}

		/// <summary>
		/// 获得角色拥有的时装
		/// </summary>
		public void NetLoadInfo(JsonValue json)
		{
			// Entries are added or overwritten by id; fashions missing from the reply stay in the
			// map.
			JsonValue fas = json.Get("fashionInfo");
			for (int i = 0;i < fas.GetLength();++i)
			{
				FashionInfo info = new FashionInfo(fas.Get(i));
				mInfoMap[info.GetId()] = info;
			}
		}

		public void RefreshNotify()
		{
			GetNotifys();
		}

		/// <summary>
		/// Collects the type of every owned fashion that has a config and whose type has nothing
		/// worn, once per such fashion, so a type can repeat. Example: owned ids 5 and 6, both of
		/// type 2, with no type-2 fashion worn, give [2, 2] and a true broadcast.
		/// </summary>
		public List<int> GetNotifys()
		{
			List<int> types = new List<int>();
			foreach (int id in mInfoMap.Keys)
			{
				FashionConfig config = GetFashionConfig(id);
				if (config != null)
				{
					int type = config.GetType();
					if (GetDressId(type) <= 0)
					{
						types.Add(type);
					}
				}
			}
			// The broadcast carries only whether the list is non-empty.
			EventNotificationCenter.GetInstance().Broadcast("notif_ui", 10099, (types.Count > 0));
			return types;
		}
		/// <summary>
		/// 获得时装的服务端信息
		/// </summary>
		public FashionInfo GetFashionInfo(int id)
		{
			if (mInfoMap.ContainsKey(id))
			{
				return mInfoMap[id];
			}
			return null;
		}
		/// <summary>
		/// 获得所有时装信息
		/// </summary>
		public Dictionary<int,FashionInfo> GetFashionInfoMap()
		{
			return mInfoMap;
		}
		/// <summary>
		/// 拿到指定类别的时装集合
		/// </summary>
		public List<int> GetPackIds(int type)
		{
			// Iterates a copy of the owned ids; ids without a config are skipped, and the order
			// follows the dictionary's key order.
			List<int> ids = new List<int>(GetFashionInfoMap().Keys);
			List<int> retIds = new List<int>();
			for (int i = 0;i < ids.Count;++i)
			{
				FashionConfig config = GetFashionConfig(ids[i]);
				if (config != null)
				{
					if (config.GetType() == type)
					{
						retIds.Add(ids[i]);
					}
				}
			}
			return retIds;
		}
		/// <summary>
		/// 获得佩戴的指定时装
		/// </summary>
		public int GetDressId(int type)
		{
			// Returns the id of the first worn fashion whose config type matches, or 0 when none
			// does; callers treat values at or below zero as nothing worn.
			List<int> ids = HeroManager.GetInstance().GetHeroInfo().GetFashions();
			for (int i = 0;i < ids.Count;++i)
			{
				FashionConfig config = GetFashionConfig(ids[i]);
				if (config != null)
				{
					if (config.GetType() == type)
					{
						return config.GetId();
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// 添加时装
		/// </summary>
		public void AddFashion(int id)
		{
			// A newly added fashion starts at level 1, and the notification state is refreshed
			// immediately.
			int lv = 1;
			FashionInfo info = new FashionInfo(id,lv);
			mInfoMap[id] = info;
			RefreshNotify();
		}
		/// <summary>
		/// 服务端数据改变
		/// </summary>
		/// <param name="info">Info.</param>
		public void UpdateFashionInfo(FashionInfo info)
		{
			mInfoMap[info.GetId()] = info;
		}
		/// <summary>
		/// 初始化时装通用配置数据
		/// </summary>
		private void InitFashionConfig()
		{
			// Config rows are keyed by id; a later row with the same id replaces the earlier one,
			// and a null list leaves the map empty.
			RootEntity<List<FashionConfig>> root = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<FashionConfig>>>(FASHION_CONFIG_PATH);
			List<FashionConfig> list = root.root;
			if (list != null)
			{
				for (int i = 0;i < list.Count;++i)
				{
					FashionConfig confg = list[i];
					mFashionConfigMap[confg.GetId()] = confg;
				}
			}
		}
		/// <summary>
		/// 获得时装通用配置数据
		/// </summary>
		public FashionConfig GetFashionConfig(int id)
		{
			if (mFashionConfigMap.ContainsKey(id))
			{
				return mFashionConfigMap[id];
			}
			return null;
		}
		/// <summary>
		/// 初始化时装的的专用配置
		/// </summary>
		private void InitFashionLvConfig()
		{
			RootEntity<List<FashionLevelConfig>> root = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<FashionLevelConfig>>>(FASHION_LV_CONFIG_PATH);
			List<FashionLevelConfig> list = root.root;
			if (list != null)
			{
				for (int i = 0;i < list.Count;++i)
				{
					FashionLevelConfig confg = list[i];
					// Init runs before insertion, so every stored config already has its cost list
					// and BattleProp.
					confg.Init();
					if (!mFashionTypeQuaLvConfigMap.ContainsKey(confg.type))
					{
						FashionLvQualityMap quaLv = new FashionLvQualityMap();
						quaLv.PutLvQualityMap(confg);
						mFashionTypeQuaLvConfigMap[confg.type] = quaLv;
					}
					else
					{
						mFashionTypeQuaLvConfigMap[confg.type].PutLvQualityMap(confg);
					}
				}
			}
		}
		/// <summary>
		/// 获得 时装类型  等级专用配置
		/// </summary>
		public Dictionary<int,FashionLvQualityMap> GetTypeLvQualityMap()
		{
			return mFashionTypeQuaLvConfigMap;
		}
		/// <summary>
		/// 获得 进阶区别专用配置
		/// </summary>
		public Dictionary<int,FashionLvMap> GetQuaLvConfigMap(int type)
		{
			// Returns the stored dictionary, so changes made by a caller persist; an unknown type
			// yields a new empty dictionary rather than null.
			if (mFashionTypeQuaLvConfigMap.ContainsKey(type))
			{
				FashionLvQualityMap qua = mFashionTypeQuaLvConfigMap[type];
				if (qua != null)
				{
					return qua.GetLvQuaMap();
				}
			}
			return new Dictionary<int, FashionLvMap>();
		}
		/// <summary>
		/// 获得 等级区别专用配置
		/// </summary>
		public Dictionary<int,FashionLevelConfig> GetLvConfigMap(int type,int qua)
		{
			// Same walk as GetLvConfig but stops at quality, returning the stored level map or a
			// new empty one.
			if (mFashionTypeQuaLvConfigMap.ContainsKey(type))
			{
				FashionLvQualityMap map = mFashionTypeQuaLvConfigMap[type];
				if (map != null)
				{
					FashionLvMap lv = map.GetLvMap(qua);
					if (lv != null)
					{
						 return lv.GetMap();
					}
				}
			}
			return new Dictionary<int, FashionLevelConfig>();
		}

		/// <summary>
		/// Walks type, then quality, then level, and returns null if any step is missing.
		/// </summary>
		public FashionLevelConfig GetLvConfig(int type,int qua,int lv)
		{
			if (mFashionTypeQuaLvConfigMap.ContainsKey(type))
			{
				FashionLvQualityMap map = mFashionTypeQuaLvConfigMap[type];
				if (map != null)
				{
					FashionLvMap lcMap = map.GetLvMap(qua);
					if (lcMap != null)
					{
						return lcMap.GetConfig(lv);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// 初始化时装扩展配置数据
		/// </summary>
		private void InitFashionExtraConfig()
		{
			RootEntity<List<FashionExtraConfig>> root = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<FashionExtraConfig>>>(FASHION_EXTRA_CONFIG_PATH);
			List<FashionExtraConfig> list = root.root;
			if (list != null)
			{
				for (int i = 0;i < list.Count;++i)
				{
					FashionExtraConfig confg = list[i];
					confg.Init();
					// Rows are grouped by id into FashionExtraUnlockMap, so several rows can share
					// one id.
					if (!mFashionExtraConfigMap.ContainsKey(confg.id))
					{
						FashionExtraUnlockMap unlock = new FashionExtraUnlockMap();
						unlock.PutUnlockMap(confg);
						mFashionExtraConfigMap[confg.id] = unlock;
					}
					else
					{
						mFashionExtraConfigMap[confg.id].PutUnlockMap(confg);
					}
				}
			}
		}
		/// <summary>
		///  获得 指定id 扩展配置
		/// </summary>
		public Dictionary<int,FashionExtraConfig> GetUnlockMap(int id)
		{
			if (mFashionExtraConfigMap.ContainsKey(id))
			{
				return mFashionExtraConfigMap[id].GetUnlockMap();
			}
			return new Dictionary<int, FashionExtraConfig>();
		}
		/// <summary>
		/// 获得指定id，指定解锁等级的扩展配置
		/// </summary>
		public FashionExtraConfig GetExtraConfig(int id,int unlockLv)
		{
			// Returns null when either the id or the unlock level is unknown.
			if (mFashionExtraConfigMap.ContainsKey(id))
			{
				FashionExtraUnlockMap map = mFashionExtraConfigMap[id];
				if (map.GetUnlockMap().ContainsKey(unlockLv))
				{
					return map.GetUnlockMap()[unlockLv];
				}
			}
			return null;
		}
		/// <summary>
		/// 初始化套装配置数据
		/// </summary>
		private void InitFashionGroupConfig()
		{
			RootEntity<List<FashionGroupConfig>> root = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<FashionGroupConfig>>>(FASHION_GROUP_CONFIG_PATH);
			List<FashionGroupConfig> list = root.root;
			if (list != null)
			{
				for (int i = 0;i < list.Count;++i)
				{
					FashionGroupConfig confg = list[i];
					confg.Init();
					// Unlike the other tables, the first group row with a given id is kept and
					// later duplicates are ignored.
					if (!mFashionGroupMap.ContainsKey(confg.id))
					{
						mFashionGroupMap[confg.id] = confg;
					}
				}
			}
		}
		/// <summary>
		/// 获得指定id的套装信息
		/// </summary>
		public FashionGroupConfig GetGruopConfig(int id)
		{
			if (mFashionGroupMap.ContainsKey(id))
			{
				return mFashionGroupMap[id];
			}
			return null;
		}

		public Dictionary<int,FashionGroupConfig> GetGruopMap()
		{
			return mFashionGroupMap;
		}
	}
}
