/*
 * One row of the bulk-sell panel for a single star grade. Init builds a HeroSellEquipBLL, takes
 * the list of owned equipment ids of that grade and shows its description. The sell button then
 * sends that same list through a SellEquipAction. If the list is empty, a localized weak tip
 * appears instead of a request.
 */
using UnityEngine;

namespace Base
{
    public class SellSomeEquipmentItemController
    {
        public UILabel starDesc;
        public GameObject sellBtn;

        private LSharpBehavior mBehavior;
        private HeroSellEquipBLL mSellBLL;
        private SystemDelegate.VoidDelegate mRefreshData;

        private int mStarIndex;

        public SellSomeEquipmentItemController( LSharpBehavior behavior )
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void ListenerEvent()
        {
            UIEventListener.Get( sellBtn ).onClick = OnSell;
        }

        private void InitModel()
        {
            starDesc = mBehavior.GetLabel( "SellSomeEquipment_StarPr_Label" );
            sellBtn  = mBehavior.GetCtrl( "SellSomeEquipment_SellBtnDownBg_Sprite" );
        }


        public static SellSomeEquipmentItemController Create( GameObject preObj , GameObject parent )
        {
            var itemObj = NGUITools.AddChild( parent , preObj );
            itemObj.SetActive( true );
            return BaseBehavior.GetControllerObj<SellSomeEquipmentItemController>( itemObj );
        }

        /// <summary>
        /// The id list is taken once, here, so equipment gained or lost after Init is not reflected
        /// until Init runs again.
        /// </summary>
        public void Init(int starIndex, SystemDelegate.VoidDelegate refreshData)
        {
            mRefreshData = refreshData;
            mSellBLL = new HeroSellEquipBLL();
            mSellBLL.Refresh( starIndex );
            mStarIndex = starIndex;
            RefreshInfo();
        }

        private void RefreshInfo()
        {
            starDesc.text = mSellBLL.GetDesc();
        }

        public void OnSell( GameObject go )
        {
            if ( IsNoneEquip() )
            {
                return;
            }
            // The panel's refresh delegate is passed on, so it runs only from the sell response
            // handler.
            SellEquipAction sellEquip = new SellEquipAction( mSellBLL.GetSellEquips() , mRefreshData );
            sellEquip.OnSellEquipment();
        }

        public bool IsNoneEquip()
        {
            // Returns true after showing the tip, which makes OnSell stop before any request is
            // built.
            if ( mSellBLL.IsNoneEquips() )
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip( LanguageManager.GetInstance().GetText( LanguageHeroInfoKey.null_StarSellEquipment_text.ToString() ) , true );
                return true;
            }
            return false;
        }
    }
}
