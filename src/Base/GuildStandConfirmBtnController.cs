/*
 * Binds a confirm button and its title label, found by control names that can carry a subName
 * suffix, and forwards clicks to the replaceable actConfirmDown callback.
 */
using UnityEngine;

namespace Base
{
    public class GuildStandConfirmBtnController
    {
        protected LSharpBehavior mBehavior;
        protected BJLanguageTextPair mTitle;
        protected GameObject mBtn;
        public SystemDelegate.VoidDelegate actConfirmDown;

        public GuildStandConfirmBtnController(LSharpBehavior behavior, string titleKey, SystemDelegate.VoidDelegate onConfirm = null, string subName = "")
		{
            mBehavior = behavior;
            // subName goes into both control names, so "2" looks up
            // "guild_standconfirmtitle2_label" and "guild_standconfirm2_btn".
            mTitle = mBehavior.GetTextPair("guild_standconfirmtitle" + subName + "_label");
            mBtn = mBehavior.GetCtrl("guild_standconfirm" + subName + "_btn");

            this.RefreshTitle(titleKey);

            // The click handler reads actConfirmDown at click time, so assigning the public field
            // later still takes effect. A null onConfirm leaves it unset, and clicks then do
            // nothing.
            UIEventListener.Get(mBtn).onClick = this.OnConfirmDown;
            if (onConfirm != null)
            {
                this.actConfirmDown = onConfirm;
            }
		}

        public void RefreshTitle(string key, bool isKey = true)
        {
            if (isKey)
            {
                mTitle.key = key;
                mTitle.Refresh();
            }
            else {
                // Writing the label directly leaves mTitle.key unchanged, so titleKey still
                // reports the previous key.
                mTitle.label.text = key;
            }
        }

        public GameObject btnObj
        { 
            get {return mBtn; }
        }

        public string titleKey
        { 
            get { return mTitle.key; }
        }

        protected void OnConfirmDown(GameObject go)
        {
            if (this.actConfirmDown != null)
            {
                this.actConfirmDown();
            }
        }
    }
}
