/*
 * Tracks an equipment upgrade in progress: up to three material ids, an optional target id and the
 * set id of the materials. Slot checks treat null and empty strings alike, since array elements
 * start null and clearing writes empty strings. The set id is updated whenever a material is added
 * and drops to 0 once every slot is empty. Success rate and cost are both read from that set's
 * upgrade config.
 */
using System.Collections.Generic;
namespace Base
{
     public class EquipUpgradeController
     {
         /// <summary>
         /// Set id of the materials; 0 means none, which makes GetSuccessRate return 0 and
         /// GetUpgradeCost return null.
         /// </summary>
         private int mCurSuit;

         private string[] mEquipMatIds = new string[3];

         private string mTargetEquipId = string.Empty;
     
         public EquipUpgradeController()
         {
             
         }

         /// <summary>
         /// Places the id in the lowest empty slot and takes its set as the current one; with all
         /// three slots filled the call does nothing.
         /// </summary>
         public void FillEquipMatId(string equipId)
         {
             for (int i = 0; i < this.mEquipMatIds.Length; ++i)
             {
                 if (this.mEquipMatIds[i] == string.Empty || this.mEquipMatIds[i] == null)
                 {
                     this.mEquipMatIds[i] = equipId;
                     this.mCurSuit = HeroManager.GetInstance().GetHeroInfoById(equipId).GetSuitId();
                     return;
                 }
             }
         }

         //过滤可被锻造的装备
         public List<HeroEquipmentInfo> GetCanUpgradeEquips(HeroEquipmentInfo[] equips)
         {
             List<HeroEquipmentInfo> list = new List<HeroEquipmentInfo>();
             // Nothing is filled while scanning, so every candidate is judged against the same
             // slot and target state; the first three that pass are returned in input order.
             for (int i = 0; i < equips.Length; ++i)
             {
                 if (IsCannotFillToTrain(equips[i].GetId()))
                 {
                     continue;
                 }
                 list.Add(equips[i]);
                 if (list.Count >= 3)
                 {
                     return list;
                 }
             }
             return list;
         }

        public void BirthTargetEquip(string equipId)
        { 
             this.mTargetEquipId = equipId;
        }

        public void GetOffEquipMatId(string equipId)
        {
            for (int i = 0; i < this.mEquipMatIds.Length; ++i)
            {
                // Every slot holding the id is cleared, not just the first, so a duplicate id is
                // removed entirely.
                if (mEquipMatIds[i] == equipId)
                {
                    mEquipMatIds[i] = string.Empty;
                }
             }
            // The set id is kept while any material remains; only when all slots are empty is it
            // reset to 0.
            if (IsEmptyMat())
            {
                mCurSuit = 0;
            }

        }

        public void GetOffTargetEquip()
        { 
             mTargetEquipId = string.Empty;
        }

        public bool IsFullMat()
        {
            for (int i = 0; i < this.mEquipMatIds.Length; ++i)
            {
                if (this.mEquipMatIds[i] == string.Empty || this.mEquipMatIds[i] == null)
                {
                    return false;
                }
            }
            return true;
        }

        public int GetFilledSum()
        {
            int sum = 0;
            for (int i = 0; i < this.mEquipMatIds.Length; ++i)
            {
                if (this.mEquipMatIds[i] != string.Empty && this.mEquipMatIds[i] != null)
                { 
                    sum ++;
                }
            }
            return sum;
        }

        public int GetSuccessRate()
        {
            // One filled slot reads index 0 of the config's rate array and three filled slots read
            // index 2; with none filled the index is -1 and 0 is returned.
            int index = GetFilledSum() - 1;
            if(index < 0)
            {
                return 0;
            }
            if (this.mCurSuit == 0)
            {
                return 0;
            }
            var upInfo = HeroManager.GetInstance().GetEquipUpgradeConfig(this.mCurSuit);
            if (upInfo == null)
            {
                return 0;
            }
            return upInfo.GetSuccessRate()[index];
        }

        public bool IsMaxSuit(string equipId) 
        {
            int suitId = HeroManager.GetInstance().GetHeroInfoById(equipId).GetSuitId();
            var upgradeInfo = HeroManager.GetInstance().GetEquipUpgradeConfig(suitId);
            if(upgradeInfo !=null)
            {
                // A next set id of 0 marks the top of the chain; an item whose set has no config
                // counts as not maxed.
                return upgradeInfo.GetNextSuitId() == 0;
            }
           
            return false;
        }

