/*
 * Fills one friend row with the friend's name, VIP text, level and icon. Tapping the row or its
 * button reports the friend's uid through the delegate given to Init.
 */
using UnityEngine;

namespace Base
{
    public class ProposeFriendItemCtr
    {
        LSharpBehavior mBehavior;

        UILabel nameLab;
        UILabel vipLab;
        GameObject mSelectBtn;
        UILabel levelLabel;

        KnapsackIconView iconView;

        FriendInfo info_;

        SystemDelegate.IntDelegate mDelegate;

        public ProposeFriendItemCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            vipLab = mBehavior.GetLabel("vip_level_lab");

            nameLab = mBehavior.GetLabel("friend_name_label");
            mSelectBtn = mBehavior.GetCtrl("SelectItemBtn");
            levelLabel = mBehavior.GetLabel("player_level_label");
            iconView = mBehavior.GetCtrl("icon_parent").GetComponent<KnapsackIconView>();

            // Both the whole row and its select button trigger the same selection.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnSelect;
            UIEventListener.Get(mSelectBtn).onClick = OnSelect;
        }

        public void Init(FriendInfo info, SystemDelegate.IntDelegate del)
        {
            info_ = info;
            mDelegate = del;

            vipLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"), info.mVipLevel);
            nameLab.text = info.nickName;

            // This replaces the text set above, so the VIP label ends up with the
            // base_vip_hui_yuan_label format.
            vipLab.text = string.Format(LanguageManager.GetInstance().GetText("base_vip_hui_yuan_label"), info.mVipLevel);
            levelLabel.text = info_.level.ToString();

            iconView.Refresh(info_.iconId, false);
        }

        /// <summary>
        /// Until Init has run, mDelegate is null and taps do nothing.
        /// </summary>
        void OnSelect(GameObject go)
        {
            if (mDelegate != null)
            {
                mDelegate(info_.uid);
            }
        }
    }
}
