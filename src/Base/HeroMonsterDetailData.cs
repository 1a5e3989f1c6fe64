/*
 * Builds a HeroMonsterDetailModel for a given suit. RefreshData records the suit id and the
 * current hero star, then loads the suit configs, the skills and the strengthen properties in that
 * order, because the later steps read configs set by RefreshSuitConfig. The lock level of each
 * skill depends on the recorded hero star. The same model instance is reused across refreshes.
 */
using UnityEngine;

namespace Base{
	public class HeroMonsterDetailData {
		private int mSuitId;

		private HeroMonsterDetailModel mMonsterDetailModel;
        private int mHeroStar;

        public HeroMonsterDetailData()
		{
			mMonsterDetailModel = new HeroMonsterDetailModel ();
		}

		public void RefreshData(int suitId){
			mSuitId = suitId;
			// The star has to be read before RefreshSkill, which compares each skill's unlock star
			// against it.
			mHeroStar = HeroManager.GetInstance ().GetHeroInfo().GetStar ();
			RefreshSuitConfig ();
			RefreshSkill ();
			RefreshSuitStrengthenProp ();
		}

		private void RefreshSuitStrengthenProp(){
			// Parses the strengthen-info JSON string from the suit info config and loads it into
			// the existing BattleProp object.
			JsonValue strengthenInfoJson = JsonUtility.ToObjectFromJS(mMonsterDetailModel.SuitInfoConfig.GetStrengthenInfo().GetString());
			mMonsterDetailModel.SuitStrengthenProp.Init(strengthenInfoJson);
		}

		private void RefreshSuitConfig(){
			mMonsterDetailModel.SuitConfig = HeroManager.GetInstance ().GetHeroSuitById (mSuitId);
			// The suit info key comes from HeroSuitInfoConfig.GetSuitInfoByKey called with the
			// suit id and a fixed 6; it selects the suit info config that
			// RefreshSuitStrengthenProp reads.
			string suitInfoConfigId = HeroSuitInfoConfig.GetSuitInfoByKey (mSuitId,6);
			mMonsterDetailModel.SuitInfoConfig = HeroManager.GetInstance ().GetHeroSuitInfoByKey (suitInfoConfigId);
		}

		public HeroMonsterDetailModel GetMonsterDetailMondel(){
			return mMonsterDetailModel;
		}

		/// <summary>
		/// The suit's skill JSON array gives the main skill at element 0 and the passive skills at
		/// elements 1 and 2; the change-shape skill id comes from the suit config instead. Each
		/// refresh creates new passive BattleSkill objects, while the main and change-shape skills
		/// are re-initialised in place.
		/// </summary>
		private void RefreshSkill(){
			JsonValue skillInfoJson = JsonUtility.ToObjectFromJS (mMonsterDetailModel.SuitConfig.GetSkills().GetString());
			mMonsterDetailModel.MainSkill.Init (skillInfoJson.Get (0).GetInt(),SkillIsLock(skillInfoJson.Get (0).GetInt()),0);
			mMonsterDetailModel.PassivitySkills [0] = new BattleSkill ();
			mMonsterDetailModel.PassivitySkills [0].Init (skillInfoJson.Get (1).GetInt(),SkillIsLock(skillInfoJson.Get (1).GetInt()),0);
			mMonsterDetailModel.PassivitySkills [1] = new BattleSkill ();
			mMonsterDetailModel.PassivitySkills [1].Init (skillInfoJson.Get (2).GetInt(),SkillIsLock(skillInfoJson.Get (2).GetInt()),0);
			mMonsterDetailModel.ChangeShapeSkill.Init (mMonsterDetailModel.SuitConfig.GetSkillId (), SkillIsLock (mMonsterDetailModel.SuitConfig.GetSkillId ()), 0);
		}

        /// <summary>
        /// Returns 0 when the hero's star is below the skill's unlock star, otherwise the hero's
        /// star. For example, with an unlock star of 3, a hero star of 2 gives 0 and a hero star of
        /// 5 gives 5.
        /// </summary>
        private int SkillIsLock(int skillId)
        {
            SkillConfig skillConfig = SkillManager.GetInstance().GetSkillMapByID(skillId);
            if (mHeroStar < skillConfig.GetUnlockStar())
            {
                return 0;
            }
            return mHeroStar;
        }
	}

	/// <summary>
	/// The main, change-shape and strengthen objects exist from construction, so RefreshData can
	/// call Init on them directly; the passive array starts with two null slots that RefreshSkill
	/// fills.
	/// </summary>
	public class HeroMonsterDetailModel
	{
		private HeroSuitConfig mSuitConfig;
		private HeroSuitInfoConfig mSuitInfoConfig;
		private BattleSkill mMainSkill = new BattleSkill();
		private BattleSkill[] mPassivitySkills = new BattleSkill[2];
		private BattleSkill mChangeShapeSkill = new BattleSkill();
		private BattleProp mSuitStrengthenProp = new BattleProp();
		
		public BattleProp SuitStrengthenProp{
			get { return mSuitStrengthenProp; }
			set { mSuitStrengthenProp = value; }
		}

		public BattleSkill ChangeShapeSkill{
			get { return mChangeShapeSkill; }
			set { mChangeShapeSkill = value; }
		}

		public HeroSuitInfoConfig SuitInfoConfig {
			get { return mSuitInfoConfig; }
			set { mSuitInfoConfig = value; }
		}

		public BattleSkill MainSkill
		{
			get { return mMainSkill; }
			set { mMainSkill = value; }
		}

		public BattleSkill[] PassivitySkills
		{
			get { return mPassivitySkills; }
			set { mPassivitySkills = value; }
		}

		public HeroSuitConfig SuitConfig {
			get { return mSuitConfig; }
			set { mSuitConfig = value; }
		}
	}

}
