/*
 * Answers what the dragon list and detail views ask about one dragon: whether it is owned, its
 * star and step, summon and advance costs, whether it can train, display strings and a sort
 * weight. RefreshData must be called first; it stores the id here and in the DragonItemDAL. The
 * DAL keeps only that id and reads configs, owned info and advance entries from DragonManager and
 * items from KnapsackManager on each call, so results reflect the managers' state at call time. A
 * dragon counts as owned when a DragonInfo exists for it, and several members treat a missing one
 * as star 0 or level 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Base{
	public class DragonItemBLL {

		/// <summary>
		/// Weights for choosing the list's initial selection, lowest first: a dispatched dragon
		/// gets 1, then summonable (100000 + id), owned (200000 + id) and unowned without enough
		/// stones (400000 - stones + id).
		/// </summary>
		private const int DISPATCHED_WEIGHT = 1;
		private const int CAN_SUMMON_WEIGHT = 100000;
		private const int NORMAL_WEIGHT = 200000;
		private const int STOME_WEIGHT = 400000;
		private int mDragonId;
		private DragonItemDAL mDAL;
			
		public DragonItemBLL () {
			mDAL = new DragonItemDAL();
		}

		/// <summary>
		/// Returns the item type of the first group-7001 entry among the current star and step's
		/// advance costs, or 0 when none has that group.
		/// </summary>
		public int GetStone() {
            foreach (KnapsackItem item in GetAdvCostItems())
            {
                if (item.GetGroupId() == 7001)
                {
                    return item.GetItemType();
                }
            }
			return 0;
		}

		/// <summary>
		/// Moves through a star's steps before going to step 0 of the next star. Example: the
		/// current star has 3 step entries (0 to 2) and the dragon is at step 2; 2 is not below 3 -
		/// 1, so star + 1, step 0 is looked up, while at step 1 it would read step 2 of the same
		/// star. Null comes back when the manager has no such entry.
		/// </summary>
		public DragonAdvanceConfig GetNextAdvConfig() {
			DragonAdvanceConfig config = null;
			if(GetDragonStarStep() < GetNowStarStepCount() - 1) {
                config = mDAL.GetAdvConfig(GetDragonStar(), GetDragonStarStep() + 1);
			}else {
                config = mDAL.GetAdvConfig(GetDragonStar() + 1, 0);
			}
			return config;
		}

        /// <summary>
        /// Entry for the current star and step, or null for an unowned dragon.
        /// </summary>
        public DragonAdvanceConfig GetAdvConfig() 
        {
            if (mDAL.GetInfo() == null) 
            {
                return null;
            }
            return mDAL.GetAdvConfig(GetDragonStar(), GetDragonStarStep());
        }

		public DragonItemDAL GetDll() {
			return mDAL;
		}

		public List<KnapsackItem> GetAdvCostItems() {
			return mDAL.GetAdvCostItems(GetDragonStar(), GetDragonStarStep());
		}

		public void RefreshData(int dragonId) {
			mDragonId = dragonId;
			mDAL.RefreshData(dragonId);

		}

        /// <summary>
        /// Number of step entries configured for the dragon's current star.
        /// </summary>
        public int GetNowStarStepCount()
        {
            int count = mDAL.GetAdvStepCount(GetDragonStar());
            return count;
        }

		public int GetDragonId() {
			return mDragonId;
		}

		public RewardInfo GetFeedCostInfo() {
            return mDAL.GetConfig().GetFeedCostInfo();
		}

		/// <summary>
		/// Unowned dragons report level 1 so views still have a level to show.
		/// </summary>
		public int GetDragonSpriteLevel() {
            if (IsOwned())
            {
                return mDAL.GetInfo().GetDragonLevel();
            }
            else
            {
                return 1;
            }
		}

        public long GetDragonExp()
        {
            return mDAL.GetInfo().GetDragonExp();
        }

		public int GetDragonStarStep() {
			return mDAL.GetInfo().GetDragonStep();
		}

		/// <summary>
		/// True when the hero's dispatched dragon id equals this dragon's id.
		/// </summary>
		public bool IsDispatchMe() {
			return mDAL.GetCurDispatch()  == mDragonId;
		}

		public bool IsOwned() {
			return mDAL.GetInfo() != null;
		}

		public int GetDragonStar() {
            if (mDAL.GetInfo() == null)
            {
                return 0;
            }
			return mDAL.GetInfo().GetDragonStar();
		}

		public bool IsCanSummon() {
            // An owned dragon is never summonable, whatever its stone count.
            return OwnStoneNum() >= UnlockCoseNum() && !IsOwned();
		}

		/// <summary>
		/// Stone count needed to summon: the offset of the first item in the dragon's summon cost.
		/// </summary>
		public int UnlockCoseNum() {
            if(mDAL.GetCostItem() == null) {
                return 0;
            }
			return mDAL.GetCostItem().GetOffset();
		}

		public int OwnStoneNum() {
			if(mDAL.GetOwnDragonStone() == null) {
				return 0;
			}
			return mDAL.GetOwnDragonStone().GetNum();
		}

    
        /// <summary>
        /// Example: an owned, non-dispatched dragon with id 5 gets 200005.
        /// </summary>
        public int NormalWeight() {
            return NORMAL_WEIGHT + mDragonId;
        }

        public int CanSummonWeight() {
            return CAN_SUMMON_WEIGHT + mDragonId;
        }

        /// <summary>
        /// More stones give a lower weight, so dragons closer to being summoned come earlier: id 5
        /// with 3 stones gives 400002.
        /// </summary>
        public int StoneWeight() {
            return STOME_WEIGHT - OwnStoneNum() + mDragonId;
        }

        public int DispatchedWeight() {
            return DISPATCHED_WEIGHT;
        }

        public string GetDragonName() {
            return LanguageManager.GetInstance().GetText(mDAL.GetConfig().GetName());
        }

        public string GetDragonDesc() {
            return LanguageManager.GetInstance().GetText(mDAL.GetConfig().GetDesc());
        }

		public int GetDragonLv() {
			return mDAL.GetDragonLv();
		}

		/// <summary>
		/// Filled-star string for the current star count; empty for an unowned dragon.
		/// </summary>
		public string GetStarStr() {
			DragonInfo info = mDAL.GetInfo();
			if(info == null) {
				return string.Empty;
			}
			int starNum = info.GetDragonStar();
			return BJUtility.CreateStar(starNum, "csx|");
		}

		/// <summary>
		/// Outline stars fill the gap to the global max star, e.g. max 5 at star 2 draws 3.
		/// </summary>
		public string GetEmptyStarStr() {
			DragonInfo info = mDAL.GetInfo();
			if(info == null) {
				return string.Empty;
			}
			int starNum = GlobalConfig.GetInstance().GetDragonMaxStar() - info.GetDragonStar();
			return BJUtility.CreateStar(starNum, "kxx|");
		}

        public string GetNatureSpriteName() {
            DragonConfig config = mDAL.GetConfig();
            if(config == null) {
                return string.Empty;
            }
            return GlobalConfig.GetInstance().GetNature(config.GetNature());
        }
        
        public int GetNature() {
            return mDAL.GetConfig().GetNature();
        }

        /// <summary>
        /// For owned creatures this reads the cost of the same entry that GetNextAdvConfig returns.
        /// </summary>
        public int GetAdvNeedCostNum() {
            // Unowned dragons report the summon stone count instead of an advance cost.
            if(!IsOwned()) {
                return UnlockCoseNum();
            }
            DragonAdvanceConfig config = GetNextAdvConfig();
            // When there is no next entry, such as past the last configured star, nothing is
            // needed.
            if(config == null) { return 0; }

            return config.GetCostInfo()[0].GetOffset();
        }

        public int GetAdvCostItemId() {
            return mDAL.GetCostItem().GetItemType();
        }

        /// <summary>
        /// Flags the cell for attention when either advancing or training is possible.
        /// </summary>
        public bool isTip() {
            return IsCanAdvance() || IsCanTrain();
		}

		public bool IsCanTrain() {
			// Training needs a level under the global cap and under the player's own level,
			// ownership, a level under the current advance entry's max train level, and every feed
			// cost item in stock.
			if(GetDragonSpriteLevel() >= GlobalConfig.GetInstance().GetHeroMaxLv()) {return false;}
			if(GetDragonSpriteLevel() >= HeroManager.GetInstance().GetLevel()) {return false;}
			if(!IsOwned()) {return false;}
			// Ownership is checked above, so GetAdvConfig is not null for lack of a DragonInfo.
			if(GetDragonSpriteLevel() >= GetAdvConfig().GetMaxTrainLevel()) {return false;}
			foreach(KnapsackItem item in GetFeedCostInfo().GetCostItems()) {
				if(!KnapsackManager.GetInstance().IsItemEnough(item)) {
					return false;
				}
			}
			return true;
		}


		public bool IsCanAdvance() {
            // IsMaxStar reads the info directly, so the ownership test has to come first; a maxed
            // dragon has no next entry to read.
            if (!IsOwned() || IsMaxStar()) { return false; }
            bool canAdv1 = false;
            bool canAdv2 = false;
            // Every cost item must be enough, and both the group-7001 flag and the other-group
            // flag must end up true.
            foreach (KnapsackItem cost in GetNextAdvConfig().GetCostInfo())
            {
                if (KnapsackManager.GetInstance().IsItemEnough(cost))
                {
                    if (cost.GetGroupId() == 7001)
                    {
                        canAdv1 = true;
                    }
                    else
                    {
                        canAdv2 = true;
                    }
                }
                else
                {
                    return false;
                }
            }
			// Example: a group-7001 stone and an item from another group, both in stock, set both
			// flags and give true; a list with only group-7001 items gives false even when all are
			// in stock.
			return canAdv1 && canAdv2;
		}

        /// <summary>
        /// Reads the info without a null check, so callers must make sure the dragon is owned.
        /// </summary>
        public bool IsMaxStar()
        {
            return mDAL.GetInfo().GetDragonStar() >= GlobalConfig.GetInstance().GetDragonMaxStar();
        }

        public BattleSkill GetTranformSkill() {
            return mDAL.GetTransformSkill();
        }

        public BattleSkill[] GetSkills() {
			return mDAL.GetSkills();
		}

        public string GetBattleTypeStr()
        {
            // The numeric battle type is mapped to its EidolonBattleType name, and that name is
            // used as the localization key.
            int battleType = mDAL.GetConfig().GetBattleType();
            return LanguageManager.GetInstance().GetText(System.Enum.GetName(typeof(EidolonBattleType),(EidolonBattleType)battleType));
        }

	}
}
