/*
 * Shows recommended players and name-search results in one pooled, scrollable grid. Both a server
 * recommendation list and a search reply flow into RefreshContent. RefreshContent reuses entries
 * from itemList by index, creates new ones from the template when the pool runs short and hides
 * the leftovers. The refresh button reloads recommendations. The search button sends the typed
 * name, and exact nickname matches are moved to the top of the results.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class FriendChatRecommendObjController
    {
        private const string OBJ_NAME = "friendChatPanel_recommend";
        private LSharpBehavior mBehavior;
        private GameObject searchBtn;
        private UILabel inputStr;
        private GameObject refreshBtn;
        private UILabel refreshBtnLabel;
        private UIScrollView scroller;
        private UIGrid itemGrid;
        private GameObject preItem;
        /// <summary>
        /// The number of pooled entries used in the current fill. It is reset to 0 by
        /// RefreshContent and increased by each GetOrCreateItem call.
        /// </summary>
        private int itemIndex;
        private List<FriendChatRecommendItemController> itemList = new List<FriendChatRecommendItemController>();


        public FriendChatRecommendObjController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            searchBtn = mBehavior.GetCtrl("search_btn");
            inputStr = mBehavior.GetLabel("search_friend_input");
            inputStr.text = LanguageManager.GetInstance().GetText("friend_input_search");
            refreshBtn = mBehavior.GetCtrl("refreshBtn");
            refreshBtnLabel = mBehavior.GetLabel("refreshBtnLabel");
            scroller = mBehavior.GetCtrl("recommendScroller").GetComponent<UIScrollView>();
            itemGrid = mBehavior.GetGrid("itemGrid");
            preItem = mBehavior.GetCtrl("recommendPreItem");
        }

        public static FriendChatRecommendObjController Create(GameObject parent, FriendChatPanelController parentCtrl)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME);
            NGUIUtility.SetParent(panelObj, parent);
            FriendChatRecommendObjController behavior = BaseBehavior.GetControllerObj<FriendChatRecommendObjController>(panelObj);
            behavior.Init(parentCtrl);
            return behavior;
        }

        /// <summary>
        /// inactiveSelfHide lets the grid skip hidden entries during Reposition. It is set before
        /// the first list load.
        /// </summary>
        private void Init(FriendChatPanelController parentCtrl)
        {
            itemGrid.inactiveSelfHide = true;
            refreshBtnLabel.text = LanguageManager.GetInstance().GetText("reflesh_guild_list");
            this.BindEvent();
            RefreshRecommendList(null);
            // Every child panel is placed one depth above the parent panel so this tab draws over
            // it.
            UIPanel[] panels = mBehavior.transform.GetComponentsInChildren<UIPanel>();
            foreach (UIPanel panel in panels)
            {
                panel.depth = parentCtrl.uiPanel.depth + 1;
            }
        }

        private void BindEvent()
        {
            UIEventListener.Get(searchBtn).onClick = OnSearch;
            UIEventListener.Get(refreshBtn).onClick = RefreshRecommendList;
        }

        /// <summary>
        /// The argument is ignored, so the method works both as a click handler and as a direct
        /// call with null.
        /// </summary>
        public void RefreshRecommendList(GameObject noUse)
        {
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_LOAD_PUSH_FRIEND_LIST, OnGetRecommendFriends);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(cmd);
        }
        public void OnGetRecommendFriends(JsonValue jsonData)
        {
            List<FriendInfo> list = FriendManager.ParseFriendList(jsonData.Get("friends"));
            RefreshContent(list);
        }

        private void OnSearch(GameObject noUse)
        {
            // An empty input sends nothing.
            if (inputStr.text == string.Empty)
            {
                return;
            }
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_SEARCH_FRIEND_BYNAME, OnSearchFriendMsg, OnSearchFail);
            cmd.AddField("name", inputStr.text);
            // The friend cap is passed as the result limit.
            cmd.AddField("topN", FriendManager.GetInstance().GetFriendMaxCount());
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// If pooled entries remain, the next one is reused and refilled. For example, with 3
        /// pooled entries and itemIndex 1, entry 1 is returned and itemIndex becomes 2.
        /// </summary>
        private FriendChatRecommendItemController GetOrCreateItem(FriendInfo info)
        {
            if (itemIndex < itemList.Count)
            {
                FriendChatRecommendItemController item = itemList[itemIndex++];
                item.Init(info);
                item.SetActive(true);
                return item;
            }

            // Increased here too, so itemIndex ends equal to itemList.Count after a new entry is
            // added.
            ++itemIndex;
            GameObject itemObj = NGUITools.AddChild(itemGrid.gameObject, preItem);
            itemObj.SetActive(true);
            FriendChatRecommendItemController itemCtrl = BaseBehavior.GetControllerObj<FriendChatRecommendItemController>(itemObj);
            itemCtrl.Init(info);
            // Only new entries get this delegate. Reused entries keep the one set when they were
            // created, which triggers a re-layout after an entry hides itself.
            itemCtrl.SetRemoveDelegate(() =>
            {
                itemGrid.Reposition();
                scroller.UpdatePosition();
            });
            itemList.Add(itemCtrl);

            return itemCtrl;
        }

        /// <summary>
        /// Hides the pooled entries past this fill. For example, with 5 pooled entries and 3
        /// results, entries 3 and 4 are hidden.
        /// </summary>
        private void DisableUselessObj()
        {
            for (int i = itemIndex; i < itemList.Count; ++i)
            {
                var itemBase = itemList[i];
                itemBase.SetActive(false);
            }
        }

        private void OnSearchFail(JsonValue json)
        {
            int errorCode = json.Get("sc").GetInt();
            if (errorCode == NetStatusCode.FRIEND_NO_FIND_BY_NAME)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_no_find_by_name.ToString()), true);
            }
            else if (errorCode == NetStatusCode.NO_LEVEL_TO_SEND || errorCode == NetStatusCode.BE_BLACK_LIST || errorCode == NetStatusCode.TARGET_IN_MY_BLACK_LIST || errorCode == NetStatusCode.NO_LEVEL_TO_ADD)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + errorCode), true);
            }
        }

        private void OnSearchFriendMsg(JsonValue json)
        {
            JsonValue infos = json.Get("friends");
            // A null "friends" value counts as no match and leaves the current list unchanged.
            if (infos.IsNull())  //没有找到
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_no_find_by_name.ToString()), true);
                return;
            }

            List<FriendInfo> list = new List<FriendInfo>();
            for (int i = 0; i < infos.GetLength(); ++i)
            {
                list.Add(new FriendInfo(infos.Get(i)));
            }

            // Each exact nickname match is moved to index 0, so if several match, the last one
            // found ends up first. For example, with the input "C", [A, C, B] becomes [C, A, B].
            for (int i = 0; i < list.Count; ++i)  //将用户名最匹配的玩家展示在第一个
            {
                if (inputStr.text.Equals(list[i].nickName))
                {
                    FriendInfo info = list[i];
                    list.RemoveAt(i);
                    list.Insert(0, info);
                }
            }
            RefreshContent(list);
        }

        /// <summary>
        /// Entries are refilled from index 0, extra pooled entries are hidden, and then the grid is
        /// re-laid out and the scroll reset to its start.
        /// </summary>
        private void RefreshContent(List<FriendInfo> list)
        {
            itemIndex = 0;
            foreach (FriendInfo info in list)
            {
                GetOrCreateItem(info);
            }
            DisableUselessObj();
            itemGrid.Reposition();
            scroller.ResetPosition();
        }

    }
}
