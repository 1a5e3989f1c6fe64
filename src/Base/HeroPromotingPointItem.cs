/*
 * One progress dot of the promotion bar; it lights up once the hero reaches its step.
 */
using UnityEngine ;
namespace Base
{
    public class HeroPromotingPointItem
    {
		public GameObject shineObj ;
		private HeroPromoteBLL mBLL;
		private int mStepIndex;

		private LSharpBehavior mBehavior;
		
        public HeroPromotingPointItem( LSharpBehavior behavior )
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel(  )
        {
			shineObj  = mBehavior.GetCtrl( "HeroInfo_Promoting_progress_full_point" );
        }

		public static HeroPromotingPointItem Create( GameObject parent , GameObject pointItem )
        {
			GameObject controllerObj = NGUITools.AddChild( parent , pointItem );
            controllerObj.SetActive( true );
			HeroPromotingPointItem controller = BaseBehavior.GetControllerObj<HeroPromotingPointItem>( controllerObj );
            return controller;
        }
		
		public void RefreshData(  HeroPromoteBLL BLL , int stepIndex )
		{
			mBLL = BLL;
			mStepIndex = stepIndex;
			RefreshIcon();
		}
		
		private void RefreshIcon()
		{
			// Lit for every step at or below the current one. With current star step 3, dots 1 to
			// 3 shine and dot 4 stays dark.
			shineObj.SetActive( mBLL.GetCurStarStep() >= mStepIndex );
		}
       
    }

    
}
