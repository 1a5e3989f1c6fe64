/*
 * Controls the friend-request tab: one FriendRequestItemController per pending request from
 * FriendManager, plus agree-all, refuse-all and a limit settings panel. Init clears the grid and
 * the uid map and rebuilds both from the current request list, showing an empty-list tip when none
 * remain. Each row reports back through FriendOpFinish with its uid, which drops the entry and
 * rebuilds the whole tab through Init. The bulk buttons loop over the mapped rows and call the
 * same handlers a single click would.
 */
using System;
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class FriendRequestTabController 
    {
        public UIGrid container;
        public UIScrollView scrollView;
        public GameObject preFriendItem;
        public BJLanguageTextPair allAgreeLabel;
        public BJLanguageTextPair allRefuseLabel;
        public BJLanguageTextPair allLimitLabel;
        public GameObject requestAgreeAllBtn;
        public GameObject requestRefuseAllBtn;
        public GameObject limitAllBtn;
        private ListIsNullTipControl mTipControl;

        /// <summary>
        /// Keyed by uid; for a repeated uid the first row is kept here while the extra row is still
        /// placed in the grid.
        /// </summary>
        private Dictionary<int, FriendRequestItemController> friendObjList_ = new Dictionary<int, FriendRequestItemController>();//访问 拒绝 同意列表

        private FriendSearchTabController tabController_;

        private LSharpBehavior behavior_;
        public FriendRequestTabController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            container = behavior_.GetGrid("friend_request_grid");
            scrollView = behavior_.GetCtrl("friend_request_scroll_view").GetComponent<UIScrollView>();
            preFriendItem = behavior_.GetCtrl("pre_request_item_obj");
            allAgreeLabel = behavior_.GetTextPair("friend_all_agree"); 
            allRefuseLabel = behavior_.GetTextPair("friend_all_refuse"); 
            allLimitLabel = behavior_.GetTextPair("friend_all_limit"); 
            requestAgreeAllBtn = behavior_.GetCtrl("request_agree_all_btn");
            requestRefuseAllBtn = behavior_.GetCtrl("request_refuse_all_btn"); 
            limitAllBtn = behavior_.GetCtrl("request_limit_all_btn");

            UIEventListener.Get(requestAgreeAllBtn).onClick = OnAgreeAll;
            UIEventListener.Get(requestRefuseAllBtn).onClick = OnRefuseAll;
            UIEventListener.Get(limitAllBtn).onClick = OnLimitPanel;
        }

        private void OnLimitPanel(GameObject go)
        {
            FriendLimitController.Creat();
        }

        #region Init
        public void Init()
        {
            // Grid and map are cleared together so the rebuilt map matches the rows on screen.
            BJUtility.ClearChild(container.gameObject);
            friendObjList_.Clear();
            // The template stays hidden; each clone is activated below.
            preFriendItem.SetActive(false);
            allAgreeLabel.Refresh();
            allRefuseLabel.Refresh();
            allLimitLabel.Refresh();
            List<FriendInfo> friendRequestList = FriendManager.GetInstance().GetRequestFriendList();
            foreach (FriendInfo info in friendRequestList)
            {
                GameObject friendObj = UnityEngine.GameObject.Instantiate(preFriendItem);
                // Assigning transform.parent keeps world scale, so localScale is reset to one
                // under the grid.
                friendObj.transform.parent = container.gameObject.transform;
                friendObj.transform.localScale = Vector3.one;
                friendObj.SetActive(true);
                FriendRequestItemController controller = BaseBehavior.GetControllerObj<FriendRequestItemController>(friendObj);
                controller.Init(info, FriendOpFinish);
                if (!friendObjList_.ContainsKey(info.uid))
                {
                    friendObjList_[info.uid] = controller;
                }
            }
            container.repositionNow = true;

            // The tip is created once and reused on later empty rebuilds.
            if (friendObjList_.Count <= 0)
            {
                if (mTipControl != null)
                {
                    mTipControl.ShowTip();
                }
                else
                {
                    string tip = LanguageManager.GetInstance().GetText("no_friend_request_tip");
                    mTipControl = ListIsNullTipControl.Create(tip , behavior_.gameObject, true);
                }
            }
            
        }

        public void FriendOpFinish(int value)
        {
            // Uids no longer in the map are ignored, so a late or repeated callback does nothing.
            if (friendObjList_.ContainsKey(value))
            {
                friendObjList_.Remove(value);
                container.Reposition();
                // Rebuilds from FriendManager, which the row has already updated before calling
                // back.
                Init();
            }       
        }
        #endregion

        #region click
        public void OnAgreeAll(GameObject go)
        {
            // count starts at the local friend count and grows per agree sent: with 48 of 50 and 5
            // requests, 2 agrees go out, then the cap tip shows once and the loop stops.
            int maxCount = FriendManager.GetInstance().GetFriendMaxCount();
            int count = FriendManager.GetInstance().GetFriendCount();
            foreach (FriendRequestItemController controller in friendObjList_.Values)
            {
                if (count < maxCount)
                {
                    controller.OnAgree(go);
                    count++;
                }
                else
                { 
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
                    break;
                }
            }            
        }

        public void OnRefuseAll(GameObject go)
        {
            // Sends a refuse for every row; each success later calls FriendOpFinish, which
            // rebuilds the tab.
            foreach (FriendRequestItemController controller in friendObjList_.Values)
            {
                controller.OnRefuse(go);
            }
        }
 
 
        #endregion
    }

}
