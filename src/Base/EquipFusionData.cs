/*
 * Keeps the star-up state for one item, which is either a hero equipment known to HeroManager or
 * otherwise a medal from MedalManager. RefreshFusionInfo stores the id and fills one branch. For
 * equipment it fills the fusion configs for the current star and the next star. For a medal it
 * fills the medal star configs. Later calls pick the branch either by whether mCurEquipConfig is
 * set or by asking HeroManager again, so RefreshFusionInfo must run first. IsMaxStar also
 * re-fetches the next config as a side effect. The prop getters copy a config's prop map into a
 * key/value list.
 */
using System.Collections.Generic;

namespace Base
{
    public class EquipFusionData
    {
        private HeroEquipFusionConfig mCurEquipConfig;          // 当前装备对应的融合配置
        private HeroEquipFusionConfig mNextEquipConfig;         // 下一星装备对应的融合配置

        private MedalStarConfig mCurMedalStarConfig;            // 当前勋章星级
        private MedalStarConfig mNextMedalStarConfig;           // 下一星勋章星级

        private string mCurEquipId = string.Empty;              // 当前装备ID
        private int mRoleId;

        public EquipFusionData()
        {
        }

        public int GetRoleId()
        {
            // A non-null equipment config marks the equipment branch; otherwise the id is looked
            // up as a medal.
            if (mCurEquipConfig != null)
            {
                return HeroManager.GetInstance().FindRoleByEquip(mCurEquipId);
            }
            return MedalManager.GetInstance().FindRoleByEquip(mCurEquipId);
        }

        public bool IsNotEnoughMoney()
        {
            if (mCurEquipConfig != null)
            {
                // Only the first cost item, taken from GetCostInfo, is checked; the medal branch
                // always reports enough money.
                return !KnapsackManager.GetInstance().IsItemEnough(GetCostInfo());
            }
            return false;
        }

