/*
 * Controls one row in the invite list. It fills the name, VIP, fight-power, level and icon fields
 * from a FriendInfo. When the row is clicked, it hands its own root GameObject to the callback it
 * was given. Create clones and parents the template, then Init stores the info and callback, so
 * GetFriendInfo and OnSelect work only after Create. SetSelected only toggles the highlight; the
 * caller keeps track of which rows count as selected.
 */
using UnityEngine;

namespace Base
{
    public class NightmareFriendItemCtrl
    {
        private LSharpBehavior mBehavior;
        private UILabel nameLab;
        private UILabel vipLab;
        private UILabel battleSwordLab;
        private UILabel battleSwordValue;
        private GameObject selectedObj;
        private UILabel levelLabel;
        private KnapsackIconView iconView;

        private FriendInfo info_;
        private SystemDelegate.GoDelegate callBack_;

        public NightmareFriendItemCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            vipLab = mBehavior.GetLabel("friend_vip_label");
            nameLab = mBehavior.GetLabel("friend_name_label");
            selectedObj = mBehavior.GetCtrl("friend_selected");
            battleSwordLab = mBehavior.GetLabel("friend_battle_sword_txt");
            battleSwordValue = mBehavior.GetLabel("friend_battle_sword_value");
            levelLabel = mBehavior.GetLabel("team_member_level");
            iconView = mBehavior.GetCtrl("icon_view").GetComponent<KnapsackIconView>();

            // The whole row is the click target. OnSelect forwards the row object rather than this
            // controller, so the receiver must look the controller up again from that object.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnSelect;
        }

        public static NightmareFriendItemCtrl Create(GameObject prefab, GameObject parent, FriendInfo info, SystemDelegate.GoDelegate callBack)
        {
            GameObject go = GameObject.Instantiate(prefab);
            // The clone copies the template's active state, so it is switched on here whatever
            // state the template has.
            go.SetActive(true);
            NGUIUtility.SetParent(go, parent);
            NightmareFriendItemCtrl c = go.GetControllerObj<NightmareFriendItemCtrl>();

            c.Init(info, callBack);
            return c;
        }

        private void Init(FriendInfo info, SystemDelegate.GoDelegate callBack)
        {
            info_ = info;
            callBack_ = callBack;
            vipLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"), info.mVipLevel);
            nameLab.text = info.nickName;
            battleSwordLab.text = LanguageManager.GetInstance().GetText("detail_player_fightting_label");
            battleSwordValue.text = info.fightPower.ToString();

            vipLab.text = string.Format(LanguageManager.GetInstance().GetText("base_vip_hui_yuan_label"), info.mVipLevel);
            battleSwordLab.text = string.Format(LanguageManager.GetInstance().GetText("player_bc_label"), info.fightPower);

            levelLabel.text = info_.level.ToString();

            iconView.Refresh(info_.iconId, false);
        }

        public void SetSelected(bool state)
        {
            selectedObj.SetActive(state);
        }

        public FriendInfo GetFriendInfo()
        {
            return info_;
        }

        public void OnSelect(GameObject go)
        {
            // A row created without a callback ignores clicks.
            if (callBack_ != null)
            {
                callBack_(mBehavior.gameObject);
            }
        }
    }
}
