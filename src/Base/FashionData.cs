/*
 * Wraps one fashion id for display. RefreshData caches the player's info for the fashion, its
 * static config, and the level configs for the current and next level. The getters derive id,
 * level, quality, name, costs and battle props from those caches. Getters return 0, an empty value
 * or null when the cache they need is missing, so RefreshData must run first. Some getters also
 * query the managers directly, such as the max-level scan and the unlock map.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class FashionData {
		private FashionInfo mInfo;//fashion info
		private FashionConfig mConfig;//fashion config	
		private FashionLevelConfig mlvConfig;
		private FashionLevelConfig mNextLvConfig;
		private FashionExtraConfig mExtraConfig;
		public FashionData ()
		{
		}
		public void RefreshData(int id)
		{
			mInfo = FashionManager.GetInstance().GetFashionInfo(id);
			mConfig = FashionManager.GetInstance().GetFashionConfig(id);
			// When either info or config is missing, both level configs are cleared.
			if(mConfig == null||mInfo == null)
			{
				mlvConfig = null;
				mNextLvConfig = null;
				return;
			}
			// Level configs are looked up by type, quality and level. The next one uses level + 1.
			mlvConfig = FashionManager.GetInstance().GetLvConfig(mConfig.GetType(),mConfig.GetQuality(),mInfo.GetLv());
			mNextLvConfig = FashionManager.GetInstance().GetLvConfig(mConfig.GetType(),mConfig.GetQuality(),mInfo.GetLv() + 1);
		}
		public int GetFashionId()
		{
			// Uses the owned info's id first, falls back to the config's id, and returns 0 when
			// neither is loaded.
			if(mInfo != null)
			{
				return mInfo.GetId();
			}
			if(mConfig != null)
			{
				return mConfig.GetId();
			}
			return 0;
		}
		public int GetFashionLv()
		{
			if(mInfo != null)
			{
				return mInfo.GetLv();
			}
			return 0;
		}	
		public int GetFashionQuality()
		{
			if(mConfig != null)
			{
				return mConfig.GetQuality();
			}
			return 0;
		}
		/// <summary>
		/// 获取名字 qu mingzi
		/// </summary>
		/// <returns>The text.</returns>
		public string GetFashionQualityName()
		{
			return LanguageManager.GetInstance().GetText("fashion_quality_name_" + GetFashionQuality());
		}
		public int GetFashionType()
		{
			if(mConfig != null)
			{
				return mConfig.GetType();
			}
			return 0;
		}
		public List<KnapsackItem> GetFashionCostItems()
		{
			// The costs come from the next level config, which is the cost of upgrading to that
			// level. The result is null when that config is missing.
			if(mNextLvConfig != null)
			{
				return mNextLvConfig.GetCostInfo();
			}
			return null;
		}
		public string GetName()
		{
			// The name is empty only when both caches are missing, so a config alone is enough to
			// look up the item name.
			if(mConfig == null && mInfo == null)
			{
				return string.Empty;
			}
			return LanguageManager.GetInstance().GetText(KnapsackManager.GetInstance().GetItemName(GetFashionId()));
		}
		public string GetDesc()
		{
			if(mInfo == null)
			{
				return string.Empty;
			}
			return LanguageManager.GetInstance().GetText(KnapsackManager.GetInstance().GetItemDesc(GetFashionId()));
		}
		public KnapsackItem GetFashionItem()
		{
			if(mInfo == null)
			{
				return null;
			}
			return KnapsackManager.GetInstance().GetItem(GetFashionId());
		}
		public bool IsDressed()
		{
			List<int> dresseds = HeroManager.GetInstance().GetHeroInfo().GetFashions();
			return dresseds.Contains(GetFashionId());
		}
		public bool IsOwn()
		{
			// Equivalent to: the id has an entry in the info map, or the hero is wearing it.
			return !(!FashionManager.GetInstance().GetFashionInfoMap().ContainsKey(GetFashionId()) && IsDressed()==false);
		}
		public List<FashionExtraProp> GetExtraProps()
		{
			Dictionary<int,FashionExtraConfig> unlockMap = FashionManager.GetInstance().GetUnlockMap(GetFashionId());
			List<FashionExtraProp> list = new List<FashionExtraProp>();
			foreach(var itm in unlockMap.Values)
			{	
				Dictionary<string,string> propMap = itm.GetBattleProp().GetPropMap();
				foreach(KeyValuePair<string,string> pair in propMap)
				{
					FashionExtraProp prop = new FashionExtraProp();
					prop.SetKey(pair.Key);
					prop.SetVal(pair.Value);
					prop.SetUnlockLv(itm.GetUnlockLevel());
					// The current fashion level is passed to the prop together with the unlock
					// level set above.
					prop.SetIsUnlock(GetFashionLv());
					// Entries that are equal under FashionExtraProp's equality are added only
					// once.
					if(!list.Contains(prop))
					{
						list.Add(prop);
					}
				}
			}
			return list;
		}
		/// <summary>
		/// 获取下一级配置
		/// </summary>
		/// <returns>The next lv config.</returns>
		public FashionLevelConfig GetNextLvConfig()
		{
			if(mConfig == null ||mInfo == null)
			{
				return null;
			}
			// At or above the highest configured level, the max config is returned. So when the
			// top level is 10 and the fashion is level 10, GetNextLv reports 10.
			if(mlvConfig.GetLevel()>= GetMaxLvConfig().GetLevel())
			{
				return GetMaxLvConfig();
			}
			FashionLevelConfig config = FashionManager.GetInstance().GetLvConfig(GetFashionType(),GetFashionQuality(),GetFashionLv()+1);
			if(config != null)
			{
				return config;
			}
			return null;
		}
		/// <summary>
		/// 获取下一级
		/// </summary>
		/// <returns>The next lv.</returns>
		public int GetNextLv()
		{
			if(GetNextLvConfig() != null)
			{
				return GetNextLvConfig().GetLevel();
			}
			return 0;
		}
		public FashionLevelConfig GetMaxLvConfig()
		{
			if(mConfig == null)
			{
				return null;
			}
			Dictionary<int,FashionLevelConfig> lvMap =  FashionManager.GetInstance().GetLvConfigMap(GetFashionType(),GetFashionQuality());
			FashionLevelConfig max = null;
			// Scans for the largest level key. A key of 0 or less never wins, and an empty map
			// yields null.
			int MaxLv = 0;
			foreach(KeyValuePair<int, FashionLevelConfig> itm in lvMap)
			{
				if(itm.Key > MaxLv)
				{
					max = itm.Value;
					MaxLv = itm.Key;
				}
			}
			return max;
		}
		public List<FashionProp> GetProps()
		{
			List<FashionProp> list = new List<FashionProp>();
			Dictionary<string,string> curProps =  GetCurLvProp();
			Dictionary<string,string> nextProps = GetNextLvProp();
			Dictionary<string,string> maxProps = GetMaxLvProp();
			foreach(KeyValuePair<string,string> pair in curProps)
			{
				FashionProp prop = new FashionProp();
				prop.SetPropKey(pair.Key);
				prop.SetPropVal(pair.Value);
				// Every key of the current level must also exist in the next and max level maps,
				// because the indexer throws KeyNotFoundException when a key is absent.
				prop.SetPropNextVal(nextProps[pair.Key]);
				prop.SetPropMaxVal(maxProps[pair.Key]);
				if(!list.Contains(prop))
				{
					list.Add(prop);
				}
			}
			return list;
		}
		public Dictionary<string,string> GetCurLvProp()
		{
			if(mlvConfig != null)
			{
				return mlvConfig.GetBattleProp().GetPropMap();
			}
			return new Dictionary<string, string>();
		}
		public Dictionary<string,string> GetNextLvProp()
		{
			if(GetNextLvConfig() != null)
			{
				return GetNextLvConfig().GetBattleProp().GetPropMap();
			}
			return new Dictionary<string, string>();
		}
		public Dictionary<string,string> GetMaxLvProp()
		{
			if(GetMaxLvConfig() != null)
			{
				return GetMaxLvConfig().GetBattleProp().GetPropMap();
			}
			return new Dictionary<string, string>();
		}
		/// <summary>
		/// Determines whether this instance is enough train.
		/// </summary>
		/// <returns><c>true</c> if this instance is enough train; otherwise, <c>false</c>.</returns>
		public bool IsEnoughTrain(KnapsackItem costItem)
		{
			return KnapsackManager.GetInstance().IsItemEnough(costItem);
		}
	}
}
