/*
 * GuildActivityInfo holds one activity entry's title key, button key and optional description.
 * GuildActivityItemController binds one cloned item view to such an info. Create clones the
 * template under the parent and activates it. Init then calls Refresh, names the join button and
 * hooks its click. Refresh shows either the join button or a required-level tip. RefreshBtnKey and
 * RefreshDesc change both the label and the stored info, so later click handling reads the new
 * keys.
 */
using UnityEngine;
using System;
namespace Base
{
    /// <summary>
    /// 工会活动节点小节点信息
    /// </summary>
    public class GuildActivityInfo
    {
        /// <summary>
        /// 活动名称，以语言包Key显示
        /// </summary>
        private string mActivityTitleKey;
        /// <summary>
        /// 描述
        /// </summary>
        private string mDesc;
        /// <summary>
        /// 按钮名称
        /// </summary>
        private string mBtnTitleKey;

        /// <summary>
        /// des defaults to an empty string, which makes Refresh hide the top tip label.
        /// </summary>
        public GuildActivityInfo(string activityTitKey, string bnttitkey, string des = "")
        {
            this.mActivityTitleKey = activityTitKey;
            this.mDesc = des;
            this.mBtnTitleKey = bnttitkey;
        }

        public string activityTitlekey
        {
            get
            {
                return mActivityTitleKey;
            }
        }

        /// <summary>
        /// 活动的描述
        /// </summary>
        public string desc
        {
            get
            {
                return mDesc;
            }
            set
            {
                mDesc = value;
            }
        }
        /// <summary>
        /// 活动按钮的文本
        /// </summary>
        public string btnTitleKey
        {
            get
            {
                return mBtnTitleKey;
            }
            set
            {
                mBtnTitleKey = value;
            }
        }
    }

    /// <summary>
    /// 工会活动按钮
    /// </summary>
    public class GuildActivityItemController
    {
        LSharpBehavior mBehavior;
        #region UIView Part
        UILabel mDescLabel;
        GameObject mJoinBtn;
        UILabel mJoinBtnTitle;
        UILabel mOpenLvTip;

        /// <summary>
        /// Invoked with this item when the join button is clicked. Callers add handlers with +=,
        /// and nothing is invoked while it is null.
        /// </summary>
        public System.Action<GuildActivityItemController> onClick;

        string mDescKey;
        UILabel mTopTipLabel;
        private GuildActivityInfo mGuildActivityInfo;
        #endregion
        public GuildActivityItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mDescLabel = mBehavior.GetLabel("guild_activityitemdesc_label");
            mJoinBtn = mBehavior.GetCtrl("guild_activityitemjoin_btn");
            mOpenLvTip = this.mBehavior.GetLabel("guild_activityitemtip_label");
            mTopTipLabel = this.mBehavior.GetLabel("guild_activityitemtoptip_label");
            mJoinBtnTitle = mBehavior.GetLabel("guild_activityitemjointitle_label");
        }


        public static GuildActivityItemController Create(GameObject parent, GameObject preItem,
            GuildActivityInfo activityInfo)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);
            // The clone is activated because the activity panel keeps the template itself
            // inactive.
            go.SetActive(true);
            var ctr = BaseBehavior.GetControllerObj<GuildActivityItemController>(go);
            ctr.Init(activityInfo);
            return ctr;
        }

        public GuildActivityInfo guildActivityInfo
        {
            get
            {
                return mGuildActivityInfo;
            }
        }

        private void Init(GuildActivityInfo activityInfo)
        {
            Refresh(activityInfo);
            // Each cloned button gets a name derived from its title key, so buttons in the same
            // grid are named differently.
            mJoinBtn.name = activityInfo.activityTitlekey + "_btn";
            UIEventListener.Get(mJoinBtn).onClick = OnJoinBtn;
        }



        public void Refresh(GuildActivityInfo activityInfo)
        {
            // The same info object is stored, not a copy. RefreshBtnKey and RefreshDesc later
            // change this object, and OnGuildBossClick reads it.
            mGuildActivityInfo = activityInfo;
            this.mDescKey = activityInfo.activityTitlekey;
            this.mDescLabel.text = LanguageManager.GetInstance().GetText(this.mDescKey);
            // Refresh only ever hides the top tip. Only RefreshDesc turns it back on.
            if (string.IsNullOrEmpty(mGuildActivityInfo.desc))
            {
                this.mTopTipLabel.gameObject.SetActive(false);
            }
            else
            {
                this.mTopTipLabel.text = this.mGuildActivityInfo.desc;
            }
            //假如工会等级还没有开启 等级和描述面板
            int reqLv = GuildCommonFunc.IsActivityOpened(mGuildActivityInfo.activityTitlekey);
            if (reqLv == 0)
            {
                this.mOpenLvTip.gameObject.SetActive(false);
                mJoinBtn.SetActive(true);
                mJoinBtnTitle.text = GuildCommonFunc.GetLanguageString(mGuildActivityInfo.btnTitleKey);
            }
            else
            {
                this.mOpenLvTip.gameObject.SetActive(true);
                mJoinBtn.SetActive(false);
                //需要等级达到
                mOpenLvTip.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_guild) + GuildCommonFunc.GetTextFromKeyArgs(GuildLanguageString.GetInstance().guild_function_condition,""+reqLv);
            }
        }

        /// <summary>
        /// 刷新按钮文本，工会Boss会用到
        /// </summary>
        /// <param name="key"></param>
        public void RefreshBtnKey(string key)
        {
            mJoinBtnTitle.text = GuildCommonFunc.GetLanguageString(key);
            // The key is stored as well as shown, because the boss click logic branches on this
            // stored key.
            mGuildActivityInfo.btnTitleKey = key;
        }

        /// <summary>
        /// 刷新描述信息
        /// </summary>
        /// <param name="desc"></param>
        public void RefreshDesc(string desc)
        {
            mTopTipLabel.gameObject.SetActive(true);
            mTopTipLabel.text = desc;
            mGuildActivityInfo.desc = desc;
        }


        private void OnJoinBtn(GameObject go)
        {
            if (onClick != null)
            {
                onClick.Invoke(this);
            }
        }

    }
}
