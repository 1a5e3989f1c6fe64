/*
 * Controls one VIP level button. Init stores the level and a callback, shows the level number, and
 * dims the button unless it is the player's current level. A click then passes the stored level to
 * the callback. Init must run before any click because the handler invokes the callback directly.
 */
using UnityEngine;

namespace Base
{
    public class VIPLevelItemController
    {
        public GameObject vipBtn;
        public BJLanguageTextPair vipLevelLab;

        private SystemDelegate.IntDelegate callback_;
        private int vipLevel_;
        private LSharpBehavior behavior_;

        public VIPLevelItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitItemInfo();
        }

        private void InitItemInfo()
        {
            vipBtn = behavior_.GetCtrl("vip_level_item_bg_sprite");
            vipLevelLab = behavior_.GetTextPair("vip_detail_lv_btn");
            UIEventListener.Get(vipBtn).onClick = OnShowDetail;
        }

        public void Init(int vipLv, SystemDelegate.IntDelegate callback)
        {
            vipLevel_ = vipLv;
            callback_ = callback;
            vipLevelLab.Refresh(vipLv.ToString());
            RefreshButton();
        }

        private void RefreshButton()
        {
            // Only halves the default color's alpha to 0.5. The current level keeps its color, and
            // a later Init never restores full alpha on a dimmed button.
            if (vipLevel_ != VipManager.GetInstance().GetVipLevel())
            {
                Color color = vipBtn.GetComponent<UIButton>().defaultColor;
                color.a = 0.5f;
                vipBtn.GetComponent<UIButton>().defaultColor = color;
            }
        }

        public void OnShowDetail(GameObject go)
        {
            callback_(vipLevel_);
        }
    }
}