        public bool IsEmptyMat()
        {
            for (int i = 0; i < this.mEquipMatIds.Length; ++i)
            {
                if (this.mEquipMatIds[i] !=string.Empty && this.mEquipMatIds[i] != null)
                {
                    return false;
                }
            }
            return true;
        }

        //返回是否与原料集合中的套装Id都不相同
        public bool IsDiffcultSuit(string equipId)
        {
            
            HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(equipId);
            if(info == null)
            {
                // An id HeroManager cannot resolve counts as a different set, which blocks it from
                // being filled.
                return true;
            }
            int curSuitId = info.GetSuitId();
            if (IsEmptyMat())
            {
                return false;
            }
            for (int i = 0; i < this.mEquipMatIds.Length; ++i)
            {
                if (this.mEquipMatIds[i] != string.Empty && this.mEquipMatIds[i] != null)
                {
                    HeroEquipmentInfo matInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipMatIds[i]);
                    int suitId = matInfo.GetSuitId();
                    // One matching material is enough: with a slot holding a set-3 item, a set-3
                    // candidate returns false and a set-4 candidate returns true.
                    if (suitId == curSuitId)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool IsDressed(string equipId)
        {
             return HeroManager.GetInstance().GetSuitMap().ContainsKey(equipId);
        }

        public bool IsCannotFillToTrain(string equipId)
        {
            // Evaluated left to right, stopping at the first true; any one condition blocks
            // filling, including a target already being chosen.
            return IsFullMat() || IsDiffcultSuit(equipId) || IsDressed(equipId) ||IsMaxSuit(equipId) || GetTargetEquipId() != string.Empty;
        }

        public string GetTargetEquipId()
        {
            return mTargetEquipId;
        }

        public void ClearTargetEquipId()
        {
            mTargetEquipId = string.Empty;
        }

        public void ClearUpgrades()
        {
            ClearTargetEquipId();
            ClearEquipMatIds();
            ClearSuitId();
        }

        public void ClearEquipMatIds()
        {
            for (int i = 0; i < this.mEquipMatIds.Length; ++i)
            {
                this.mEquipMatIds[i] = string.Empty;
            }
        }

        public void ClearSuitId()
        {
            this.mCurSuit = 0;
        }

        public string GetMatByIndex(int index)
        {
            // Valid indexes are 0 to 2; a slot never filled returns null, while a cleared one
            // returns an empty string.
            return this.mEquipMatIds[index];
        }

        /// <summary>
        /// Null when no material is held or no config exists for the current set.
        /// </summary>
        public RewardInfo GetUpgradeCost()
        {
            if(this.mCurSuit == 0)
                return null;
            var upInfo = HeroManager.GetInstance().GetEquipUpgradeConfig(this.mCurSuit);
            if (upInfo == null)
                return null;
            return upInfo.GetCostInfo();
        }

        public JsonValue GetMatJsonData() 
        { 
             JsonValue equipData = JsonValue.Array();
             for (int i = 0; i < mEquipMatIds.Length; ++i)
             {
                 if (mEquipMatIds[i] == string.Empty || mEquipMatIds[i] == null)
                 {
                     continue;
                 }
                 equipData.Add(mEquipMatIds[i]);
             }
            return equipData;
        }

        public bool IsNotEnoughCostInfo()
        {
            var costInfo = GetUpgradeCost();
            // Missing cost config counts as not enough; otherwise a single item short in the
            // knapsack makes the whole cost insufficient.
            if(costInfo == null)
            {
                return true;
            }
            KnapsackItem[] items = costInfo.GetCostItems().ToArray();
            for (int i = 0; i < items.Length; ++i)
            { 
                 if(!KnapsackManager.GetInstance().IsItemEnough(items[i]))
                 {
                     return true;
                 }
            }
            return false;
        }

        public int GetNextFillIndex()
        {
            for (int i = 0; i < this.mEquipMatIds.Length; ++i)
            {
                if (this.mEquipMatIds[i] == string.Empty || this.mEquipMatIds[i] == null)
                {
                    return i;
                }
            }
            // When all slots are full this returns 0, the same value as for an empty first slot,
            // so IsFullMat is needed to tell the two apart.
            return 0;
        }
     }
}
