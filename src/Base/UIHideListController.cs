/*
 * The constructor reads the title label, the common_hidelist list and the title button from the
 * behavior. Init only forwards the item callback, total count and template to the list, and
 * gameObject exposes the common_hidelist_go root.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// A titled multi-column endless list; clicking the title hides or shows the list.
    /// </summary>
    public class UIHideListController
    {
        private LSharpBehavior mBehavior;
        private GameObject mRootObj;
        private UIMultiEndlessList mMultiEndlessList;

        public UIHideListController(LSharpBehavior behavior, string titleKey, int rowCount)
        {
            mBehavior = behavior;
            mRootObj = mBehavior.GetCtrl("common_hidelist_go");
            // titleKey is resolved through GuildCommonFunc.GetLanguageString once, at
            // construction.
            mBehavior.GetLabel("common_hidelisttitle_label").text = GuildCommonFunc.GetLanguageString(titleKey);
            mMultiEndlessList = new UIMultiEndlessList(mBehavior, rowCount, "common_hidelist");
            UIEventListener.Get(mBehavior.GetCtrl("common_hidelisttitle_btn")).onClick = OnClickTitle;
        }

        public GameObject gameObject
        {
            get { return mRootObj; }
        }

        public void Init(SystemDelegate.InitItemDelegate onInitItem, int totalCount, GameObject preItem)
        {
            mMultiEndlessList.Init(onInitItem, totalCount, preItem);
        }

        private void OnClickTitle(GameObject go)
        {
            GameObject listObj = mMultiEndlessList.endlessList.gameObject;
            // Only the endless list's own object flips its active state; the title button stays
            // clickable.
            listObj.SetActive(!listObj.activeSelf);
        }
    }
}
