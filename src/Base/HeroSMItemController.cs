/*
 * One equipment row of the strengthen-master panel: equipment name, a step counter, a progress
 * slider and a nested suit icon. Create clones the template under a parent. Init fills every
 * widget from the equipment info and the target step, then activates the row.
 */
using UnityEngine;
namespace Base
{
    public class HeroSMItemController
    {
        private GameObject mEuitItemObj;
        private UISlider mStepSlider;
        private UILabel mEquipNameLabel;
        private UILabel mEquipStepLabel;

        private HeroEquipmentInfo mEquiInfo;

        private LSharpBehavior mBehaviour;
        private HeroSMEquitItemController mEquitItemContr;


        public HeroSMItemController( LSharpBehavior behavior )
        {
            mBehaviour = behavior;
            mEuitItemObj  = mBehaviour.GetCtrl( "HeroInfo_PutedEquipmentItem_Obj" );
            mStepSlider   = mBehaviour.GetSlider( "StrengthenMasterEqui_step_slider" );
            mEquipNameLabel = mBehaviour.GetLabel( "StrengthenMasterEqui_name_label" );
            mEquipStepLabel = mBehaviour.GetLabel( "StrengthenMasterEqui_step_label" );

            // The icon controller comes from the child object, so its widgets are bound before
            // Init calls Refresh on it.
            mEquitItemContr = BaseBehavior.GetControllerObj<HeroSMEquitItemController>( mEuitItemObj );
        }

        public static HeroSMItemController Create( GameObject parent , GameObject preItem , HeroEquipmentInfo info , int targetStep )
        {
            var itemObj = NGUITools.AddChild( parent, preItem );
            var controller = BaseBehavior.GetControllerObj<HeroSMItemController>( itemObj );
            controller.Init( info , targetStep );
            return controller;
        }

        private void Init( HeroEquipmentInfo info , int targetStep )
        {
            mEquiInfo = info;
            mEquipNameLabel.text = LanguageManager.GetInstance().GetText( mEquiInfo.GetName() );
            mEquipStepLabel.text = (mEquiInfo.GetStep()) + "/" + targetStep;
            // The cast makes this a float division: step 3 of target 5 shows "3/5" and a slider
            // value of 0.6.
            mStepSlider.value = mEquiInfo.GetStep() / (float)targetStep;
            // The icon is chosen by the equipment's category, not by its id.
            mEquitItemContr.Refresh( mEquiInfo.GetEquipmentConfig().GetCategory() );
            mBehaviour.gameObject.SetActive( true );
        }

        public void OnDestroy()
        {
            
        }

    }
}
