/*
 * Drives the convoy map panel. The constructor caches the panel's widgets, wires click handlers
 * and a "rob_reward_notif" listener, then asks RobManager to load the map with Init as the
 * callback. Each load ends in ReFreshMap, which works out the player's own convoy state from their
 * RobInfo and toggles the go and reward buttons. It then redraws the map items, the texts and the
 * countdown, in that order, because RefreshText reads the state just set. Button handlers send
 * socket commands whose callbacks update RobManager counters and then either reload the map or
 * open follow-up panels; OnDestroy removes the listener the constructor added.
 */
using System;
using UnityEngine;

namespace Base
{
    public class RobController
    {
        /// <summary>
        /// States of the player's own convoy. The integer values are kept in mRobType and are also
        /// sent as the isSpeedUp field of the reward request, as 0 or 1.
        /// </summary>
        private enum RobType
        {
            rob_no_start=0 ,
            rob_start = 1,
            rob_compelete=2
        }

        private const short REQ_BEGIN_PILLAGE_CONVOY = 29100;

        private const short REQ_GET_PILLAGE_CONVOY_REWARD = 29105;

        private const short REQ_BUY_ROB_INFO = 29109;

        private LSharpBehavior mBehaviour;

        private const string GUI_PATH = "RobPanel";

        /// <summary>
        /// One slot per map position, filled from controls rob_map_player1 to rob_map_player30 into
        /// indices 0 to 29; RefreshItem clamps positions to this range.
        /// </summary>
        GameObject[] mRobMapItempanel = new GameObject[30];


        private UIComponent mRoot;

        private GameObject mRobMapItem;


        private UILabel mRobLabel;

        private UILabel mRobDownGoGetRewardLabel;

        private UILabel mRobMapStartLabel;

        private UILabel mRobMapEndLabel;

        private UILabel mRobDownGoNumLabel;

        private UILabel mRobDownFightNumLabel;

        private UILabel mRobDownGoLabel;

        private UILabel mRobDownFightLabel;

        private UILabel mRobDownRecordLabel;

        private UILabel mRobDownRefreshBtnLabel;

        private UILabel mRobTitleNameLabel;

        private UILabel mRobDownRefreshTimeLabel;



        private GameObject mRobDownFightAddBtn;

        private GameObject mRobDownGoBtn;

        private GameObject mRobDownGoGetRewardBtn;

        private GameObject mExitBtn;

        private GameObject mRobRecordBtn;

        private GameObject mRobIntroduceBtn;

        private GameObject mRobDownRefreshBtn;


        private UISprite mRobDownRewardTipSprite;


        private GameObject mRobDownGoNotifIcon;

        private RobInfo mMyRobInfo;


        /// <summary>
        /// Holds a RobType value cast to int. ReFreshMap sets it, and LoadRobRewardSuccess resets
        /// it to rob_no_start after a reward is collected.
        /// </summary>
        private int mRobType;

        /// <summary>
        /// Set by the refresh button and cleared by RefreshText, so the success tip shows once per
        /// manual refresh and never on the first load.
        /// </summary>
        private bool mIsRefresh;

        /// <summary>
        /// True while a buy-count request is in flight; a second send is blocked until the success
        /// or failure callback clears it.
        /// </summary>
        private bool mCanBuyFight;

        /// <summary>
        /// Seconds left on the countdown, taken from GetMyRobTime and lowered by one on each timer
        /// callback.
        /// </summary>
        private int mMytime;

        private Timer mTimer;

        private Camera mCamera;

        public RobController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;

            mRoot = mBehaviour.GetComponent<UIComponent>();

            mRobMapItem = mBehaviour.GetCtrl("rob_map_item");

            // Control names are 1-based while the array is 0-based, hence the i - 1.
            for (int i = 1; i <= 30; i++)
            {
                mRobMapItempanel[i - 1] = mBehaviour.GetCtrl("rob_map_player" + i);
            }
			
