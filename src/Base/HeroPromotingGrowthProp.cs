/*
 * Shows one growth property of a hero's star advancement: the property's localized name, its value
 * at the current star and, below max star, its value at the next star. RefreshData stores the
 * advancement config and starts the refresh chain. Every value is read from HeroManager's current
 * hero and level at the moment of the call. The next-star value goes into two labels, and
 * JudgeAdvInfo leaves one of them visible depending on whether the hero's star and step already
 * reach the config's. IsAdved reports the flag saved by that last check.
 */
using System;
using UnityEngine;

namespace Base
{
    public class HeroPromotingGrowthProp
    {
        /// <summary>
        /// Filled with the BattlePropEnum member name to form the localization key of the property
        /// name.
        /// </summary>
        private const string PROP_STR = "battle_prop_{0}";
		public GameObject matchSign;

		public UILabel classTypeLab;
		public UILabel curAdvLab;
		public UILabel advedLab;
        public UILabel noAdvLab;

        /// <summary>
        /// Set only in JudgeAdvInfo. At max star that path is skipped, so the flag keeps its
        /// earlier value, which is false for a fresh item.
        /// </summary>
        private bool mIsAdved;
		
		private LSharpBehavior mBehavior;
		private HeroAdvanceStarConfig mAdvConfig;

        public HeroPromotingGrowthProp( LSharpBehavior behavior )
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel(  )
        {
			classTypeLab = mBehavior.GetLabel( "HeroInfo_Promoting_prop_classType" );
			curAdvLab  = mBehavior.GetLabel( "HeroInfo_Promoting_curProp" );
			advedLab 	 = mBehavior.GetLabel( "HeroInfo_Promoting_advProp" );
			matchSign  = mBehavior.GetCtrl( "HeroInfo_Promoting_curadv" );
            noAdvLab = mBehavior.GetLabel( "HeroInfo_Promoting_noadvProp" );
        }

		public static HeroPromotingGrowthProp Create( GameObject parent , GameObject prefab )
        {
            var controllerObj = NGUITools.AddChild( parent , prefab );
            controllerObj.SetActive( true );
			HeroPromotingGrowthProp controller = BaseBehavior.GetControllerObj<HeroPromotingGrowthProp>( controllerObj );
            return controller ;
        }
		
		public void RefreshData( HeroAdvanceStarConfig starConfig )
		{
			mAdvConfig = starConfig;
			RefreshText();
			// Every refresh clears the marker; ShowCurSign must be called afterwards to show it
			// again.
			matchSign.SetActive( false );
		}

        private void RefreshText()
        {
            HeroManager heroManager = HeroManager.GetInstance( );            
            var propName = Enum.GetName( typeof( BattlePropEnum ) , mAdvConfig.GetAdvancePropType() );
            classTypeLab.text    = LanguageManager.GetInstance().GetText( string.Format( PROP_STR , propName ) );
            RefreshCurText();
            // At max star there is no next star to read, so both next-value labels are hidden and
            // only the current value stays.
            if ( heroManager.GetHeroInfo().GetStar() >= heroManager.GetHeroMaxStar() )
            {
                advedLab.gameObject.SetActive( false );
                noAdvLab.gameObject.SetActive( false );
                return;
            }
            RefreshNextText();           
        }

        private void RefreshCurText()
        {
            // Growth rows are keyed by character id and star, then narrowed by the hero's level
            // range.
            var curKey = HeroAdvanceGrowthConfig.GetAdvGrowthKey( HeroManager.GetInstance( ).GetHeroInfo().GetCharactorId() , HeroManager.GetInstance( ).GetHeroInfo().GetStar() );
            var curConfig = HeroManager.GetInstance( ).GetAdvConfigByLvRange( curKey , HeroManager.GetInstance().GetLevel() );
            curAdvLab.text = curConfig.GetPropByType( mAdvConfig.GetAdvancePropType() ).ToString();
        }

        private void RefreshNextText()
        {
            var nextKey = HeroAdvanceGrowthConfig.GetAdvGrowthKey(HeroManager.GetInstance( ).GetHeroInfo().GetCharactorId(), HeroManager.GetInstance( ).GetHeroInfo().GetNextStar());
            var nextConfig = HeroManager.GetInstance( ).GetAdvConfigByLvRange( nextKey, HeroManager.GetInstance( ).GetLevel() );
            advedLab.text  = nextConfig.GetPropByType( mAdvConfig.GetAdvancePropType() ).ToString();
            // Both labels get the same text; they differ only in which one JudgeAdvInfo leaves
            // visible.
            noAdvLab.text  = nextConfig.GetPropByType( mAdvConfig.GetAdvancePropType() ).ToString();
            JudgeAdvInfo();
        }

        public void HideSign()
        {
            matchSign.SetActive( false );
        }

        public void ShowCurSign()
        {
            matchSign.SetActive( true );
        }

        private void JudgeAdvInfo()
        {
            mIsAdved = IsCompleteAdv();
            advedLab.gameObject.SetActive( IsCompleteAdv() );
            noAdvLab.gameObject.SetActive( !IsCompleteAdv() );
        }

        public bool IsAdved()
        {
            return mIsAdved;
        }
        private bool IsCompleteAdv()
        {
            int currentStarStep = HeroManager.GetInstance().GetHeroInfo().GetStarStep();
            int currentStar     = HeroManager.GetInstance().GetHeroInfo().GetStar();
            // Both thresholds must be met. Example: a hero at star 3 step 2 against a config of
            // star 3 step 2 counts as advanced, but step 1 does not.
            return currentStarStep >= mAdvConfig.GetStep() && currentStar >= mAdvConfig.GetStar();
        }

        public int GetAdvIndex()
        {
            return mAdvConfig.GetStep();
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }


    }
}
