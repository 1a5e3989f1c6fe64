/*
 * Controls the friend-search tab: requests recommended players, lists those who are not already
 * friends, and searches by name. Init does its work only on the first call, storing the
 * FriendInfoController and starting the first load; the refresh button repeats that load. While
 * the recommend request is pending the owner's tabs are disabled, and either reply enables them
 * again. Search results put an exact nickname match first, and both paths build rows through
 * RefreshFriendList.
 */
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class FriendSearchTabController 
    {
        public UIGrid container;
        public UIScrollView scrollView;
        public FriendInfoController infoController_;
        public GameObject preFriendItem;
        public BJLanguageTextPair friendRecommendBtnLabel;
        public string searchInput;
        public GameObject searchBtn;
        public GameObject refreshListBtn;
        private ListIsNullTipControl mTipControl;


        //好友推荐列表
        private List<FriendSearchItemController> friendObjList_ = new List<FriendSearchItemController>();

        private LSharpBehavior behavior_;

        public FriendSearchTabController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            container = behavior_.GetGrid("friend_search_grid");
            scrollView = behavior_.GetCtrl("friend_search_scroll_view").GetComponent<UIScrollView>();
            preFriendItem = behavior_.GetCtrl("pre_search_friend_item_obj");
            friendRecommendBtnLabel = behavior_.GetTextPair("refresh_friend_list");
            searchBtn = behavior_.GetCtrl("search_btn");
            refreshListBtn = behavior_.GetCtrl("refresh_list_btn");
            UIEventListener.Get(refreshListBtn).onClick = OnPostEnabled;
        }
        /// <summary>
        /// Makes Init run its body once; later calls return without reloading.
        /// </summary>
        private bool isRefresh_ = true;
        public void Init(FriendInfoController infoController)
        {
            if (isRefresh_)
            {
                isRefresh_ = false;
                infoController_ = infoController;
                preFriendItem.SetActive(false);
                friendRecommendBtnLabel.Refresh();
                // Passes null because the handler does not use the clicked object.
                OnPostEnabled(null);
            }
        }

        public void OnPostEnabled(GameObject go)
        {
            // The grid is emptied before the request; new rows appear only when the reply arrives.
            BJUtility.ClearChild(container.gameObject);
            OnRequestRecommend();
        }

        private void OnRequestRecommend()
        {
             // Tabs stay disabled until a reply; the success and failure handlers both enable them
             // again.
             infoController_.EnableTab(false);
             SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOAD_PUSH_FRIEND_LIST, OnGetRecommendFriends, OnGetRecommendFriendsFail);
             command.AddField("gpId", PlayerInfo.GetInstance().GetGpId()); 
             SocketManager.GetInstance().Send(command);
         }

        private void OnGetRecommendFriends(JsonValue json)
        {
           List<FriendInfo> recommendList = FriendManager.ParseFriendList(json.Get("friends"));
           RefreshFriendList(recommendList);
           infoController_.EnableTab(true);
        }

        private void OnGetRecommendFriendsFail(JsonValue json)
        {
           infoController_.EnableTab(true);
        }

        private void RefreshFriendList(List<FriendInfo> recommendList)
        {
            foreach (FriendInfo info in recommendList)
            {
                // Players who are already friends get no row, e.g. 5 recommendations including 2
                // friends give 3 rows.
                if (FriendManager.GetInstance().IsFrienByGpid(info.uid))
                {
                    continue;
                }
                FriendSearchItemController controller = FriendSearchItemController.Create(container.gameObject, preFriendItem, this, info);
                friendObjList_.Add(controller);
            }
            container.repositionNow = true;
            // Updates the scroll view for the new content after the grid relayout is requested.
            scrollView.UpdatePosition();
        }

        #region Player operation with friend recommend.
        public void OnSearch(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SEARCH_FRIEND_BYNAME, OnSearchFriendMsg, OnSearchFail);
            command.AddField("name", searchInput);
            // The result count is capped at the friend max count.
            command.AddField("topN", FriendManager.GetInstance().GetFriendMaxCount());
            SocketManager.GetInstance().Send(command);
        }

        private bool CheckInput()
        {
            return true;
        }

        private void OnSearchFail(JsonValue json)
        {
            // Only FRIEND_NO_FIND_BY_NAME shows a tip; other failure codes are silent.
            int sc = json.Get("sc").GetInt();
            if (sc == NetStatusCode.FRIEND_NO_FIND_BY_NAME)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_no_find_by_name.ToString()), true);
            }
        }

        private void OnSearchFriendMsg(JsonValue json)
        {
            JsonValue jsonData = json.Get("friends");
            // A null "friends" field is treated as no match found.
            if (jsonData.IsNull())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_no_find_by_name.ToString()), true);
                return;
            }

            List<FriendInfo> recommendList = new List<FriendInfo>();
            for (int i = 0; i < jsonData.GetLength(); i++)
            {
                recommendList.Add(new FriendInfo(jsonData.Get(i)));
            }

            // searchInput must be set and compares exactly, case included: results Ann, Bob, Bo
            // searched as "Bo" match at index 2, which moves to the front, giving Bo, Ann, Bob.
            for (int i = 0; i < recommendList.Count; i++)
            {
                if (searchInput.Equals(recommendList[i].nickName))
                {
                    FriendInfo info = recommendList[i];
                    recommendList.RemoveAt(i);
                    recommendList.Insert(0, info);
                }
            }


            // The grid is cleared only after a successful reply, so a failed search keeps the
            // previous rows.
            BJUtility.ClearChild(container.gameObject);
            RefreshFriendList(recommendList);
        }

        #endregion
        public void AddFriendFinish(FriendSearchItemController itemController)
        {
            // Null is ignored; List.Remove simply returns false when the row is not in the list.
            if (itemController != null)
            {
                friendObjList_.Remove(itemController);
            }
        }
    }
}
