/*
 * Guild search page with two lists. Show pages the rank list into an endless list: each request
 * asks for mAddCount entries from mFromId, appends the reply to mGuildSimpleList and re-inits the
 * endless list with the new total. The search button hides that endless list and fills a grid of
 * GuildItemController rows instead, from the recommend list when the input is empty and from a
 * name search otherwise. Every grid result destroys and rebuilds the rows, while a successful
 * apply removes only its own row.
 */
namespace Base
{
    using System.Collections.Generic;
    using UnityEngine;
    public class GuildSearchController
    {
        public GuildSearchController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mContainer_ = mBehavior.GetCtrl("guild_list_endlesslist").GetComponent<UIEndlessList>();
            mGameObject = mBehavior.GetCtrl("guild_search_obj");
            mContainer = mBehavior.GetCtrl("guild_container_grid").GetComponent<UIGrid>();
            mScrollView = mBehavior.GetCtrl("guild_search_scrollview").GetComponent<UIScrollView>();
            preGuildItem = mBehavior.GetCtrl("guild_item_go");
            findInput = mBehavior.GetUIInput("guild_find_input");

            guildCreateBtnLabel = mBehavior.GetTextPair("create_guild");

            mFindGuildBtn = mBehavior.GetCtrl("guild_findguild_btn");
            mCreateGuildBtn = mBehavior.GetCtrl("guild_createguild_btn");

            UIEventListener.Get(mFindGuildBtn).onClick = OnClickSearchGuild;
            UIEventListener.Get(mCreateGuildBtn).onClick = OnCreateGuildBtnDown;
        }
        /// <summary>
        /// Must be called to hide the template row and refresh the create button's text.
        /// </summary>
        public void Init()
        {
            preGuildItem.SetActive(false);
            guildCreateBtnLabel.Refresh();
        }

        public void Show()
        {
            BJDebug.Log("show search guild page");
            SendGetApplyGuildListCommand();
        }

        protected void SendGetApplyGuildListCommand()
        {
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_GUILD_RANK_LIST, OnGetApplyGuildList);
            cmd.AddField("start", mFromId);
            cmd.AddField("num", mAddCount);
            SocketManager.GetInstance().Send(cmd);
            // The offset advances when sending, not on reply. The first call sends start 0 and num
            // 200 and leaves mFromId at 200, so the next call sends start 200.
            mFromId += mAddCount;
        }

        protected void OnGetApplyGuildList(JsonValue json)
        {
            JsonValue ranksJson = json.Get("ranks");
            // Pages are appended, so the endless list count grows with each reply.
            mGuildSimpleList.AddRange(GuildManager.ParseGuildSimpleInfoList(ranksJson));
            ShowList();
        }

        public void GetGuildRecommendList()
        {
            GuildNetCommand cmd = new GuildNetCommand(mBehavior, NetProtocol.ON_LOAD_GUILD_RECOMMEND_LIST_INFO, OnGetListSuccess);
            cmd.SendCommand();
        }

        protected void OnGetListSuccess(JsonValue json)
        {
            List<GuildSimpleInfo> applyList = GuildManager.ParseGuildSimpleInfoList(json.Get("societys"));
            RefreshGuildList(applyList);
        }

        protected void CreateGuildMainPanel()
        {
            GuildMainPanelController.Create();
        }

        public void RefreshGuildList(List<GuildSimpleInfo> recommendList)
        {
            // Destroys every existing row before building the new ones; null entries are skipped.
            foreach (GuildItemController item in mGuildItemList)
            {
                if (item != null)
                {
                    item.Destory();
                }
            }
            mGuildItemList.Clear();

            foreach (GuildSimpleInfo simpleInfo in recommendList)
            {
                // Each row is created from the template under the grid and kept so it can be
                // destroyed later.
                GuildItemController controller = GuildItemController.Create(mContainer.gameObject, preGuildItem, simpleInfo);
                mGuildItemList.Add(controller);
            }
            
            // The grid is re-laid out first and then the scroll view is reset to the top of the
            // new layout.
            mContainer.Reposition();
            mScrollView.ResetPosition();
        }

        /// <summary>
        /// 点击“申请”返回的结果
        /// </summary>
        protected void OnApplyCallBack(GameObject obj)
        {
            // Only acts when the object exists and carries a GuildItemController.
            if (obj != null)
            {
                GuildItemController controller = BaseBehavior.GetControllerObj<GuildItemController>(obj);
                if (controller != null)
                {
                    OnSendApplyGuildSuccess(controller);
                }
            }
        }

        //申请成功以后从列表中移除 申请成功以后就不需要重新刷新列表了
        protected void OnSendApplyGuildSuccess(GuildItemController itemController)
        {
            // The row is removed from the list before it is destroyed, then the grid is re-laid
            // out without a new request.
            mGuildItemList.Remove(itemController);
            itemController.Destory();

            mContainer.Reposition();
            mScrollView.ResetPosition();
        }

        protected void OnCreateGuildBtnDown(GameObject go)
        {
            GuildCreatePanelController.Create();
        }

        protected void OnClickSearchGuild(GameObject go)
        {
            // The endless rank list is hidden before either branch runs.
            mContainer_.gameObject.SetActive(false);
            // Empty input shows the recommend list instead of searching by name.
            if (findInput.value.Length == 0)
            {
                GetGuildRecommendList();
                return;
            }

            GuildNetCommand cmd = new GuildNetCommand(mBehavior, NetProtocol.ON_SEARCH_GUILD_BYNAME, OnSearchGuildByName, OnSearchGuildByNameFail);
            // The name field is added to the underlying command before it is sent.
            NetCommand realCmd = cmd.GetCommand();
            realCmd.AddField("name", findInput.value);
            cmd.SendCommand();
        }
        protected void OnSearchGuildByName(JsonValue json)
        {
            JsonValue applyListJson = json.Get("societys");
            List<GuildSimpleInfo> applyList = GuildManager.ParseGuildSimpleInfoList(applyListJson);
            RefreshGuildList(applyList);
        }
        void ShowList()
        {
            int cnt = mGuildSimpleList.Count;
            // Skips the refresh if the endless list or the template was not found.
            if (mContainer_ != null && preGuildItem != null)
            {
                mContainer_.Init(OnInitItem, cnt, preGuildItem);
            }
        }
        protected void OnInitItem(GameObject go, int realIndex)
        {
            GuildItemController controller = BaseBehavior.GetControllerObj<GuildItemController>(go);
            controller.Init(mGuildSimpleList[realIndex], null);
        }

        protected void OnSearchGuildByNameFail(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().no_suck_guild), true);
        }
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected GameObject mGameObject;
        protected UIGrid mContainer;
        protected UIScrollView mScrollView;
        protected GameObject preGuildItem;
        protected UIEndlessList mContainer_;
        protected UIInput findInput;

        /// <summary>
        /// Starts at 0, so the first page begins at the top of the ranking.
        /// </summary>
        protected int mFromId;                                                                           // 从此id开始向后加载
        protected int mAddCount = 200;                                        // 每次加载的最大数量

        protected List<GuildItemController> mGuildItemList = new List<GuildItemController>();        // 界面中的条目
        public List<GuildSimpleInfo> mGuildSimpleList = new List<GuildSimpleInfo>();                // 本地的信息缓存

        protected BJLanguageTextPair guildCreateBtnLabel;
        protected GameObject mFindGuildBtn;
        protected GameObject mCreateGuildBtn;
    };
}