			mRobDownGoNotifIcon=mBehaviour.GetCtrl("rob_down_go_notif_icon");

            mRobLabel = mBehaviour.GetLabel("rob_down_label");

            mRobDownGoGetRewardLabel = mBehaviour.GetLabel("rob_down_go_get_reward_label");


            mRobMapStartLabel = mBehaviour.GetLabel("rob_map_start_label");

            mRobMapEndLabel = mBehaviour.GetLabel("rob_map_end_label");


            mRobDownGoNumLabel = mBehaviour.GetLabel("rob_down_go_num_label");

            mRobDownFightNumLabel = mBehaviour.GetLabel("rob_down_fight_num_label");

            mRobDownGoLabel = mBehaviour.GetLabel("rob_down_go_label");

            mRobDownFightLabel = mBehaviour.GetLabel("rob_down_fight_label");

            mRobDownRecordLabel = mBehaviour.GetLabel("rob_down_record_label");

            mRobDownRefreshBtnLabel = mBehaviour.GetLabel("rob_down_refresh_btn_label");

            mRobTitleNameLabel = mBehaviour.GetLabel("rob_title_name_label");

            mRobDownRefreshTimeLabel = mBehaviour.GetLabel("rob_down_refresh_time_label");



            mRobDownFightAddBtn = mBehaviour.GetCtrl("rob_down_fight_add_btn");

            mRobDownGoBtn = mBehaviour.GetCtrl("rob_down_go_btn");

            mExitBtn = mBehaviour.GetCtrl("rob_title_close_btn");

            mRobDownGoGetRewardBtn = mBehaviour.GetCtrl("rob_down_go_get_reward_btn");

            mRobRecordBtn = mBehaviour.GetCtrl("rob_down_record_btn");

            mRobIntroduceBtn = mBehaviour.GetCtrl("rob_up_introduce_btn");

            mRobDownRefreshBtn = mBehaviour.GetCtrl("rob_down_refresh_btn");


            mRobDownRewardTipSprite = mBehaviour.GetSprite("rob_down_reward_tip_sprite");


            // Both action buttons stay hidden until the first map load reaches ReFreshMap and
            // picks which one applies.
            mRobDownGoBtn.SetActive(false);
            mRobDownGoGetRewardBtn.SetActive(false);

            UIEventListener.Get(mRobDownGoBtn).onClick = OnRobDownGo;
            UIEventListener.Get(mRobDownGoGetRewardBtn).onClick = OnRobDownGoGetReward;
            UIEventListener.Get(mRobRecordBtn).onClick = OnRecord;
            UIEventListener.Get(mRobIntroduceBtn).onClick = OnIntroduce;

            UIEventListener.Get(mRobDownRefreshBtn).onClick = OnRobDownRefreshBtn;
			
			
			

            UIEventListener.Get(mRobDownFightAddBtn).onClick = OnDownFightAdd;

            UIEventListener.Get(mExitBtn).onClick = OnExit;

            // Lets other code show or hide the reward tip sprite while this panel exists;
            // OnDestroy removes it again.
            EventNotificationCenter.GetInstance().AddListener<bool>("rob_reward_notif", ShowRewardTip);

            // Init runs only once the map data has arrived, so all state-dependent UI waits for
            // this call.
            RobManager.GetInstance().SendLoadRobMapCommand(Init);
        }



        void OnDownFightAdd(GameObject go)
        {
            string tip = LanguageManager.GetInstance().GetText("rob_add_fight");
            int costMoney = RobManager.GetInstance().GetBuyPillageCountMoneyCost();
            // Currency id 1002 is passed to the cost dialog, and SendAddFightTime runs on
            // confirmation; the same id is checked in the knapsack before sending.
            CostDialogController.Create(tip, costMoney, SendAddFightTime, 1002).SetAutoClose(true);
        }

