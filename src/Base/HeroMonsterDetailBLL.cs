/*
 * Wraps HeroMonsterDetailData for the monster detail panel. Refresh(suitId) reloads the data and
 * caches its model, and the getters return skills, strengthen properties and localised suit texts
 * from that model. Refresh must run before any model-based getter, because the cached model is
 * null until then.
 */
using UnityEngine;

namespace Base{
	public class HeroMonsterDetailBLL {
		private HeroMonsterDetailData mMonsterDetailData;
		private HeroMonsterDetailModel mMonsterDetailMondel;

		public HeroMonsterDetailBLL(){
			mMonsterDetailData = new HeroMonsterDetailData ();
		}

		public void Refresh(int suitId){
			mMonsterDetailData.RefreshData (suitId);
			mMonsterDetailMondel = mMonsterDetailData.GetMonsterDetailMondel ();
		}

		public string GetSuitName(){
			return LanguageManager.GetInstance ().GetText (mMonsterDetailMondel.SuitConfig.GetName ());
		}

		public string GetNatureName(){
			return LanguageManager.GetInstance ().GetText (mMonsterDetailMondel.SuitConfig.GetNaturDesc ());
		}

		public BattleProp GetSuitStrengthenProp(){
			return mMonsterDetailMondel.SuitStrengthenProp;
		}

		public BattleSkill GetMainSkill(){
			return mMonsterDetailMondel.MainSkill;
		}

		/// <summary>
		/// Reads GlobalConfig directly, not the model, so it works even before Refresh.
		/// </summary>
		public int GetMaxStar(){
			return GlobalConfig.GetInstance ().GetHeroMaxStar ();
		}
		
		public BattleSkill[] GetPassivitySkills(){
			return mMonsterDetailMondel.PassivitySkills;
		}

		public BattleSkill GetChangeShapeSkill(){
			return mMonsterDetailMondel.ChangeShapeSkill;
		}

		/// <summary>
		/// The description key comes from the change-shape skill's config and is localised through
		/// LanguageManager.
		/// </summary>
		public string GetChangeShapeSkillDesc(){
			string desc = mMonsterDetailMondel.ChangeShapeSkill.GetSkillConfig().GetDesc();
			return LanguageManager.GetInstance ().GetText (desc);
		}
	}
}
