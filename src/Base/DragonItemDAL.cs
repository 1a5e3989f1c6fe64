/*
 * Reads raw data for one dragon id: its config, owned info and advance entries from DragonManager,
 * its summon stone from KnapsackManager and the hero's dispatched dragon from HeroManager. It
 * keeps only the id set by RefreshData, so every getter looks the data up again. It also builds
 * BattleSkill objects whose unlock value depends on the owned star.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class DragonItemDAL
    {
		private int mDragonId;
		private int mStoneId;
		public DragonItemDAL() {
		}

		public void RefreshData(int dragonId) {
			mDragonId = dragonId;
        }
			
		public DragonConfig GetConfig() {
			return DragonManager.GetInstance().GetConfigById(mDragonId);
		}

        public DragonInfo GetInfo() {
			return DragonManager.GetInstance().GetInfoById(mDragonId);
		}

        public DragonAdvanceConfig GetAdvConfig(int star, int step) {
            return DragonManager.GetInstance().GetAdvConfigByIdAndStarAndStep(mDragonId, star, step);
		}

        public int GetAdvStepCount(int star) {
            return DragonManager.GetInstance().GetAdvConfigByIdAndStar(mDragonId, star).Count;
        }

		public int GetCurDispatch() {
			return HeroManager.GetInstance().GetHeroInfo().GetDispatchDragonId();
		}

        public int GetDragonLv() {
            return DragonManager.GetInstance().GetInfoById(mDragonId).GetDragonLevel();
        }

		public void SetCurDispatch(HeroInfo heroInfo) {
			HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
		}

		/// <summary>
		/// Knapsack entry for the summon stone; callers treat null as owning none.
		/// </summary>
		public KnapsackItem GetOwnDragonStone() {
			int itemId = GetCostItem().GetItemType();
			return KnapsackManager.GetInstance().GetItem(itemId);
		}

		/// <summary>
		/// First item of the dragon's summon cost: its item type is the stone and its offset is the
		/// needed count.
		/// </summary>
		public KnapsackItem GetCostItem() {
			return GetConfig().GetCostInfo().GetCostItems()[0];
		}

		/// <summary>
		/// Null when no entry exists for that star and step.
		/// </summary>
		public KnapsackItem GetAdvCostItem(int star, int step) {
			DragonAdvanceConfig config = GetAdvConfig(star, step);
            if(config == null) {return null;}
			return config.GetCostInfo()[0];
		}

        public List<KnapsackItem> GetAdvCostItems(int star, int step) {
            DragonAdvanceConfig config = GetAdvConfig(star, step);
            if(config == null) { return null; }
            return config.GetCostInfo();
        }


		public BattleSkill GetTransformSkill() {
			BattleSkill skillInfo = new BattleSkill();
            DragonConfig config = GetConfig();
            if(config == null) {return null;}

            skillInfo.Init(GetConfig().GetTransformSkill(),SkillIsLock(GetConfig().GetTransformSkill()),0);
			return skillInfo;
		}

		/// <summary>
		/// Builds three skills from the first three skill ids in the config.
		/// </summary>
		public BattleSkill[] GetSkills() {
			DragonConfig config = GetConfig();
			if(config == null) {return null;}
			BattleSkill[] skills = new BattleSkill[3];
			for (int i = 0; i < skills.Length; i++) {
				skills[i] = new BattleSkill();
				skills[i].Init(config.GetSkills()[i],SkillIsLock(config.GetSkills()[i]),0);
			}
			return skills;
		}

        /// <summary>
        /// Returns 0 when the dragon is unowned or below the skill's unlock star, otherwise the
        /// dragon's current star. Example: with unlock star 3, a dragon at star 4 gives 4 and one
        /// at star 2 gives 0.
        /// </summary>
        private int SkillIsLock(int skillId) {
            DragonInfo config = GetInfo();
            if(config == null) {return 0;}
            SkillConfig skillInfo = SkillManager.GetInstance().GetSkillMapByID(skillId);
            if(config.GetDragonStar() < skillInfo.GetUnlockStar()) {return 0;}
            return config.GetDragonStar();
        }
	}
}
