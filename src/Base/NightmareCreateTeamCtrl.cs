/*
 * Drives the create-team dialog for nightmare stages. The player scrolls centred lists to pick a
 * stage type, a floor and minimum and maximum levels, chooses who may see the team, then presses
 * create. The constructor looks up widgets and binds callbacks, and Create then fills the static
 * text and the visibility state through Init. The lists are built only when the open animation
 * finishes, through InitData. Drag-finish callbacks copy the centred item's name, an integer key,
 * into mType, mFloor and the level fields, and OnCreateTeam sends these to the server. On success
 * a world chat message advertising the team is posted and the ready panel replaces this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Base
{
    public class NightmareCreateTeamCtrl
    {
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UILabel titleLabel;

        private UILabel storyTitleLabel;//副本名称Title
        private UILabel floorTitleLabel;//层名称Title
        private UILabel levelTitleLabel;//等级Title

        private UICenterOnChild storyGrid;//副本grid
        private UICenterOnChild floorGrid;//层grid
        private UICenterOnChild minLevelGrid;//最低等级Grid
        private UICenterOnChild maxLevelGrid;//最高等级Grid

        private UILabel dragItemLabelObj;//grid内容Label
        private GameObject cancleBtnObj;//取消按钮
        private UILabel cancleBtnLabel;
        private GameObject createBtnObj;//创建按钮
        private UILabel createBtnLabel;
        private UILabel visibleLabel;
        private GameObject allVisibleBtn;//全部可见按钮
        private UILabel allVisibleBtnLabel;
        private GameObject allvisibleStateIcon;//全部可见图标
        private GameObject limitVisibleBtn;//部分可见
        private UILabel limitVisibleBtnLabel;
        private GameObject limitVisibleStateIcon;//部分可见图标

        /// <summary>
        /// Previous team's config, possibly null. When set, InitFloorList preselects the floor
        /// whose story id matches it instead of the first floor.
        /// </summary>
        private NightmareConfig mConfig;//上次组队的难度
        /// <summary>
        /// Sent as the visible field: 0 for everyone, 1 for friends and guild. The initializer
        /// value is replaced by 0 as soon as Init calls OnAllVisible.
        /// </summary>
        private int mVisible = 1;//创建组队是否可见。0、所有人。1、好友和公会

        private int mType;//创建组队类型id
        private int mFloor;//创建组队层数
        /// <summary>
        /// Both level limits stay 0 until the matching grid reports a finished drag, after which
        /// each holds the centred item's name parsed as an integer.
        /// </summary>
        private int mMinLevelLimit;//创建组队等级限制最小值
        private int mMaxLevelLimit;//创建组队等级限制最大值
        /// <summary>
        /// Gate checked by OnCreateTeam. It becomes true only when the max-level grid settles on
        /// the hero max level, and nothing in this class sets it back to false.
        /// </summary>
        private bool mIsCanCreateTeam;//是否满足创建队伍条件

        private ChatInfo mTempChatInfo;
        /// <summary>
        /// Allows only one chat send in flight: SendTo clears it and SendCallBack sets it again
        /// whatever the result.
        /// </summary>
        private bool isCanSend = true;

        private const string GUI_PATH = "NightmareCreateTeamPanel";

        public NightmareCreateTeamCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            titleLabel = mBehavior.GetLabel("create_team_title_label");

            storyTitleLabel = mBehavior.GetLabel("story_title_label");
            floorTitleLabel = mBehavior.GetLabel("floor_title_label");
            levelTitleLabel = mBehavior.GetLabel("level_title_label");

            storyGrid = mBehavior.GetCtrl("story_grid").GetComponent<UICenterOnChild>();
            floorGrid = mBehavior.GetCtrl("floor_grid").GetComponent<UICenterOnChild>();
            minLevelGrid = mBehavior.GetCtrl("min_level_grid").GetComponent<UICenterOnChild>();
            maxLevelGrid = mBehavior.GetCtrl("max_level_grid").GetComponent<UICenterOnChild>();
            dragItemLabelObj = mBehavior.GetLabel("drag_item_label");

            cancleBtnObj = mBehavior.GetCtrl("cancle_btn");
            cancleBtnLabel = mBehavior.GetLabel("cancle_btn_label");
            createBtnObj = mBehavior.GetCtrl("create_btn");
            createBtnLabel = mBehavior.GetLabel("create_btn_label");
            visibleLabel = mBehavior.GetLabel("visible_label");

            allVisibleBtn = mBehavior.GetCtrl("all_visible_Btn");
            allVisibleBtnLabel = mBehavior.GetLabel("all_visible_btn_label");
            allvisibleStateIcon = mBehavior.GetCtrl("all_see_state_icon");
            limitVisibleBtn = mBehavior.GetCtrl("limit_visible_Btn");
            limitVisibleBtnLabel = mBehavior.GetLabel("limit_visible_btn_label");
            limitVisibleStateIcon = mBehavior.GetCtrl("limit_see_state_icon");

            // Lists are built only after the open animation finishes, so InitData runs from here
            // rather than from Init.
            mRoot.openAction.onFinish.Add(new EventDelegate(InitData));

            BindFinish();
        }

        #region 静态方法 创建移除
        /// <summary>
        /// Loads the panel prefab and fetches the controller built for it, which runs the
        /// constructor, then fills text and state through Init. type is the stage type to
        /// preselect, and config may be null.
        /// </summary>
        public static NightmareCreateTeamCtrl Create(int type, NightmareConfig config)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NightmareCreateTeamCtrl ctrl = BaseBehavior.GetControllerObj<NightmareCreateTeamCtrl>(obj);
            ctrl.Init(type, config);
            return ctrl;
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 绑定拖动及按钮回调
        /// </summary>
        private void BindFinish()
        {
            // Each grid reports when a drag settles, and the handlers read the centred item's
            // GameObject name back as an integer.
            storyGrid.onFinished = OnStoryDragFinish;
            floorGrid.onFinished = OnFloorDragFinish;
            minLevelGrid.onFinished = OnMinLevelDragFinish;
            maxLevelGrid.onFinished = OnMaxLevelDragFinish;

            UIEventListener.Get(cancleBtnObj).onClick = OnCancle;
            UIEventListener.Get(createBtnObj).onClick = OnCreateTeam;
            UIEventListener.Get(allVisibleBtn).onClick = OnAllVisible;
            UIEventListener.Get(limitVisibleBtn).onClick = OnLimitVisible;

        }
        /// <summary>
        /// 初始化静态文字
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        private void Init(int type, NightmareConfig config)
        {
            mConfig = config;
            mType = type;
           
            titleLabel.text = LanguageManager.GetInstance().GetText("create_team_label");

            levelTitleLabel.text = LanguageManager.GetInstance().GetText("level_label");
            storyTitleLabel.text = LanguageManager.GetInstance().GetText("nightmare_story_name_label");
            floorTitleLabel.text = LanguageManager.GetInstance().GetText("nightmare_floor_name_label");

            cancleBtnLabel.text = LanguageManager.GetInstance().GetText("open_dialog_btn_close");
            createBtnLabel.text = LanguageManager.GetInstance().GetText("create_btn_label");
            visibleLabel.text = LanguageManager.GetInstance().GetText("can_visible_label");
            allVisibleBtnLabel.text = LanguageManager.GetInstance().GetText("message_permission_for_all");
            limitVisibleBtnLabel.text = LanguageManager.GetInstance().GetText("only_permission_friend_and_guild");

            // Starts every dialog on the everyone-visible option, overriding the field initializer
            // of 1.
            OnAllVisible();
        }
        #endregion

        private void InitData()
        {
            // Level lists come first, and InitStoryList also builds the floor list for the current
            // mType.
            InitLevelList();
            InitStoryList();
        }

        /// <summary>
        /// Stage types keyed by type id, each mapping floor keys to their config, as returned by
        /// NightmareManager.
        /// </summary>
        private Dictionary<int,Dictionary<int, NightmareConfig>> list;
        /// <summary>
        /// 加载全部副本名称Item
        /// </summary>
        private void InitStoryList()
        {
            // 加载静态数据
            list = NightmareManager.GetInstance().GetNightmareDic();
            Transform target = null;
            // The hidden template label is switched on only while cloning, so the copies start
            // active, and is switched off again afterwards.
            dragItemLabelObj.gameObject.SetActive(true);

            foreach (var item in list)
            {
                GameObject obj = GameObject.Instantiate(dragItemLabelObj.gameObject);
                // Remembers the entry for the preselected type so the grid can be centred on it
                // later. If no key matches, target stays null.
                if (item.Key == mType)
                {
                    target = obj.transform;
                }
                // The name carries the type id that OnStoryDragFinish parses back into mType.
                obj.name = item.Key.ToString();
                obj.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", item.Key));
                NGUIUtility.SetParent(obj, storyGrid.gameObject);
            }
            dragItemLabelObj.gameObject.SetActive(false);
            // repositionNow makes UIGrid lay out its new children on its next update, whereas the
            // floor and level grids call Reposition directly.
            storyGrid.GetComponent<UIGrid>().repositionNow = true;
            mBehavior.StartCoroutine(DelayCenterOn(storyGrid, target));
            // Floors are built only for the type chosen here. OnStoryDragFinish updates mType but
            // does not rebuild this list.
            InitFloorList(mType);
        }
        /// <summary>
        /// 加载全部副本层数
        /// </summary>
        private void InitFloorList(int type)
        {
            Transform target = null;
            Dictionary<int, NightmareConfig> floorList = NightmareManager.GetInstance().GetDicByType(type);
            dragItemLabelObj.gameObject.SetActive(true);
            foreach (var item in floorList)
            {
                GameObject obj = GameObject.Instantiate(dragItemLabelObj.gameObject);
                // With no previous config, the first floor in dictionary order is chosen, because
                // mFloor is no longer 0 after that. With a config, the floor whose story id equals
                // it is chosen, and a later match would overwrite an earlier one.
                if (mConfig == null && mFloor == 0)
                {
                    mFloor = item.Key;
                    target = obj.transform;
                }
                else if (mConfig != null && mConfig.GetStoryId() == item.Value.GetStoryId())
                {
                    mFloor = item.Key;
                    target = obj.transform;
                }
                // The name holds the floor key read back by OnFloorDragFinish, while the label
                // text comes from the config's story level.
                obj.name = item.Key.ToString();
                obj.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", item.Value.GetStoryLevel()));
                NGUIUtility.SetParent(obj, floorGrid.gameObject);
            }
            dragItemLabelObj.gameObject.SetActive(false);
            floorGrid.GetComponent<UIGrid>().Reposition();
            mBehavior.StartCoroutine(DelayCenterOn(floorGrid, target));
        }

        /// <summary>
        /// 加载最大等级限制Item
        /// </summary>
        private void InitLevelList()
        {
            // Both level lists run from 1 to the hero max level inclusive, one item per level.
            // With a max of 0 they stay empty.
            int maxLv = GlobalConfig.GetInstance().GetHeroMaxLv();
            Transform target = null;
            dragItemLabelObj.gameObject.SetActive(true);

            // The template's collider is halved in width before cloning, so level items get
            // narrower drag areas. Example: a width of 200 gives level items a width of 100, and
            // the template later returns to 200.
            Vector3 itemBoxSize = dragItemLabelObj.gameObject.GetComponent<BoxCollider>().size;
            itemBoxSize.x /= 2f;
            dragItemLabelObj.gameObject.GetComponent<BoxCollider>().size = itemBoxSize;
            for (int i = 1; i <= maxLv; i++)
            {
                GameObject obj = GameObject.Instantiate(dragItemLabelObj.gameObject);
                // The minimum grid centres on level 1.
                if (i == 1)
                {
                    target = obj.transform;
                }
                obj.name = i.ToString();
                obj.GetComponent<UILabel>().text = i.ToString();
                NGUIUtility.SetParent(obj, minLevelGrid.gameObject);
            }
            minLevelGrid.transform.GetComponent<UIGrid>().Reposition();
            mBehavior.StartCoroutine(DelayCenterOn(minLevelGrid, target));

            // target is reused here: the maximum grid centres on its last item, maxLv.
            for (int i = 1; i <= maxLv; i++)
            {
                GameObject obj = GameObject.Instantiate(dragItemLabelObj.gameObject);
                if (i == maxLv)
                {
                    target = obj.transform;
                }
                obj.name = i.ToString();
                obj.GetComponent<UILabel>().text = i.ToString();
                NGUIUtility.SetParent(obj, maxLevelGrid.gameObject);
            }
            maxLevelGrid.transform.GetComponent<UIGrid>().Reposition();
            mBehavior.StartCoroutine(DelayCenterOn(maxLevelGrid, target));

            // Undoes the halving so the story and floor items, cloned later from the same
            // template, keep its original collider.
            itemBoxSize.x *= 2f;
            dragItemLabelObj.gameObject.GetComponent<BoxCollider>().size = itemBoxSize;
            dragItemLabelObj.gameObject.SetActive(false);
        }

        /// <summary>
        /// 延时拖动goundGrid
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private IEnumerator DelayCenterOn(UICenterOnChild grid, Transform target)
        {
            // Waits 0.3 seconds so the grids have laid out their new children before centring.
            yield return new WaitForSeconds(0.3f);
            grid.CenterOn(target);
            // Only the story grid's items lose their colliders after centring, so only that list's
            // items stop receiving touch input. The floor and level items keep theirs.
            if (grid.Equals(storyGrid))
            {
                for (int i = 0; i < storyGrid.transform.childCount; i++)
                {
                    if (storyGrid.transform.GetChild(i).GetComponent<UnityEngine.BoxCollider>())
                    {
                        UnityEngine.BoxCollider.Destroy(storyGrid.transform.GetChild(i).GetComponent<UnityEngine.BoxCollider>());
                    }
                }
            }
        }

        /// <summary>
        /// 拖动结束回调
        /// </summary>
        private void OnStoryDragFinish()
        {
            Debug.Log("OnStoryDragFinish--------centerObj--------" + storyGrid.centeredObject);
            // The centred item's name is the type id set in InitStoryList.
            mType = int.Parse(storyGrid.centeredObject.gameObject.name);
        }

        /// <summary>
        /// 拖动结束回调
        /// </summary>
        private void OnFloorDragFinish()
        {
            Debug.Log("OnFloorDragFinish--------centerObj--------" + floorGrid.centeredObject);
            mFloor = int.Parse(floorGrid.centeredObject.gameObject.name);
        }

        /// <summary>
        /// 拖动结束回调
        /// </summary>
        private void OnMinLevelDragFinish()
        {
            Debug.Log("OnMinLevelDragFinish--------centerObj--------" + minLevelGrid.centeredObject);
            mMinLevelLimit = int.Parse(minLevelGrid.centeredObject.gameObject.name);
        }

        /// <summary>
        /// 拖动结束回调
        /// </summary>
        private void OnMaxLevelDragFinish()
        {
            Debug.Log("OnMaxLevelDragFinish--------centerObj--------" + maxLevelGrid.centeredObject);
            mMaxLevelLimit = int.Parse(maxLevelGrid.centeredObject.gameObject.name);
            // This is the only place the create gate opens, and only when the maximum settles
            // exactly on the hero max level.
            if(mMaxLevelLimit == GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                mIsCanCreateTeam = true;
            }
        }

        #region Btn回调

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="go"></param>
        private void OnCancle(GameObject go)
        {
            mRoot.End();
        }
        /// <summary>
        /// 创建队伍按钮
        /// </summary>
        /// <param name="go"></param>
        private void OnCreateTeam(GameObject go)
        {
            // Returns silently while the gate from OnMaxLevelDragFinish is still closed.
            if (!mIsCanCreateTeam)
            {
                return;
            }
            // Looks up the config for the chosen type and floor. The player's hero level must
            // reach its open level, otherwise a tip is shown and nothing is sent.
            NightmareConfig config = NightmareManager.GetInstance().GetLevelConfig(mType, mFloor);
            if (config.GetOpenLevel() > HeroManager.GetInstance().GetLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_player_level"), true);
                return;
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_CREATE_TEAM, OnCreateSuccess, NightmareErrorCodeHelper.OnTips);
            command.AddField("storyId", config.GetStoryId());
            command.AddField("levelMin", mMinLevelLimit);
            command.AddField("levelMax", mMaxLevelLimit);
            command.AddField("visible", mVisible);
            // The choice is stored as the last team data before sending, so it is kept even if the
            // server rejects the request.
            NightmareManager.GetInstance().mLastTeamBattleData.storyId = config.GetStoryId();
            NightmareManager.GetInstance().mLastTeamBattleData.levelMin = mMinLevelLimit;
            NightmareManager.GetInstance().mLastTeamBattleData.levelMax = mMaxLevelLimit;
            NightmareManager.GetInstance().mLastTeamBattleData.visible = mVisible;
            SocketManager.GetInstance().Send(command);
        }
        private void OnCreateSuccess(JsonValue json)
        {
            JsonValue jsonData = json.Get("teamInfo");
            // When the reply has no teamInfo, no team is opened and the dialog stays up.
            if (jsonData.IsNull() || jsonData == null)
            {
                return;
            }
            // Marks team play, posts the advert to world chat, opens the ready panel with the new
            // team and closes this dialog.
            NightmareManager.GetInstance().isTeamBattle = true;
            NightmareTeamInfo info = new NightmareTeamInfo(jsonData);
            MsgContent(info);
            NightmareTeamReadyCtrl.Create(info);
            mRoot.End();
        }
        public void MsgContent(NightmareTeamInfo info)
        {
            ChatInfo message = new ChatInfo();
            message.SetTime(GameManager.GetInstance().GetCurrentTime());
            message.SetChatType(ChatType.World);
            message.SetFromName(PlayerInfo.GetInstance().GetName());
            message.SetFromGpId(PlayerInfo.GetInstance().GetGpId());
            message.SetFromIcon(PlayerInfo.GetInstance().GetIcon());

            // The content is a compact JSON object: t is 2, id is the team id and sd is the story
            // id.
            JsonValue js = new JsonValue();
            js.Add("t", 2);
            js.Add("id", info.teamId_);
            js.Add("sd", info.storyId_);
            message.SetContent(JsonUtility.ToString(js));
            SendTo(message);
        }
        public void SendTo(ChatInfo info)
        {
            // Drops the message if an earlier send is still waiting for its reply.
            if (!isCanSend)
            {
                return;
            }
            isCanSend = false;
            mTempChatInfo = info;
            // The same callback handles success and failure, so either reply path restores
            // isCanSend.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SEND_CHAT, SendCallBack, SendCallBack);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("chat", info.ToJson());
            SocketManager.GetInstance().Send(command);
        }

        private void SendCallBack(JsonValue jsonData)
        {
            // A status of 0 needs nothing. Any other code is shown through the chat_error_ text
            // key with that code appended.
            int sc = jsonData.Get("sc").GetInt();
            if (sc == 0)
            {
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + jsonData.Get("sc").GetString()), true);
            }
            isCanSend = true;
        }
        /// <summary>
        /// 全部可见
        /// </summary>
        /// <param name="go"></param>
        private void OnAllVisible(GameObject go=null)
        {
            // The tick icons mirror mVisible, and the two visibility handlers are the only places
            // that change it.
            mVisible = 0;
            allvisibleStateIcon.SetActive(true);
            limitVisibleStateIcon.SetActive(false);
        }
        /// <summary>
        /// 好友和公会可见
        /// </summary>
        /// <param name="go"></param>
        private void OnLimitVisible(GameObject go=null)
        {
            mVisible = 1;
            allvisibleStateIcon.SetActive(false);
            limitVisibleStateIcon.SetActive(true);
        }
        #endregion
    }
}
