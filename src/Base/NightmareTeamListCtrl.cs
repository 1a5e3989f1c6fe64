/*
 * Shows a panel listing nightmare teams that the player can join, and lets the player reload the
 * list, create a team or buy more reward attempts. Create loads the panel prefab, gets the
 * controller bound to it and calls Init to store the config, story type and floor id. The
 * constructor has already hooked InitData to the end of the open animation, so the first team-list
 * request goes out only after the panel has opened. RefreshSelect builds the story id array and
 * sends the load request. OnLoadTeamListSuccess then fills mTeamInfos, which the endless list
 * reads back by row index through OnInitItem. The remaining-count label is reread from
 * NightmareManager on construction, on resume, on the broadcast refresh event and after a
 * successful purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Base{
    public class NightmareTeamListCtrl
    {
        private const string GUI_PATH = "NightmareTeamListPanel";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        /// <summary>
        /// Team data from the latest successful load. OnInitItem indexes into it, so it must hold
        /// at least as many entries as the count passed to endlessList.Init.
        /// </summary>
        private List<NightmareTeamInfo> mTeamInfos = new List<NightmareTeamInfo>();
        #region Init
        private UILabel titleLabel;
        private GameObject exitBtn;
        public UIEndlessList endlessList;
        public GameObject teamGrid;
        private GameObject teamItemObj;
        private GameObject refreshBtn;
        private UILabel refreshBtnLabel;
        private GameObject createBtn;
        private UILabel createBtnLabel;
        private NightmareTeamTopCtrl teamTopCtrl;
        private GameObject noTeamObj;
        private UILabel noTeamLabel;
        private UILabel mRemainCount;
        private GameObject mAddRemainBtn;
        #endregion
        
        public NightmareTeamListCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // mRoot drives the panel lifecycle: its open action triggers InitData, its OnResume
            // event refreshes the count, and End closes the panel.
            mRoot = mBehavior.GetComponent<UIComponent>();
            titleLabel = mBehavior.GetLabel("title_label");
            exitBtn = mBehavior.GetCtrl("exit_btn");
            endlessList = mBehavior.GetCtrl("team_content").GetComponent<UIEndlessList>();
            teamGrid = mBehavior.GetCtrl("team_grid");
            teamItemObj = mBehavior.GetCtrl("team_item_obj");
            refreshBtn = mBehavior.GetCtrl("refresh_btn");
            refreshBtnLabel = mBehavior.GetLabel("refresh_btn_label");
            createBtn = mBehavior.GetCtrl("create_btn");
            createBtnLabel = mBehavior.GetLabel("create_btn_label");
            // The top area has its own controller. InitData hands it RefreshSelect as the callback
            // for changing the story selection.
            teamTopCtrl = BaseBehavior.GetControllerObj<NightmareTeamTopCtrl>(mBehavior.GetCtrl("top_obj"));
            noTeamObj = mBehavior.GetCtrl("no_team_sprite_bg");
            noTeamLabel = mBehavior.GetLabel("no_team_list_lab");
            mRemainCount = mBehavior.GetLabel("remain_count_val");
            mAddRemainBtn = mBehavior.GetCtrl("add_remain_count_btn");
            // Fills the count right away, before the open animation has finished.
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
            UIEventListener.Get(exitBtn).onClick = ExitPanel;
            UIEventListener.Get(refreshBtn).onClick = OnRefreshList;
            UIEventListener.Get(createBtn).onClick = OnCreateTeam;
            UIEventListener.Get(mAddRemainBtn).onClick = OnAddCount;
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
            // OnDestroy removes this same listener, so the event name and method must stay
            // identical in both places.
            EventNotificationCenter.GetInstance().AddListener("refresh_nightnare_count", RefreshCount);
            // InitData reads mConfig and mType. These are set by the Init call in Create, which
            // runs right after construction and so before the open animation can finish.
            mRoot.openAction.onFinish.Add(new EventDelegate(InitData));
        }

        /// <summary>
        /// Callers should go through Create, because the constructor alone leaves mConfig unset and
        /// InitData would then have no floor to request.
        /// </summary>
        public static NightmareTeamListCtrl Create(NightmareConfig config)
        {
            GameObject resEntity = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NightmareTeamListCtrl ctrl = BaseBehavior.GetControllerObj<NightmareTeamListCtrl>(resEntity);
            ctrl.Init(config);
            return ctrl;
        }


        private void RefreshCount(){
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }

        private void OnResume(GameObject go){
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("refresh_nightnare_count", RefreshCount);
        }

        /// <summary>
        /// Compares the cost from GetBuyMoney with the player's stock of item 1002 before showing
        /// the confirmation dialog. For example, a cost of 50 with 30 held shows the shortage tip
        /// and stops, while a cost of 50 with 50 held opens the dialog, whose confirm calls Buy.
        /// </summary>
        private void OnAddCount(GameObject go){
            string content = LanguageManager.GetInstance().GetText("nightmare_buy_count_tip");
            int count = NightmareManager.GetInstance().GetBuyMoney();
            if(count > KnapsackManager.GetInstance().GetItemNum(1002)){
                WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(1002, true), true);
                return;
            }
            CostDialogController.Create(content, count, Buy, 1002).SetAutoClose(true);
        }
        /// <summary>
        /// Only sends the purchase request; the local counts change in OnBuySuccess.
        /// </summary>
        private void Buy(GameObject go){
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_BUY_COUNT, OnBuySuccess, OnBuyFail);
            SocketManager.GetInstance().Send(command);
        }
        private void OnBuySuccess(JsonValue json){
            // Both counts are raised by one locally rather than reread from the response, matching
            // the single purchase just confirmed.
            NightmareManager.GetInstance().RewardRemainCount ++;
            NightmareManager.GetInstance().BuyRewardCount ++;
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }
        private void OnBuyFail(JsonValue json){
            // Only status code 8946 produces a tip here; any other failure shows nothing from this
            // handler.
            if(json.Get("sc").GetInt() == 8946){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("nightmare_buy_count_vip_tip"), true);
            }
        }

        #region Init
        private NightmareConfig mConfig;
        private int mType;
        private int mFloorId;
        /// <summary>
        /// Stays false until RefreshSelect is called with true, so the first load from InitData
        /// requests only the single configured floor.
        /// </summary>
        private bool mIsTotal;
        private void Init(NightmareConfig config)
        {
            mConfig = config;
            mType = mConfig.GetStoryType();
            mFloorId = mConfig.GetStoryId();
        }
        private void InitData()
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("team_btn_label");
            refreshBtnLabel.text = LanguageManager.GetInstance().GetText("refresh_label");
            createBtnLabel.text = LanguageManager.GetInstance().GetText("create_team_label");
            noTeamLabel.text = LanguageManager.GetInstance().GetText("nightmare_no_team_and_create_one");
            // Passing RefreshSelect lets the top controller trigger reloads with a new type,
            // config and total flag.
            teamTopCtrl.CreateLeft(mConfig, RefreshSelect);
            RefreshSelect(mType, mConfig, mIsTotal);
        }

        /// <summary>
        /// Records the selection so that refresh and create reuse it, then builds the storyIds
        /// array. In total mode it adds each config of the type whose story id is not past the
        /// current story for its type and whose open level is at most the hero level. For example,
        /// with current story 3 and hero level 20, id 2 with open level 15 is added and id 4 is
        /// skipped. Otherwise only the one config's id is sent.
        /// </summary>
        private void RefreshSelect(int type, NightmareConfig config, bool isTotal){
            mType = type;
            mConfig = config;
            mIsTotal = isTotal;
            JsonValue arr = JsonValue.Array();
            if(isTotal){
                Dictionary<int, NightmareConfig> dic = NightmareManager.GetInstance().GetDicByType(mType);
                foreach(KeyValuePair<int, NightmareConfig> pair in dic){
                    if(pair.Value.GetStoryId() <= NightmareManager.GetInstance().GetCurStoryIdByType(pair.Value.GetStoryType()) && pair.Value.GetOpenLevel() <= HeroManager.GetInstance().GetLevel()){
                        arr.Add(pair.Value.GetStoryId());
                    }
                }
            }
            else{
                arr.Add(mConfig.GetStoryId());
            }
            // Failures go to the shared error tip helper; success rebuilds the list.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_LOAD_TEAM_LIST, OnLoadTeamListSuccess, NightmareErrorCodeHelper.OnTips);
            command.AddField("storyIds", arr);
            SocketManager.GetInstance().Send(command);
        }

        private void OnLoadTeamListSuccess(JsonValue json){
            JsonValue infos = json.Get("teamListInfo");
            // Hides the empty-state object and flattens its Y scale to 0, so the tween below can
            // grow it back to full size.
            noTeamObj.gameObject.SetActive(false);
            noTeamObj.transform.localScale = new Vector3(1.0f, 0f, 1.0f);
            // When the response carries no team list, the method returns before anything is
            // rebuilt, leaving mTeamInfos and the endless list as they were.
            if(infos.IsNull()||infos == null){
                return;
            }
            mTeamInfos.Clear();
            for(int i = 0; i < infos.GetLength(); i++){
                NightmareTeamInfo info = new NightmareTeamInfo(infos.Get(i));
                mTeamInfos.Add(info);
            }
            // With zero teams, the empty-state object is shown and its scale is tweened from
            // (1,0,1) to (1,1,1) over 0.3 seconds.
            if(mTeamInfos.Count <= 0){
                noTeamObj.gameObject.SetActive(true);
                HOTween.To(noTeamObj.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one)).Play();
            }
            // The row count is the JSON array length, which equals mTeamInfos.Count because one
            // info was added per element.
            endlessList.Init(OnInitItem, infos.GetLength(), teamItemObj);
        }
        /// <summary>
        /// Called by the endless list for each row it shows. It binds the row's controller to the
        /// team at that index and gives it OnClose, so that a successful join closes this panel.
        /// </summary>
        private void OnInitItem(GameObject go, int index){
            NightmareTeamInfo info = mTeamInfos[index];
            NightmareTeamListItemCtrl ctrl = BaseBehavior.GetControllerObj<NightmareTeamListItemCtrl>(go);
            ctrl.SetCloseCallBack(OnClose);
            ctrl.Init(info);
        }

        #endregion


        /// <summary>
        /// Resends the load with the last recorded type, config and total flag.
        /// </summary>
        public void OnRefreshList(GameObject obj)
        {
            RefreshSelect(mType, mConfig, mIsTotal);
        }

        public void OnCreateTeam(GameObject obj)
        {
            // Opens the creation panel for the current selection; this list panel stays open.
            NightmareCreateTeamCtrl.Create(mType, mConfig);
        }

        private void OnClose()
        {
            // Used as the item close callback: after a join opens the ready panel, this list is
            // ended.
            ExitPanel(null);
        }
        public void ExitPanel(GameObject obj = null)
        {
            mRoot.End();
        }
    }
}
