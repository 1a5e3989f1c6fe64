/*
 * Tracks one upgradeable item, either a hero equipment entry or a medal, and answers the upgrade
 * screen's queries about it. RefreshIntensifyInfo must run first. It stores the id, then fills the
 * current and next equipment infos if HeroManager resolves the id, or the current and next medal
 * infos if not. Each current refresh clears the other kind, so one current field is null. Most
 * queries branch on mCurEquipInfo and treat null as the medal case, while next-step,
 * upgrade-config and cost queries read only the equipment fields. Property queries return one
 * entry of a property map, or an empty pair.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class EquipIntensifyController
	{
		/// <summary>
		/// The refresh methods set this together with mCurMedalInfo. When it is null, the branching
		/// methods read mCurMedalInfo instead, so a medal refresh must have run.
		/// </summary>
		HeroEquipmentInfo mCurEquipInfo = null; //当前要强化和升阶的装备
		/// <summary>
		/// May be the very same object as mCurEquipInfo when no higher step is allowed.
		/// </summary>
		private HeroEquipmentInfo mNextEquipInfo= null ; //升级之后显示的装备
		private MedalInfo mCurMedalInfo = null;
        private MedalInfo mNextMedalInfo = null;
        private int mRoleId;
        public EquipIntensifyController()
		{
			
		}

		public Dictionary<string,HeroEquipmentInfo > GetSuitEquipMap()
		{
            return null;
		}
		public Dictionary<string,HeroEquipmentInfo> GetBagEquipMap()
		{
			return HeroManager.GetInstance ().GetHeroEquipmentData ();
		}
		/// <summary>
		/// True only when the suit map is null or empty and the bag map has no entries.
		/// GetSuitEquipMap returns null here, so the bag map decides the result.
		/// </summary>
		public bool NoneEquip()
		{
			Dictionary<string, HeroEquipmentInfo> suitMap = GetSuitEquipMap();
			return (suitMap == null || suitMap.Count <= 0)&&!(GetBagEquipMap().Count >0);
		}
		public int GetRoleId()
		{
            // Both branches look up the role by the stored id string; only the manager asked
            // differs.
            if(mCurEquipInfo != null)
            {
                return HeroManager.GetInstance().FindRoleByEquip(mCurEquipId);
            }
            else
            {
                return MedalManager.GetInstance().FindRoleByEquip(mCurEquipId);
            }
            
		}
		public bool IsMaxStep()
		{
            if(mCurEquipInfo != null)
            {
                // Equipment is at its maximum when its step equals its step config's maximum.
                // Medals compare their level with MedalManager's maximum for the medal id.
                return mCurEquipInfo.GetStep() == GetMaxStep();
            }
            else
            {
                return mCurMedalInfo.GetLevel() == MedalManager.GetInstance().GetMaxLevel(mCurMedalInfo.GetMedalId());
            }
			
		}
        /// <summary>
        /// 是否已经达到最高等级
        /// </summary>
        /// <returns></returns>
        public bool IsMaxMedalLevel()
        {
            // Resolves the level config at the maximum level and compares against that config's
            // own level value.
            int maxLevel = MedalManager.GetInstance().GetLevelConfigById(mCurMedalInfo.GetMedalId(), MedalManager.GetInstance().GetMaxLevel(mCurMedalInfo.GetMedalId())).GetLevel();
            if(mCurMedalInfo.GetLevel() == maxLevel)
            {
                return true;
            }

            return false;
        }
		public bool IsNeedUpgrade()
		{
            if (mCurEquipInfo != null)
            {
                // Medals never need this. Equipment qualifies when its step is below the hero max
                // level yet at least the step stored in the upgrade config for its current upgrade
                // level. For example, with config step 10 and hero max 60, step 12 gives true and
                // step 8 gives false.
                return mCurEquipInfo.GetStep() < GlobalConfig.GetInstance().GetHeroMaxLv() && mCurEquipInfo.GetStep() >= HeroManager.GetInstance().GetUpgradeConfigByLvKey(mCurEquipInfo.GetEquipmentId(), mCurEquipInfo.GetUpgradeLevel()).GetStep();
            }
            else
            {
                return false;
            }
			
		}
        /// <summary>
        /// 是否等级限制
        /// </summary>
        /// <returns></returns>
        public bool IsLvLimit()
        {
            if (mCurEquipInfo != null)
            {
                // Equal values already count as limited, so reaching the hero's level blocks
                // further steps.
                return mCurEquipInfo.GetStep() >= HeroManager.GetInstance().GetHeroInfo().GetLevel();
            }
            else
            {
                return mCurMedalInfo.GetLevel() >= HeroManager.GetInstance().GetHeroInfo().GetLevel();
            }
        }
		public int GetMaxStep()
		{
			return mCurEquipInfo.GetEquipmentStepConfig().GetMaxStep ();
		}
		public int GetNextMaxStep()
		{
			return mNextEquipInfo.GetEquipmentStepConfig().GetMaxStep ();
		}
		public HeroEquipmentUpgradeConfig GetNextUpgradeConfig()
		{
			// Adding one to the upgrade level selects the next tier's config for the same
			// equipment id.
			return HeroManager.GetInstance().GetUpgradeConfigByLvKey(mCurEquipInfo.GetEquipmentId(),mCurEquipInfo.GetUpgradeLevel() + 1);
		}
		public HeroEquipmentUpgradeConfig GetUpgradeConfig()
		{
			return HeroManager.GetInstance().GetUpgradeConfigByLvKey(mCurEquipInfo.GetEquipmentId(),mCurEquipInfo.GetUpgradeLevel());
		}
		public KeyValuePair<string,string> GetNextUpgradeProp()
		{
			Dictionary<string,string> tempMap = GetNextUpgradeConfig().GetBasePropInfo().GetPropMap();
		
			// The loop returns on the first enumerated entry, so only one property is reported. An
			// empty map falls through to a default pair whose key and value are null.
			foreach (KeyValuePair<string,string> keyVal in tempMap )
			{
				return keyVal;
			}
			return new KeyValuePair<string,string>();
		}
		/// <summary>
		/// 获取当前升级等级属性加成值。
		/// </summary>
		/// <returns>The upgrade prop.</returns>
		public KeyValuePair<string,string> GetUpgradeProp()
		{
			Dictionary<string,string> tempMap = GetUpgradeConfig().GetBasePropInfo().GetPropMap();
			
			// Same single-entry rule as the next-upgrade query, but for the current upgrade tier.
			foreach (KeyValuePair<string,string> keyVal in tempMap )
			{
				return keyVal;
			}
			return new KeyValuePair<string,string>();
		}
		/// <summary>
		/// 获取当前阶层的属性加成值。
		/// </summary>
		/// <returns>The step prop.</returns>
		public KeyValuePair<string,string> GetStepProp()
		{
            if (mCurEquipInfo != null)
            {
                // Equipment reads its step config's properties, while medals read their current
                // level config's properties.
                Dictionary<string, string> tempMap = mCurEquipInfo.GetEquipmentStepConfig().GetBasePropInfo().GetPropMap();

                foreach (KeyValuePair<string, string> keyVal in tempMap)
                {
                    return keyVal;
                }
            }
            else
            {
                Dictionary<string, string> tempMap = mCurMedalInfo.GetCurLevelConfig().GetBasePropInfo().GetPropMap();

                foreach (KeyValuePair<string, string> keyVal in tempMap)
                {
                    return keyVal;
                }
            }
			
			return new KeyValuePair<string,string>();
		}
		/// <summary>
		/// Gets the cur prop. 获取当前的属性值。
		/// </summary>
		/// <returns>The cur prop.</returns>
		public KeyValuePair<string,string> GetCurProp()
		{
            // A fresh EquipmentData is filled from whichever kind is current, and its basic
            // property map then supplies the first entry.
            EquipmentData data = new EquipmentData();
            if (mCurEquipInfo != null)
            {
                data.RefreshData(mCurEquipInfo);
            }
            else
            {
                data.RefreshMedalDate(mCurMedalInfo);
            }
            
            Dictionary<string, string> curMap = data.GetEquipBasicProp();

			foreach (KeyValuePair<string,string> tempVal in curMap )
			{
				return tempVal;
			}
			return new KeyValuePair<string,string>();

		}
		/// <summary>
		/// Gets the next prop. 获取升级之后的属性值。
		/// </summary>
		/// <returns>The next prop.</returns>
		public KeyValuePair<string,string> GetNextProp()
		{
			EquipmentData data = new EquipmentData ();
			// Reads only mNextEquipInfo, so this applies to the equipment path alone.
			data.RefreshData (mNextEquipInfo);
			Dictionary<string, string> curMap = data.GetEquipBasicProp ();
			
			foreach (KeyValuePair<string,string> tempVal in curMap )
			{
				return tempVal;
			}
			return new KeyValuePair<string,string>();
		}
		/// <summary>
		/// Gets the next upgrade cost. 获取升级升阶的消费
		/// </summary>
		/// <returns>The next upgrade cost.</returns>
		public RewardInfo GetNextUpgradeCost()
		{
			return GetNextUpgradeConfig ().GetCostInfo ();
		}
		public bool IsNotEnoughMoneyUpgrade()
		{
			// Returns true at the first cost item the knapsack lacks. An empty cost list yields
			// false.
			foreach( KnapsackItem item in GetNextUpgradeCost().GetCostItems())
			{
				if(!KnapsackManager.GetInstance().IsItemEnough(item))
				{
					return true;
				}
			}
			return false;
		}
		public bool IsNotEnoughMoney()
		{
			// The cost checked here is the first entry of the next step's cost list, taken from
			// GetCostInfo.
			return !KnapsackManager.GetInstance().IsItemEnough(GetCostInfo());
		}
		
		/// <summary>
		/// Id of the current item. It stays empty until RefreshIntensifyInfo runs, and every
		/// refresh method returns early while it is empty.
		/// </summary>
		string mCurEquipId = string.Empty;
		/// <summary>
		/// 刷新当前和强化阶层的数据。
		/// </summary>
		public void RefreshIntensifyInfo(string curEquipId)
		{
			mCurEquipId = curEquipId;
            // Any id that HeroManager does not resolve is treated as a medal. The current refresh
            // must precede the next refresh, because the next refresh reads the current field.
            if (HeroManager.GetInstance().GetHeroInfoById(curEquipId) != null)
            {
                RefreshCurStepEquipInfo();
                RefreshNextStepEquipInfo();
            }
            else
            {
                RefreshCurMedalInfo();
                RefreshNextMedalInfo();
            }
		}
        
        /// <summary>
        /// 得到当前的信息
        /// </summary>
		public void RefreshCurStepEquipInfo()
		{
			if (mCurEquipId == string.Empty) {
				return;
			}
			mCurEquipInfo = HeroManager.GetInstance ().GetHeroInfoById (mCurEquipId);
            // Clearing the medal keeps the equipment-or-medal branches in the other methods
            // consistent.
            mCurMedalInfo = null;
		}
        public void RefreshCurMedalInfo()
        {
            if (mCurEquipId == string.Empty)
            {
                return;
            }
            mCurEquipInfo = null;
            mCurMedalInfo = MedalManager.GetInstance().GetMedalInfoById(mCurEquipId);
        }
        /// <summary>
        /// 得到当前id
        /// </summary>
        /// <returns></returns>
        public string GetCurEquipId()
        {
            return mCurEquipId;
        }
        public void RefreshNextMedalInfo()
        {
            // Needs the current medal to be set, so RefreshCurMedalInfo must run first.
            if (mCurEquipId == string.Empty || mCurMedalInfo == null)
            {
                return;
            }
            int configId = mCurMedalInfo.GetMedalId();
            MedalConfig config = MedalManager.GetInstance().GetMedalConfigById(configId);
            // With no config found, the next medal is the current one, so no level increase is
            // shown; a new level +1 is built only when a config is found and no limit is hit.
            if (config == null)
            {
                mNextMedalInfo = mCurMedalInfo;
              
            }
            else if (mCurMedalInfo.GetLevel() > HeroManager.GetInstance().GetLevel()
                || mCurMedalInfo.GetLevel() == GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                mNextMedalInfo = mCurMedalInfo;
            }
            else
            {
                mNextMedalInfo = new MedalInfo();
                mNextMedalInfo.Init(mCurMedalInfo.GetId(), mCurMedalInfo.GetLevel() + 1);
            }
        }
		
		public void RefreshNextStepEquipInfo()
		{
			if (mCurEquipId == string.Empty || mCurEquipInfo == null) {
				return;
			}
			int configId = mCurEquipInfo.GetEquipmentId ();
		
			// An equipment id missing from the equip set map gets no next step, so the next info
			// is the current one.
			if (!HeroManager.GetInstance().GetEquipSetMap().ContainsKey(configId) )
			{
				mNextEquipInfo = mCurEquipInfo;

			}
            else if (mCurEquipInfo.GetStep() > HeroManager.GetInstance().GetLevel()
                || mCurEquipInfo.GetStep() == GlobalConfig.GetInstance().GetHeroMaxLv()
                )
            {
                mNextEquipInfo = mCurEquipInfo;
            }
			else
			{
                // The copy keeps the id, equipment id, extra properties and upgrade level, and
                // raises only the step by one.
                mNextEquipInfo = new HeroEquipmentInfo(mCurEquipInfo.GetId(),mCurEquipInfo.GetEquipmentId(),mCurEquipInfo.GetStep() + 1,mCurEquipInfo.GetExtraProp(),mCurEquipInfo.GetUpgradeLevel());
			}
		}
		public KnapsackItem GetCostInfo()
		{
            if(mNextEquipInfo == null)
            {
                return null;
            }
			// Takes the first entry of the next step config's cost list.
			return mNextEquipInfo.GetEquipmentStepConfig().GetCostInfo()[0];
		}
		public HeroEquipmentInfo GetCurInfo()
		{
			return mCurEquipInfo;
		}
        public MedalInfo GetMedalInfo()
        {
            return mCurMedalInfo;
        }
		public HeroEquipmentInfo GetNextInfo()
		{
			// Can be the same instance that GetCurInfo returns when no higher step is allowed.
			return mNextEquipInfo;
		}
        public MedalInfo GetNextMedalInfo()
        {
            return mNextMedalInfo;
        }
	}
}
