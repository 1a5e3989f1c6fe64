/*
 * One level block of the strengthen-master list: a fixed localized title, a level label and a grid
 * of property bonus rows. The constructor hides the row template. Each Refresh clears the grid and
 * clones the template once per entry of the property map, so repeated calls replace rows rather
 * than add to them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class HeroSMStepItemController
    {
        private LSharpBehavior mBehaviour;
        private GameObject mPreLabelObj;
        private UILabel mTitleDesLabel;
        private UILabel mTitleLevelLabel;
        private UIGrid mGrid;

        private const string SM_PROP_PREFIX = "strengthen_master_prop_acc";

        public HeroSMStepItemController( LSharpBehavior behavior )
        {
            mBehaviour = behavior;
            mGrid      = mBehaviour.GetGrid( "StrengthenMasterStepItemGird" );
            mPreLabelObj    = mBehaviour.GetCtrl( "StrengthenMasterStepItemValueItemDes_label" );
            // The template stays hidden; Refresh activates each clone one at a time.
            mPreLabelObj.gameObject.SetActive( false );
            mTitleDesLabel  = mBehaviour.GetLabel( "StrengthenMasterStepItemTitleLabel" );
            mTitleLevelLabel = mBehaviour.GetLabel( "StrengthenMasterStepItemTitleLevelLabel" );
            mTitleDesLabel.text = LanguageManager.GetInstance().GetText( "strengthen_Master" );
        }

        public static HeroSMStepItemController Create( GameObject parent , GameObject preItem )
        {
            var itemObj = NGUITools.AddChild(parent, preItem);
            HeroSMStepItemController controller = BaseBehavior.GetControllerObj<HeroSMStepItemController>( itemObj );
            return controller;
        }

        public void Refresh( Dictionary<string , string> propMaps , string levelStr , string colorStr )
        {
            mTitleLevelLabel.text = levelStr;
            BJUtility.PurgeChildren( mGrid.gameObject );
            foreach ( var prop in propMaps )
            {
                var labelObj = NGUITools.AddChild( mGrid.gameObject , mPreLabelObj );
                labelObj.GetComponent<UILabel>().text = BattleProp.GetPropName( prop.Key );
                // The value label is found by name under each clone. It shows "+" followed by the
                // map value, wrapped in the given color by SMColor.
                labelObj.transform.Find( "StrengthenMasterStepItemValue_label" ).GetComponent<UILabel>().text = SMColor.SetColor( colorStr , "+" + prop.Value );
                labelObj.SetActive( true );
            }
            // The block is shown only after its rows are built.
            mBehaviour.gameObject.SetActive( true );
        }

        public void OnDestroy()
        {
            
        }
    }
}
