/*
 * Bulk-sell panel with one row per equipment star grade. Create loads the panel prefab and
 * attaches it under the shared panel parent; Init then stores the caller's refresh callback and
 * builds the rows. A sale from any row calls SuccessSellEquip, which runs that callback and closes
 * the panel through its UIComponent.
 */
using UnityEngine;

namespace Base
{
    public class SellSomeEquipmentController
    {
        public GameObject item;
        public GameObject itemContain;
        public GameObject closeBtn;
        private BJLanguageTextPair mSellBtnPrLabel;

        private LSharpBehavior mBehavior;
        private SystemDelegate.VoidDelegate mRefreshSellCallBack;

        private UIComponent mRoot;

        public SellSomeEquipmentController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>( );
            mSellBtnPrLabel = mBehavior.GetTextPair("SellSomeEquipment_SellBtnPr_Label");
            item  = mBehavior.GetCtrl("SellSomeEquipment_Item_Obj");
            itemContain = mBehavior.GetCtrl("SellSomeEquipment_list_Grid");
            closeBtn    = mBehavior.GetCtrl("SellSomeEquipment_Close_Sprite");
            mSellBtnPrLabel.Refresh();
        }

        private void ListenerEvent()
        {
            UIEventListener.Get( closeBtn).onClick = OnClose;
        }

        public static SellSomeEquipmentController Create()
        {
            var panelObj = AssetBundleLoad.Instance.CreateGameObject( "PreSellSomeEquipment_Panel" );
            NGUIUtility.SetParent(panelObj, FindObjBJUtility.panelParent.gameObject);
            return BaseBehavior.GetControllerObj<SellSomeEquipmentController>( panelObj );
        }

        public void Init( SystemDelegate.VoidDelegate refreshData )
        {
            mRefreshSellCallBack = refreshData;
            InitSellItems();
        }

        private void InitSellItems()
        {
            // The template itself is hidden; each row's Create activates its own clone.
            item.SetActive( false );
            // Grades run from 1 to EquipmentMaxStar inclusive, so a maximum of 5 gives five rows.
            for ( var i = 1 ; i <= GlobalConfig.EquipmentMaxStar ; i++ )
            {
                SellSomeEquipmentItemController.Create( item , itemContain ).Init( i , SuccessSellEquip );
            }
            // Repositioned after all rows exist, so the grid lays them out in one pass.
            itemContain.GetComponent<UIGrid>().Reposition();
        }

        public void SuccessSellEquip()
        {
            if ( mRefreshSellCallBack != null )
            {
                mRefreshSellCallBack();
            }
            OnClose();
        }

        /// <summary>
        /// The default argument lets this serve both as the close button's click handler and as a
        /// direct call.
        /// </summary>
        public void OnClose( GameObject go = null )
        {
            mRoot.End();
        }
    }
}
