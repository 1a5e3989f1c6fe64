/*
 * Wraps one chat row that holds two item views, one for the local player's messages and one for
 * everyone else's. Only the view that matches the sender is shown.
 */
using UnityEngine;

namespace Base
{
    public class PreChatItemCtr
    {
        LSharpBehavior mBehavior;
        string id_ = string.Empty;
        GameObject mOtherObj;
        GameObject mSelfObj;
        ChatItemController otherC_;
        ChatItemController selfC_;

        public PreChatItemCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mOtherObj = mBehavior.GetCtrl("otherItem");
            otherC_ = mOtherObj.GetControllerObj<ChatItemController>();
            mSelfObj = mBehavior.GetCtrl("selfItem");
            selfC_ = mSelfObj.GetControllerObj<ChatItemController>();
        }

        public GameObject gameObject
        {
            get { return mBehavior.gameObject; }
        }

        public string Id
        {
            get { return id_; }
        }

        public void RefreshData(ChatInfo c , ChatController ctr)
        {
            // Null data clears the id and hides both views, which leaves an empty row.
            if (c == null)
            {
                id_ = string.Empty;
                mOtherObj.SetActive(false);
                mSelfObj.SetActive(false);
                return;
            }
            id_ = c.GetID();

            gameObject.transform.localScale = Vector3.one;
            // The name falls as the message time rises. A time of 1,000,000,000 gives 2000000000,
            // and a later time gives a smaller number.
            gameObject.name = (3000000000 - c.GetTime()).ToString();
            // A sender gpId equal to the player's own selects the self view.
            if (c.GetFromGpId() == PlayerInfo.GetInstance().GetGpId())
            {
                mSelfObj.SetActive(true);
                mOtherObj.SetActive(false);
                selfC_.Refresh(c , ctr);
            }
            else
            {
                mOtherObj.SetActive(true);
                mSelfObj.SetActive(false);
                otherC_.Refresh(c , ctr);
            }
        }
    }
}
