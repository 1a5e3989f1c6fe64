/*
 * Builds a HeroEquipTipModel for one item id. RefreshData creates a new model on each call and
 * looks the id up as hero equipment first, falling back to a medal. It then records whether the
 * item is worn and the suit icons. For equipment only, it also records the owned pieces of the
 * same suit and the best unworn piece of each category for auto-equip. The private helpers share
 * mSuitId and mBestEquips, so RefreshEquips must run before RefreshAutoPutOnEquips. RefreshData
 * must be called before any other public method, because mEquipTipModel is null until then.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Base
{
    public class HeroEquipTipData
    {
        HeroEquipTipModel mEquipTipModel;
        string mEquipId;
        int mSuitId;
        /// <summary>
        /// One slot per integer equipment category, 0 to 5, holding the best piece of the current
        /// suit seen so far; a category outside that range makes RefreshBestEquips throw
        /// IndexOutOfRangeException.
        /// </summary>
        HeroEquipmentInfo[] mBestEquips = new HeroEquipmentInfo[6];

        public HeroEquipTipData()
        {
        }

        public void RefreshData(string equipId)
        {
            mEquipId = equipId;
            mEquipTipModel = new HeroEquipTipModel();
            // A non-null hero lookup marks the id as equipment and leaves MedalInfo null;
            // otherwise the medal lookup's result is stored, which may itself be null.
            if (HeroManager.GetInstance().GetHeroInfoById(equipId) == null)
            {
                mEquipTipModel.MedalInfo = MedalManager.GetInstance().GetMedalInfoById(equipId);
            }
            else
            {
                mEquipTipModel.HeroEquipInfo = HeroManager.GetInstance().GetHeroInfoById(equipId);
            }

            // SuitMap is the hero's worn pieces, which SameCategoryDressedEquip and RefreshEquips read.
            mEquipTipModel.SuitMap = HeroManager.GetInstance().GetSuitMap();
            RefreshIsDressed();
            RefreshEquipSuitIcons();
            // The owned suit pieces and the auto-equip candidates are filled for equipment only.
            if (mEquipTipModel.HeroEquipInfo != null)
            {
                // Order matters: RefreshEquips fills mBestEquips, which RefreshAutoPutOnEquips
                // then reads.
                RefreshEquips();
                RefreshAutoPutOnEquips();
            }
        }
        void RefreshEquips()
        {
            // mSuitId is set here so that both FindInEquip passes compare against the same suit.
            mSuitId = mEquipTipModel.HeroEquipInfo.GetSuitId();
            Dictionary<string, HeroEquipmentInfo> tempMap = HeroManager.GetInstance().GetHeroEquipmentData();
            // First pass over all owned equipment; the second pass over the worn SuitMap also
            // tracks the worn piece of this item's category, and a piece found in both maps is
            // added to AlreadyHaveEquips once per map.
            FindInEquip(tempMap);
            FindInEquip(mEquipTipModel.SuitMap, true);
        }

        void FindInEquip(Dictionary<string, HeroEquipmentInfo> equipMap, bool IsFindInSuit = false)
        {
            foreach (HeroEquipmentInfo info in equipMap.Values)
            {
                if (info.GetSuitId() == mSuitId)
                {
                    RefreshAlreadyHaveEquips(info);
                    RefreshBestEquips(info);
                }
                if (IsFindInSuit)
                {
                    // Runs for every worn piece, whatever its suit; when several share the
                    // category, the last one in dictionary order wins.
                    RefreshSameCategoryDressedEquip(info);
                }
            }
        }

        void RefreshAlreadyHaveEquips(HeroEquipmentInfo info)
        {
            // Stores the converted equipment id from GlobalConfig.ConvertEquipId, not the instance
            // id that GetId returns.
            mEquipTipModel.AlreadyHaveEquips.Add(GlobalConfig.ConvertEquipId(info.GetEquipmentId()));
        }

        void RefreshSameCategoryDressedEquip(HeroEquipmentInfo info)
        {
            if (info.GetEquipmentCategroyInt() == mEquipTipModel.HeroEquipInfo.GetEquipmentCategroyInt())
            {
                mEquipTipModel.SameCategoryDressedEquipId = info.GetId();
            }
        }

        void RefreshBestEquips(HeroEquipmentInfo info)
        {
            // Higher star wins, and step breaks a star tie: against a kept 3-star step-2 piece, a
            // 3-star step-4 piece replaces it, while a 3-star step-2 or 2-star step-9 piece does
            // not.
            int categroy = info.GetEquipmentCategroyInt();
            HeroEquipmentInfo bestEquip = mBestEquips[categroy];
            if (bestEquip == null)
            {
                bestEquip = info;
            }
            else if (info.GetStar() > bestEquip.GetStar())
            {
                bestEquip = info;
            }
            else if (info.GetStar() == bestEquip.GetStar() && info.GetStep() > bestEquip.GetStep())
            {
                bestEquip = info;
            }
            mBestEquips[categroy] = bestEquip;
        }

        void RefreshAutoPutOnEquips()
        {
            for (int type = 0; type < mBestEquips.Length; type++)
            {
                // Empty categories are skipped, and a best piece is queued by instance id only
                // when neither the hero nor the medal manager reports a wearer.
                if (mBestEquips[type] == null) continue;
                if (!EquipIsDressed(mBestEquips[type].GetId()))
                {
                    mEquipTipModel.AutoPutOnEquips.Add(mBestEquips[type].GetId());
                }
            }
        }

        /// <summary>
        /// Looks the piece up in the knapsack and returns the id of the first worn piece of the
        /// same category in dictionary order, or string.Empty when there is none.
        /// </summary>
        public string SameCategoryDressedEquip(string equipId)
        {
            HeroEquipmentInfo equip = HeroManager.GetInstance().GetKnapsackEquipById(equipId);
            foreach (HeroEquipmentInfo info in mEquipTipModel.SuitMap.Values)
            {
                if (info.GetEquipmentCategroyInt() == equip.GetEquipmentCategroyInt())
                {
                    return info.GetId();
                }
            }
            return string.Empty;
        }

        void RefreshIsDressed()
        {
            mEquipTipModel.IsDressed = EquipIsDressed(mEquipId);
        }

        public bool EquipIsDressed(string equipId)
        {
           // A role of 0 from a manager means that manager has no wearer, so a nonzero role from
           // either one counts as worn.
           return HeroManager.GetInstance().FindRoleByEquip(equipId) != 0 || MedalManager.GetInstance().FindRoleByEquip(equipId) != 0;
        }

        public int GetEquipDressRole(string equipId)
        {
            // The hero role takes precedence over the medal role; the result is 0 when neither
            // manager has a wearer.
            if (HeroManager.GetInstance().FindRoleByEquip(equipId) != 0) return HeroManager.GetInstance().FindRoleByEquip(equipId);
            return MedalManager.GetInstance().FindRoleByEquip(equipId);
        }

        public HeroEquipTipModel GetEquipTipModel()
        {
            return mEquipTipModel;
        }
        void RefreshEquipSuitIcons()
        {
            if (mEquipTipModel.HeroEquipInfo == null) return;
            int suitId = mEquipTipModel.HeroEquipInfo.GetEquipmentConfig().GetSuitId();
            // Copies the first four suit icon ids, so the list returned for the suit must have at
            // least four entries; it is fetched again for each index.
            for(int i = 0; i < 4; i++)
            {
                mEquipTipModel.EquipSuitIcons[i] = HeroManager.GetInstance().GetAllSuitEquipIconBySuitId(suitId)[i];
            }
        }
        public void RefreshDataByPutOnEquip(HeroEquipmentInfo putOnInfo)
        {

        }

        public void RefreshDataByGetOffEquip(HeroEquipmentInfo getOffInfo)
        {
        }

        public List<int> GetDressedEquips()
        {
            int role = GetEquipDressRole(mEquipId);
            List<int> list = new List<int>();
            int index = 0;
            // Entries with a null value are empty slots and are skipped, so the list holds only
            // equipment ids that are actually worn; a piece nobody wears (role 0) gives none.
            foreach (KeyValuePair<int, HeroEquipmentInfo> pair in HeroManager.GetInstance().GetEquipmentInfoById(role) ?? new Dictionary<int, HeroEquipmentInfo>())
            {
                if (pair.Value == null) continue;
                list.Add(pair.Value.GetEquipmentId());
                index++;
            }
            return list;
        }

        public List<HeroSuitInfoConfig> GetCurEquipSuitInfos()
        {
            // Only equipment has suit bonuses, so a medal id gets a fresh empty list rather than
            // the model's list.
            HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
            if(info == null)
            {
                return new List<HeroSuitInfoConfig>();
            }
            HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(info.GetEquipmentId());
            int suitId = config.GetSuitId();
            mEquipTipModel.SuitInfoConfigs.Clear();
            // Builds keys for piece counts 1 through 6 and skips the missing ones, so the model's
            // list holds up to six configs in ascending count and is rebuilt on each call.
            for(int i = 1;i <= 6; i++)
            {
                string suitInfoKey = HeroSuitInfoConfig.GetSuitInfoByKey(suitId, i);
                HeroSuitInfoConfig suitInfo = HeroManager.GetInstance().GetHeroSuitInfoByKey(suitInfoKey);
                if (suitInfo != null) mEquipTipModel.SuitInfoConfigs.Add(suitInfo);
            }

            return mEquipTipModel.SuitInfoConfigs;
        }
    }
}