        public bool IsNotEnoughMat()
        {
            if (mCurEquipConfig != null)
            {
                // Returns true as soon as any one cost item is short; an empty cost list gives
                // false.
                List<KnapsackItem> items = mNextEquipConfig.GetFunsionCostInfo().GetCostItems();
                foreach (KnapsackItem item in items)
                {
                    if (!KnapsackManager.GetInstance().IsItemEnough(item))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                List<KnapsackItem> items = mNextMedalStarConfig.GetCostInfo().GetCostItems();
                foreach (KnapsackItem item in items)
                {
                    if (!KnapsackManager.GetInstance().IsItemEnough(item))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void RefreshFusionInfo(string curEquipId)
        {
            mCurEquipId = curEquipId;
            // The branch depends on whether HeroManager knows the id; any other id is treated as a
            // medal.
            if (HeroManager.GetInstance().GetHeroInfoById(curEquipId) != null)
            {
                RefreshCurStarEquipConfig();
                RefreshNextStarEquipConfig();
            }
            else
            {
                RefreshCurMedalStarConfig();
                RefreshNextMedalStarConfig();
            }
        }

        public void RefreshCurStarEquipConfig()
        {
            // With an empty id, the previously stored configs are left unchanged.
            if (mCurEquipId == string.Empty)
            {
                return;
            }
            HeroEquipmentInfo curStarEquipConfig = HeroManager.GetInstance().GetHeroInfoById(mCurEquipId);
            mCurEquipConfig = HeroManager.GetInstance().GetFusionConfig(curStarEquipConfig.GetEquipmentId(),
                                                                        curStarEquipConfig.GetStar());
            // Clearing the medal config leaves only one branch's current config non-null, and
            // GetRoleId, IsNotEnoughMat and GetCurAdditiveProp branch on that.
            mCurMedalStarConfig = null;
        }

        public void RefreshCurMedalStarConfig()
        {
            if (mCurEquipId == string.Empty)
            {
                return;
            }
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(mCurEquipId);
            // Mirrors the equipment refresh by clearing the equipment config.
            mCurEquipConfig = null;
            mCurMedalStarConfig = medalInfo.GetCurStarConfig();
        }

        public void RefreshNextStarEquipConfig()
        {
            if (mCurEquipId == string.Empty)
            {
                return;
            }
            HeroEquipmentInfo curStarEquipConfig = HeroManager.GetInstance().GetHeroInfoById(mCurEquipId);
            // The next config is the one for star + 1; for example, an item at star 3 gets the
            // star-4 config, and a missing config leaves it null, which IsMaxStar reads as maximum
            // star.
            mNextEquipConfig = HeroManager.GetInstance().GetFusionConfig(curStarEquipConfig.GetEquipmentId(),
                                                                                curStarEquipConfig.GetStar() + 1);
            if (mNextEquipConfig == null)
            {
                mNextEquipConfig = null;
            }
        }

        public void RefreshNextMedalStarConfig()
        {
            if (mCurEquipId == string.Empty)
            {
                return;
            }
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(mCurEquipId);
            mNextMedalStarConfig = medalInfo.GetNextStarConfig();
        }

        public HeroEquipFusionConfig GetCurEquipConfig()
        {
            return mCurEquipConfig;
        }

        public MedalStarConfig GetCurMedalStarConfig()
        {
            return mCurMedalStarConfig;
        }

        public HeroEquipFusionConfig GetNextEquipConfig()
        {
            return mNextEquipConfig;
        }

        public MedalStarConfig GetNextMedalStarConfig()
        {
            return mNextMedalStarConfig;
        }

        public bool IsMaxStar()
        {
            // Besides answering, this overwrites mNextEquipConfig or mNextMedalStarConfig with a
            // fresh lookup.
            if (HeroManager.GetInstance().GetHeroInfoById(mCurEquipId) != null)
            {
                HeroEquipmentInfo curStarEquipConfig = HeroManager.GetInstance().GetHeroInfoById(mCurEquipId);
                mNextEquipConfig = HeroManager.GetInstance().GetFusionConfig(curStarEquipConfig.GetEquipmentId(),
                                                                    curStarEquipConfig.GetStar() + 1);
                if (mNextEquipConfig == null)
                {
                    return true;
                }
                return false;
            }
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(mCurEquipId);
            mNextMedalStarConfig = medalInfo.GetNextStarConfig();
            if (mNextMedalStarConfig == null)
            {
                return true;
            }
            return false;
        }

        public string GetCurEquipId()
        {
            return mCurEquipId;
        }

        public List<KeyValuePair<string, string>> GetCurAdditiveProp()
        {
            List<KeyValuePair<string, string>> changeKeyValue = new List<KeyValuePair<string, string>>();
            Dictionary<string, string> changeBase = new Dictionary<string, string>();
            // The equipment config is checked first and the medal config second; if neither is
            // set, the list is empty.
            if (mCurEquipConfig != null)
            {
                changeBase = mCurEquipConfig.GetExtraProp().GetPropMap();
            }
            else if (mCurMedalStarConfig != null)
            {
                changeBase = mCurMedalStarConfig.GetBasePropInfo().GetPropMap();
            }            
            foreach (var item in changeBase)
            {
                changeKeyValue.Add(item);
            }
            return changeKeyValue;
        }

        public List<KeyValuePair<string, string>> GetNextAdditiveProp()
        {
            List<KeyValuePair<string, string>> changeKeyValue = new List<KeyValuePair<string, string>>();
            Dictionary<string, string> changeBase = new Dictionary<string, string>();
            // Unlike GetCurAdditiveProp, this picks the branch by asking HeroManager, not by which
            // current config is set.
            if (HeroManager.GetInstance().GetHeroInfoById(mCurEquipId) != null)
            {
                if (mNextEquipConfig != null)
                {
                    changeBase = mNextEquipConfig.GetExtraProp().GetPropMap();
                }
            }
            else
            {
                if (mNextMedalStarConfig != null)
                {
                    changeBase = mNextMedalStarConfig.GetBasePropInfo().GetPropMap();
                }
            }           
            foreach (var item in changeBase)
            {
                changeKeyValue.Add(item);
            }
            return changeKeyValue;
        }

        public KnapsackItem GetCostInfo()
        {
            if (mNextEquipConfig == null)
            {
                return null;
            }
            // Only the first cost item of the next star is returned; an empty cost list throws
            // ArgumentOutOfRangeException.
            return mNextEquipConfig.GetFunsionCostInfo().GetCostItems()[0];
        }

        public KnapsackItem GetMedalCostInfo()
        {
            return null;
        }
    }
}
