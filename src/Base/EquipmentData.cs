/*
 * Resolves an equipment or a medal into its config and property maps. Each source can be given as
 * an info object set directly, or as an id that HeroManager or MedalManager looks up on each call.
 * The property getters add upgrade or star bonuses to base values from the level or step config
 * and return string-valued maps keyed by property name.
 */
namespace Base
{
    using UnityEngine;
    using System.Collections.Generic;

    public class EquipmentData
	{
        private HeroEquipmentConfig mConfig;

        private HeroEquipmentInfo mInfo;


        private MedalConfig mMedalConfig;

        private MedalInfo mMedalInfo;

        private string mEquipId;
        public EquipmentData()
		{

		}

        /// <summary>
        /// Whether HeroManager knows the id decides the kind: if it does, the equipment config is
        /// loaded, and otherwise the id is treated as a medal. mInfo and mMedalInfo keep their old
        /// values, and the getters still prefer a cached info over the id.
        /// </summary>
        public void RefreshData(string equipId)
        {
            mEquipId = equipId;
            if (HeroManager.GetInstance().GetHeroInfoById(equipId) != null)
            {
                mConfig = GetEquipConfig();
            }
            else
            {
                mMedalConfig = GetMedalConfig();
            }
        }

        /// <summary>
        /// Returns the info set by RefreshData(info) if there is one; otherwise it looks the stored
        /// id up in HeroManager on each call. It returns null when neither is set.
        /// </summary>
        public HeroEquipmentInfo GetEquipInfo()
        {
            if (mInfo != null)
            {
                return mInfo;
            }
            if (mEquipId == null)
            {
                return null;
            }
            return HeroManager.GetInstance().GetHeroInfoById(mEquipId);
        }

        public MedalInfo GetMedalInfo()
        {
            if (mMedalInfo != null)
            {
                return mMedalInfo;
            }
            if (mEquipId == null)
            {
                return null;
            }
            return MedalManager.GetInstance().GetMedalInfoById(mEquipId);
        }

        /// <summary>
        /// Stores the info and reads its config. mEquipId is cleared at the end, so later reads go
        /// through mInfo and any medal lookup by id returns null.
        /// </summary>
        public void RefreshData(HeroEquipmentInfo info)
        {
            mInfo = info;
            mEquipId = mInfo.GetId();
            mConfig = GetEquipConfig();
            mMedalInfo = null;
            mEquipId = null;
            mMedalConfig = null;
        }

        /// <summary>
        /// Clears mInfo and mConfig before storing the medal and its config; mEquipId ends up as
        /// the medal's id.
        /// </summary>
        public void RefreshMedalDate(MedalInfo info)
        {
            mInfo = null;
            mEquipId = null;
            mConfig = null;
            mMedalInfo = info;
            mEquipId = mMedalInfo.GetId();
            mMedalConfig = mMedalInfo.GetConfig();
        }

        public HeroEquipmentConfig GetEquipConfig()
        {
            if (GetEquipInfo() == null)
            {
                return null;
            }

            int id = GetEquipInfo().GetEquipmentId();

          
            return HeroManager.GetInstance().GetEquipmentByType(id);
        }

        public MedalConfig GetMedalConfig()
        {
            return GetMedalInfo().GetConfig();
        }

        public Dictionary<string, string> GetEquipBasicProp(int equipType,int step = 0)
        {
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            // Ids strictly between 870000 and 879999 take the medal path, and every other id is
            // looked up as an equipment step. A missing config yields an empty map.
            if (equipType > 870000 && equipType < 879999)
            {
                MedalLevelConfig medalLevelConfig = MedalManager.GetInstance().GetLevelConfigById(equipType, step);
                if (medalLevelConfig == null)
                {
                    return tempDic;
                }
                Dictionary<string,string>  starPropDic = GetMedalStarProp();
                // Each base value is parsed as an integer and added to the matching bonus. For
                // example, a base atk of "100" with a bonus atk of "20" gives "120"; bonus keys
                // that are not in the base map are dropped.
                foreach (KeyValuePair<string, string> item in medalLevelConfig.GetBasePropInfo().GetPropMap())
                {
                    int value1 = int.Parse(item.Value);
                    int value2 = 0;

                    if(starPropDic.ContainsKey(item.Key)){
                        value2 = int.Parse(starPropDic[item.Key]);
                    }
                    tempDic[item.Key] = (value1+value2).ToString();
                }
            }
            else
            {
                HeroEquipmentStepConfig stepConfig = HeroManager.GetInstance().GetEquipmentStepByKey(equipType, step);
                if (stepConfig == null)
                {
                    return tempDic;
                }
                Dictionary<string,string> upgradeDic = GetEquipUpgradeedProp();
                foreach (KeyValuePair<string, string> item in stepConfig.GetBasePropInfo().GetPropMap())
                {
                    int value1 = int.Parse(item.Value);
                    int value2 = 0;

                    if(upgradeDic.ContainsKey(item.Key)){
                        value2 =  int.Parse(upgradeDic[item.Key]);
                    }
                    tempDic[item.Key] = (value1+value2).ToString();
                }
            }
            return tempDic;
        }