        /// <summary>
        /// Buys an extra pillage attempt with REQ_BUY_ROB_INFO. The failure lambda only clears the
        /// in-flight flag, while the success path also updates counts.
        /// </summary>
        void SendAddFightTime(GameObject go)
        {
            if (mCanBuyFight)
            {
                return;
            }

            mCanBuyFight = true;

            if (RobManager.GetInstance().GetPlayerPillageMaxCount() <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_fight_add_cant_buy"), true);
            }

            int costMoney = RobManager.GetInstance().GetBuyPillageCountMoneyCost();
            if (KnapsackManager.GetInstance().GetItemNum(1002) < costMoney)
            {

                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_fight_add_no_enought"), true);
            }

            SocketNetCommand socketNetCommand = new SocketNetCommand(REQ_BUY_ROB_INFO, LoadFightAddSuccess
                , (json) => { mCanBuyFight = false; });

            SocketManager.GetInstance().Send(socketNetCommand);
        }

        void LoadFightAddSuccess(JsonValue json)
        {
            mCanBuyFight = false;
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            // The bought count is stored before the label is built, so the label reads
            // RobManager's values after the update.
            RobManager.GetInstance().SetBoughtPillageCount(json.Get("boughtPillageCount").GetInt());
         
            mRobDownFightNumLabel.text = string.Format(LanguageManager.GetInstance().GetText("rob_down_fight_num_label"), RobManager.GetInstance().GetPillagedCountLast(), RobManager.GetInstance().GetPlayerPillageMaxCount());

        }


        void OnRecord(GameObject go)
        {

            RobRecordController.Create();

        }

        void OnIntroduce(GameObject go)
        {

            ArenaExplainController.Create(INTRODUCE_MOD.ROB_INTRODUCE);

        }



        /// <summary>
        /// Instantiates the RobPanel prefab and returns the RobController that BaseBehavior binds
        /// to that object.
        /// </summary>
        public static RobController Create()
        {

            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            RobController robController = BaseBehavior.GetControllerObj<RobController>(gameObject);

            return robController;
        }

        void ShowRewardTip(bool isShow)
        {
            mRobDownRewardTipSprite.gameObject.SetActive(isShow);
        }

        void Init()
        {
            ReFreshMap();
        }

        /// <summary>
        /// Used as the callback for every map reload after the first. With a needed time of 3600,
        /// timeGo 1200 gives rob_start, 3600 or more gives rob_compelete, and 0 gives rob_start or
        /// rob_no_start depending on GetIsRobGo. A negative timeGo matches no branch, so mRobType
        /// and the buttons keep their previous state.
        /// </summary>
        public void ReFreshMap()
        {
            mRobDownRewardTipSprite.gameObject.SetActive(RobManager.GetInstance().GetRobIsShowRewardTip());

            mMyRobInfo = RobManager.GetInstance().GetRobInfoByGpid(PlayerInfo.GetInstance().GetGpId());

            if (mMyRobInfo != null)
            {
                if (mMyRobInfo.GetTimeGo() > 0 && mMyRobInfo.GetTimeGo() < RobManager.GetInstance().GetConvoyOnceNeedTime())
                {

                    mRobType = (int)RobType.rob_start;
                    mRobDownGoBtn.SetActive(false);
                    mRobDownGoGetRewardBtn.SetActive(true);
                }
                else if (mMyRobInfo.GetTimeGo() >= RobManager.GetInstance().GetConvoyOnceNeedTime())
                {
                    mRobType = (int)RobType.rob_compelete;
                    mRobDownGoBtn.SetActive(false);
                    mRobDownGoGetRewardBtn.SetActive(true);
                }
                else if (mMyRobInfo.GetTimeGo() == 0 && RobManager.GetInstance().GetIsRobGo())
                {
                    mRobType = (int)RobType.rob_start;
                    mRobDownGoBtn.SetActive(false);
                    mRobDownGoGetRewardBtn.SetActive(true);
                }
                else if (mMyRobInfo.GetTimeGo() == 0 && !RobManager.GetInstance().GetIsRobGo())
                {
                    mRobType = (int)RobType.rob_no_start;
                    mRobDownGoBtn.SetActive(true);
                    mRobDownGoGetRewardBtn.SetActive(false);
                }
            }
            else
            {
                mRobDownGoBtn.SetActive(true);
                mRobDownGoGetRewardBtn.SetActive(false);
            }

            // RefreshText must run after mRobType is set above, since the reward label text
            // depends on it.
            RefreshItem();
            RefreshText();

            SetFullTime();
        }

