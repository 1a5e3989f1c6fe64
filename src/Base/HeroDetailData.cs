/*
 * Gathers the current hero's detail data into one HeroDetailModel. RefreshDetailData copies the
 * hero info, the max star, the experience percentage and the hero config from HeroManager and
 * GlobalConfig, looks up the suit config when the hero has a suit, and then sorts the hero's
 * skills into main and passive slots. The same model instance is kept across refreshes and is
 * returned by GetHeroDetailModel, so holders of it see each later refresh.
 */
using UnityEngine;

namespace Base{ 
	public class HeroDetailData {
		private HeroInfo mHeroInfo;
		private string mHeroDesc;
		private HeroDetailModel mHeroDetailModel;

		public HeroDetailData()
		{
			mHeroDetailModel = new HeroDetailModel ();
		}

		/// <summary>
		/// Info has to be set first, because the config and suit lookups below read the charactor
		/// id and suit id from it.
		/// </summary>
		public void RefreshDetailData(){
			mHeroDetailModel.Info = HeroManager.GetInstance().GetHeroInfo();
			mHeroDetailModel.MaxStar = GlobalConfig.GetInstance ().GetHeroMaxStar ();
			mHeroDetailModel.ExpSliderVal = HeroManager.GetInstance ().GetCurrentExpPercent ();
			mHeroDetailModel.Config = HeroManager.GetInstance ().GetHeroConfigById (mHeroDetailModel.Info.GetCharactorId ());
			// A suit id of 0 means no suit; SuitConfig then keeps its previous value, which is
			// null on a fresh model.
			if (mHeroDetailModel.Info.GetSuitId () != 0) {
				mHeroDetailModel.SuitConfig = HeroManager.GetInstance ().GetHeroSuitById (mHeroDetailModel.Info.GetSuitId ());
			}
			RefreshSkill ();
		}

		/// <summary>
		/// The main skill goes into MainSkill, and attached skills fill PassivitySkills in
		/// iteration order from slot 0 on each refresh. Skills that are neither are ignored. The
		/// hero may have at most two attached skills, because the array has two slots.
		/// </summary>
		private void RefreshSkill()
		{
			int passivityIndex = 0;
			foreach (var item in mHeroDetailModel.Info.GetSkillList()) {
				if (item.Value.IsMain ()) {
					mHeroDetailModel.MainSkill = item.Value;
				} else if(item.Value.IsAttached()){
					mHeroDetailModel.PassivitySkills [passivityIndex] = item.Value;
					passivityIndex++;
				}
			}

		}

		public HeroDetailModel GetHeroDetailModel(){
			return mHeroDetailModel;
		}


	}

	/// <summary>
	/// Plain holder filled by HeroDetailData; PassivitySkills starts as two empty slots.
	/// </summary>
	public class HeroDetailModel{
		private HeroInfo mInfo;
		private string mHeroDesc;
		private BattleSkill mMainSkill;
        private int mMaxStar;
		private float mExpSliderVal;
		private HeroConfig mConfig;
		private HeroSuitConfig mSuitConfig;
		private BattleSkill[] mPassivitySkills = new BattleSkill[2];

		public HeroSuitConfig SuitConfig {
			get { return mSuitConfig; }
			set { mSuitConfig = value; }
		}
		public HeroConfig Config {
			get { return mConfig; }
			set { mConfig = value; }
		}
        public int MaxStar
        {
            get { return mMaxStar; }
            set { mMaxStar = value; }
        }
		public HeroInfo Info
        {
            get { return mInfo; }
            set { mInfo = value; }
        }
		public float ExpSliderVal
        {
            get { return mExpSliderVal; }
            set { mExpSliderVal = value; }
        }
		public string HeroDesc
        {
            get { return mHeroDesc; }
            set { mHeroDesc = value; }
        }
		public BattleSkill MainSkill
        {
            get { return mMainSkill; }
            set { mMainSkill = value; }
        }
		public BattleSkill[] PassivitySkills{
			get { return mPassivitySkills;}
			set { mPassivitySkills = value;}
		}
	}
}