        /// <summary>
        /// Gives the upgrade bonus for the current equipment's upgrade level, or an empty map when
        /// there is no equipment or no config.
        /// </summary>
        public Dictionary<string,string> GetEquipUpgradeedProp()
        {
			
			if (GetEquipInfo() == null)
			{
				return new Dictionary<string,string>();
			}
			HeroEquipmentUpgradeConfig stepConfig = HeroManager.GetInstance().GetUpgradeConfigByLvKey(GetEquipInfo().GetEquipmentId(), GetEquipInfo().GetUpgradeLevel());
			if (stepConfig != null)
            {
				return stepConfig.GetBasePropInfo().GetPropMap();
			}
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Gives the star bonus for the current medal's star, or an empty map when there is no
        /// medal or no config.
        /// </summary>
        private Dictionary<string, string> GetMedalStarProp()
        {

            if (GetMedalInfo() == null)
            {
                return new Dictionary<string,string>();
            }
            MedalStarConfig stepConfig = MedalManager.GetInstance().GetStarConfigBuyIdAndStar(GetMedalInfo().GetMedalId(),GetMedalInfo().GetStar());
            if (stepConfig != null)
            {
                return stepConfig.GetBasePropInfo().GetPropMap();
            }
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Equipment is checked first and uses its step; a medal uses its level. It returns null,
        /// not an empty map, when neither is set.
        /// </summary>
        public Dictionary<string, string> GetEquipBasicProp()
        {
            
            int level = 0;
            if (GetEquipInfo() != null)
            {
                level = GetEquipInfo().GetStep();
                return GetEquipBasicProp(GetEquipInfo().GetEquipmentId(), level);
            }
            else if (GetMedalInfo() != null)
            {
                level = GetMedalInfo().GetLevel();
                return GetEquipBasicProp(GetMedalInfo().GetMedalId(), level);
            }

            return null;
        }

        /// <summary>
        /// Copies the extra props into a list. For equipment they come from the fusion config at
        /// its id and star, and otherwise from the medal's current star config.
        /// </summary>
        public List<KeyValuePair<string, string>> GetEquipAdditiveProp()
        {
            
            List<KeyValuePair<string, string>> prop = new List<KeyValuePair<string, string>>();
            Dictionary<string, string> headProp = new Dictionary<string, string>();
            if (GetEquipConfig() != null)
            {
                headProp = HeroManager.GetInstance().GetFusionConfig(GetEquipInfo().GetEquipmentId(), GetEquipInfo().GetStar()).GetExtraProp().GetPropMap();
            }
            else
            {
                headProp = GetMedalInfo().GetCurStarConfig().GetBasePropInfo().GetPropMap();
            }
            foreach (KeyValuePair<string, string> item in headProp)
            {
                prop.Add(item);
            }
            return prop;
        }

        /// <summary>
        /// Master props are looked up by level alone and do not depend on the loaded equipment.
        /// </summary>
        public Dictionary<string, string> GetIntensifyMasterProp(int lv)
        {
            HeroEquipmentAdvanceConfig advanceConfig = HeroManager.GetInstance().GetHeroEquipmentAdvance(lv);
            return advanceConfig.GetExtraProp().GetPropMap();
        }

        public Dictionary<string, string> GetPithyMasterProp(int lv)
        {
            HeroEquipmentPithyConfig pithyConfig = HeroManager.GetInstance().GetHeroEquipmentPithy(lv);
            return pithyConfig.GetExtraProp().GetPropMap();
        }
	}
}