        void RefreshText()
        {
            mRobLabel.text = LanguageManager.GetInstance().GetText("rob_down_label");

            // In rob_no_start neither branch runs, so the reward label keeps whatever text it last
            // had.
            if (mRobType == (int)RobType.rob_compelete)
            {
                mRobDownGoGetRewardLabel.text = LanguageManager.GetInstance().GetText("rob_down_go_get_reward_label");
            }
			else if (mRobType == (int)RobType.rob_start)
            {
              
                mRobDownGoGetRewardLabel.text = LanguageManager.GetInstance().GetText("rob_down_go_get_now_reward_label");
            }

            mRobMapStartLabel.text = LanguageManager.GetInstance().GetText("rob_map_start_label");

            mRobMapEndLabel.text = LanguageManager.GetInstance().GetText("rob_map_end_label");

            mRobDownGoLabel.text = LanguageManager.GetInstance().GetText("right_message_down_go_label");

            mRobDownFightLabel.text = LanguageManager.GetInstance().GetText("rob_down_fight_label");

            mRobDownRecordLabel.text = LanguageManager.GetInstance().GetText("rob_down_record_label");

            mRobDownRefreshBtnLabel.text = LanguageManager.GetInstance().GetText("rob_down_refresh_btn_label");

            mRobTitleNameLabel.text = LanguageManager.GetInstance().GetText("rob_title_name_label");

            // The first argument is the remaining convoy count, maximum minus used; for example,
            // maximum 3 and used 1 gives the arguments 2 and 3.
            mRobDownGoNumLabel.text = string.Format(LanguageManager.GetInstance().GetText("rob_down_go_num_label"),
               (RobManager.GetInstance().GetPlayerConvoyMaxCount()- RobManager.GetInstance().GetConvoyedCount()), RobManager.GetInstance().GetPlayerConvoyMaxCount());

            mRobDownFightNumLabel.text = string.Format(LanguageManager.GetInstance().GetText("rob_down_fight_num_label"), RobManager.GetInstance().GetPillagedCountLast(), RobManager.GetInstance().GetPlayerPillageMaxCount());
			
			// The go notification icon shows while at least one convoy remains.
			mRobDownGoNotifIcon.SetActive(RobManager.GetInstance().GetConvoyedCount()<RobManager.GetInstance().GetPlayerConvoyMaxCount());

            if (mIsRefresh)
            {
                mIsRefresh = false;
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_refresh_success"), true);
            }
        }



        /// <summary>
        /// Clears every slot, then creates one item per RobInfo in the slot for its position, so
        /// several entries can share a slot.
        /// </summary>
        void RefreshItem()
        {

            for (int i = 0; i < mRobMapItempanel.Length; i++)
            {
                BJUtility.ClearChild(mRobMapItempanel[i]);
            }

            int positionNow = 1;

            foreach (RobInfo info in RobManager.GetInstance().GetRobInfo().Values)
            {
                // Positions of 30 and above go to the last slot (29), zero and below go to slot 0,
                // and others map directly; for example 35 goes to 29, -2 to 0 and 12 to 12.
                if (info.GetPositionNow() >= 30)
                {
                    positionNow = 29;
                }
                else if (info.GetPositionNow() <= 0)
                {
                    positionNow = 0;
                }
                else
                {
                    positionNow = info.GetPositionNow();
                }


                RobItemController robItemController = RobItemController.Create(mRobMapItempanel[positionNow], mRobMapItem, info, this);



            }
        }

