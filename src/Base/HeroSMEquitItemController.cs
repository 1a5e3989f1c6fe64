/*
 * Equipment icon of one suit slot on the strengthen-master screen. Refresh records the slot
 * category and builds a fresh HeroSuitBLL. RefreshItemIcon then reads the background sprite and
 * the currently dressed equipment for that slot and passes the equipment id to the inherited
 * ShowInfo.
 */
using UnityEngine ;
namespace Base
{
    /// <summary>
    /// 强化大师
    /// 套装的图标
    /// </summary>
    public class HeroSMEquitItemController : HeroEquipmentItemBaseController
    {
        private int mCategory;

        private HeroSuitBLL mSuitBLL;
        public UISprite equipBg;

        private LSharpBehavior mBehavior;
        public HeroSMEquitItemController( LSharpBehavior behavior )
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            // These fields are inherited from the base controller; they are bound here before any
            // ShowInfo call.
            iconMountChildWidget   = mBehavior.GetSprite( "HeroInfo_PutedEquipIcon" );
            equipBg                = mBehavior.GetSprite("HeroInfo_PutedEquipmentIcon_Sprite");
            starLabel              = mBehavior.GetLabel( "HeroInfo_PutedEquipmentStart_Obj" );
            intensifyLv            = mBehavior.GetLabel( "HeroInfo_PutedEquipmentIntensifyLv" );
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(mBehavior.gameObject).onClick = OnTipDetail;
        }

        public void Refresh( int suitPart )
        {
            mCategory = suitPart;
            mSuitBLL  = new HeroSuitBLL();
            RefreshItemIcon();
        }

        /// <summary>
        /// Public so the icon can be redrawn for the same slot, but it relies on Refresh having
        /// created mSuitBLL.
        /// </summary>
        public void RefreshItemIcon()
        {
            mSuitBLL.Refresh( mCategory );
            equipBg.spriteName = mSuitBLL.GetBgIcon();
            RefreshDressedEquip();
        }

        private void RefreshDressedEquip()
        {
            ShowInfo( mSuitBLL.GetCurDressedEquip( ).GetId( ), null );
        }

        public override void OnTipDetail( GameObject go )
        {
        }
    }
}
