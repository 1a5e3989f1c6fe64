/*
 * Fills the blacklist tab with one row per blocked player, reusing rows across calls through a
 * dictionary keyed by uid. Each Init draws the locally held list at once. If the manager's list
 * and dictionary differ in size, it also asks the server for a fresh list. When no rows exist, a
 * tip appears; it is created when first needed and reshown after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FriendBlackListTabController
    {
        private LSharpBehavior behavior_;
        public UIGrid container;
        public UIScrollView scrollView;
        private ListIsNullTipControl mTipControl;
        public GameObject preFriendItem;
        private FriendSearchTabController tabController_;

        private Dictionary<int, FriendSearchItemController> friendObjList_ = new Dictionary<int, FriendSearchItemController>();


        public FriendBlackListTabController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            container = behavior_.GetGrid("friend_blacklist_item_parent");
            scrollView = behavior_.GetCtrl("friend_blacklist_scoll_view").GetComponent<UIScrollView>();
            preFriendItem = behavior_.GetCtrl("pre_blacklist_friend_item_obj");
        }

        public void Init()
        {
            // The template row stays hidden; only the rows created from it appear in the grid.
            preFriendItem.SetActive(false);
            List<FriendInfo> blackList = FriendManager.GetInstance().GetFriendBackList();
            if (FriendManager.GetInstance().GetFriendBackListDic().Count != blackList.Count)
            {
                FriendManager.GetInstance().SendGetFriendBackListRequest();
            }
            // On the first fill every entry gets a row; a repeated uid still gets a row, but only
            // the first is kept in the dictionary.
            if (friendObjList_.Count <= 0)
            {
                foreach (FriendInfo info in blackList)
                {
                    FriendSearchItemController itemCon = FriendSearchItemController.Create(container.gameObject, preFriendItem, this, info);
                    if (!friendObjList_.ContainsKey(info.uid))
                    {
                        friendObjList_[info.uid] = itemCon;
                    }
                }
            }
            else
            {
                // Later fills add rows only for new uids and refresh existing rows in place with
                // the new info.
                for (int i = 0; i < blackList.Count; i++)
                {
                    FriendInfo info = blackList[i];
                    if (!friendObjList_.ContainsKey(info.uid))
                    {
                        FriendSearchItemController itemCon = FriendSearchItemController.Create(container.gameObject, preFriendItem, this, info);
                        friendObjList_[info.uid] = itemCon;
                    }
                    else
                    {
                        friendObjList_[info.uid].Init(info);
                    }
                }
            }
            // Asks the grid to lay out its children again so new rows are positioned.
            container.repositionNow = true;
            // This tests the number of rows held, not the list length.
            if (friendObjList_.Count <= 0)
            {
                if (mTipControl != null)
                {
                    mTipControl.ShowTip();
                }
                else
                {
                    string listNullText = LanguageManager.GetInstance().GetText(LanguageFriendKey.no_blacklist_tip.ToString());
                    mTipControl = ListIsNullTipControl.Create(listNullText, behavior_.gameObject, true);
                }
            }
        }
    }
}