        /// <summary>
        /// Starts the countdown only when time remains. With 0 or less, the label is cleared and no
        /// timer is created.
        /// </summary>
        void SetFullTime()
        {
            mMytime = RobManager.GetInstance().GetMyRobTime();

            if (mMytime <= 0)
            {
                mRobDownRefreshTimeLabel.text = string.Empty;
                return;
            }

            mTimer = Timer.Create(this.mBehaviour.gameObject, this.RefreshFullTime);
            mTimer.StopTimer();
            mTimer.StartTimer();
        }

        /// <summary>
        /// Timer callback. The time argument is ignored and one second is subtracted per call; at
        /// zero the timer stops and the label is cleared.
        /// </summary>
        void RefreshFullTime(float time)
        {
            mMytime--;

            if (mMytime <= 0)
            {
                mTimer.StopTimer();
                mMytime = 0;
                mRobDownRefreshTimeLabel.text = string.Empty;
                return;
            }

            // Seconds are added to a zero DateTime only so they can be formatted; for example,
            // 3725 seconds shows as 01:02:05.
            DateTime robTiem = new DateTime(0);

            robTiem = robTiem.AddSeconds(mMytime);


            mRobDownRefreshTimeLabel.text = LanguageManager.GetInstance().GetText("guild_point_resource_full_time_lab") +
                string.Format(robTiem.ToString("HH:mm:ss"));
        }

        void SetArenaDidolonNotif(int arenaOrGrapple, bool isShow)
        {

        }

        /// <summary>
        /// Marks the reload as manual so that RefreshText shows the success tip once the reload
        /// completes.
        /// </summary>
        void OnRobDownRefreshBtn(GameObject go)
        {

            mIsRefresh = true;

            RobManager.GetInstance().SendLoadRobMapCommand(ReFreshMap); ;

        }

        /// <summary>
        /// When the convoy time is complete, the reward is claimed directly; otherwise a cost
        /// dialog offers to speed it up.
        /// </summary>
        void OnRobDownGoGetReward(GameObject go)
        {

            if (RobManager.GetInstance().GetRobInfoByGpid(PlayerInfo.GetInstance().GetGpId()).GetTimeGo() >= RobManager.GetInstance().GetConvoyOnceNeedTime())
            {
                SendLoadRobGetRewardCommand(go);
            }
            else
            {
                string tip = LanguageManager.GetInstance().GetText("rob_get_reaward_name_title_label");
                // Integer divisions on the remaining time; for example, 3600 seconds with unit 60
                // and cost 2 gives 3600/60 = 60, then 60/2 = 30.
                int costMoney = RobManager.GetInstance().GetMyRobTime() / RobManager.GetInstance().GetSpeedUpRevConvoyRewardTimeUnit() / RobManager.GetInstance().GetSpeedUpRevConvoyRewardTimeMoneyCost();
                CostDialogController.Create(tip, costMoney, SendLoadRobGetRewardCommand, 1002).SetAutoClose(true);
            }

        }

        /// <summary>
        /// isSpeedUp is 1 only in rob_start; rob_no_start and rob_compelete both send 0.
        /// </summary>
        void SendLoadRobGetRewardCommand(GameObject go)
        {
            SocketNetCommand socketNetCommand = new SocketNetCommand(REQ_GET_PILLAGE_CONVOY_REWARD,
                                    LoadRobRewardSuccess, LoadRobRewardFail);


            if (mRobType == (int)RobType.rob_no_start)
            {
                socketNetCommand.AddField("isSpeedUp", (int)RobType.rob_no_start);
            }
            else if (mRobType == (int)RobType.rob_start)
            {

                socketNetCommand.AddField("isSpeedUp", (int)RobType.rob_start);
            }
            else
            {

                socketNetCommand.AddField("isSpeedUp", (int)RobType.rob_no_start);
            }

            SocketManager.GetInstance().Send(socketNetCommand);
        }

