/*
 * Fills one friend row in the write-mail list. InitStart finds the row's widgets by name. Init
 * copies a FriendInfo into them and keeps the friend's uid as text in mGpid, and OnSelect flips
 * the select marker.
 */
using UnityEngine;

namespace Base
{
    public class WriteMailFriendItemController
    {
        public UISprite         iconReplace;        //头像
        public BJLanguageTextPair lvLabel;          //等级
        public UILabel nameLabel;                   //姓名

        public UILabel          mVipLeveLLab;       //vip等级

        public BJLanguageTextPair          lastLoginLabel;     //最后一次的登录时间
        public BJLanguageTextPair          fightPowerLabel;    //战斗力
        /// <summary>
        /// The friend's uid as a string. WriteMailController compares it with the entries of
        /// mToGpidList and with the gpid passed to RefreshFriendList.
        /// </summary>
        public string                           mGpid;
        public GameObject                       mSelectObj;              //点击选择
        public GameObject                       mUnSelectObj;              //未选中

        private LSharpBehavior behavior_;

        public WriteMailFriendItemController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;

            InitStart();
        }

        public void InitStart()
        {
            mSelectObj = behavior_.GetCtrl("select");
            mUnSelectObj = behavior_.GetCtrl("unselect");
            mVipLeveLLab         = behavior_.GetLabel("vip_level_lab");
            iconReplace             = behavior_.GetSprite("mail_icon_repalce");
            lvLabel                 = behavior_.GetTextPair("player_level_label");
            nameLabel         = behavior_.GetLabel("friend_name_label");
            lastLoginLabel          = behavior_.GetTextPair("time_of_final_login");
            fightPowerLabel         = behavior_.GetTextPair("fighting_capacity");
        }

        public void Init(FriendInfo friendInfo)
        {
            // Only the unselected marker is switched on here; the select marker keeps its prefab
            // state until OnSelect flips it.
            mUnSelectObj.SetActive(true); 
            
            // The icon id is used directly as the sprite name.
            iconReplace.spriteName = friendInfo.iconId.ToString();            
            mGpid               = friendInfo.uid.ToString();
            lvLabel.label.text = friendInfo.level.ToString();
            mVipLeveLLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"), friendInfo.mVipLevel);

            nameLabel.text                   = friendInfo.nickName;
            
            // The last-login text comes from GuildManager's formatter for fromLastUpdateTime.
            lastLoginLabel.label.text = GuildManager.GetInstance().GetLastUpTime(friendInfo.fromLastUpdateTime);
            
            fightPowerLabel.Refresh(friendInfo.fightPower.ToString());
        }

        public void OnSelect(GameObject go)
        {
            // Only mSelectObj flips; mUnSelectObj stays active as Init left it.
            mSelectObj.SetActive(!mSelectObj.activeSelf);
        }
    }
}