        /// <summary>
        /// After a claim, the map is reloaded and local state is reset: mRobType goes to
        /// rob_no_start and the stored rob time to 0. The notification icon is updated now from the
        /// current counts instead of after the reload.
        /// </summary>
        void LoadRobRewardSuccess(JsonValue jsonData)
        {
            RewardManager.GetInstance().ProcessCurrency(jsonData, true, true);

            RobManager.GetInstance().SendLoadRobMapCommand(ReFreshMap); ;
            mRobType = (int)RobType.rob_no_start;
            RobManager.GetInstance().SettMyRobTime(0);
			mRobDownGoNotifIcon.SetActive(RobManager.GetInstance().GetConvoyedCount()<RobManager.GetInstance().GetPlayerConvoyMaxCount());
        }

        /// <summary>
        /// Only two status codes produce a tip; any other failure shows nothing.
        /// </summary>
        void LoadRobRewardFail(JsonValue jsonData)
        {
            int sc = jsonData.Get("sc").GetInt();

            if (sc == NetStatusCode.ROB_NULL)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_reward_is_null"), true);
            }

            if (sc == NetStatusCode.ROB_TIME_IS_GO)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_reward_time_is_go"), true);
            }
        }

        /// <summary>
        /// Checked locally before sending, so no request goes out when all convoys are used.
        /// </summary>
        void OnRobDownGo(GameObject go)
        {

            if (RobManager.GetInstance().GetConvoyedCount() < RobManager.GetInstance().GetPlayerConvoyMaxCount())
            {
                SendLoadRobMGoCommand();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_null"), true);
            }

        }

        /// <summary>
        /// Sends the begin-convoy request with no extra fields; the result arrives in
        /// LoadRobGoSuccess or LoadRobGoFail.
        /// </summary>
        void SendLoadRobMGoCommand()
        {
            SocketNetCommand socketNetCommand = new SocketNetCommand(REQ_BEGIN_PILLAGE_CONVOY,
                                    LoadRobGoSuccess, LoadRobGoFail);

            SocketManager.GetInstance().Send(socketNetCommand);

        }

        void LoadRobGoSuccess(JsonValue jsonData)
        {
            // The counter is stored and the start panel opened only when the returned count is
            // at most the max; otherwise the response is ignored.
            if (jsonData.Get("convoyedCount").GetInt() <= RobManager.GetInstance().GetPlayerConvoyMaxCount())
            {
                RobManager.GetInstance().SetConvoyedCount(jsonData.Get("convoyedCount").GetInt());
				RobManager.GetInstance().SetCurrentType(jsonData.Get("currentType").GetInt());

                RobStartController.Create(jsonData, this);
            }

        }

        /// <summary>
        /// As with the reward failure, two recognised codes show tips and all others stay silent.
        /// </summary>
        void LoadRobGoFail(JsonValue jsonData)
        {
            int sc = jsonData.Get("sc").GetInt();

            if (sc == NetStatusCode.ROB_CONVOYED_COUNT_IS_NULL)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_null"), true);
            }

            if (sc == NetStatusCode.ROB_LAST_NOT_COMPELETE)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_last_not_compelete"), true);
            }

        }

        /// <summary>
        /// Removes the listener added in the constructor, keeping the add and the remove paired.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<bool>("rob_reward_notif", ShowRewardTip);
        }

        /// <summary>
        /// Passes NotifType.keep to RobManager before ending the root UIComponent, which closes the
        /// panel.
        /// </summary>
        void OnExit(GameObject go)
        {
            RobManager.GetInstance().CheckRobNotif((int) NotifType.keep);

            mRoot.End();
        }
    }


}
