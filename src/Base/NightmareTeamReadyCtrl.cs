/*
 * Shows the waiting room of a joined team until the team enters battle preparation or the player
 * leaves. Create loads the panel, gets its controller and calls Init, which reads the team's
 * expiry time and starts two timers. One timer updates the countdown label and sends a leave
 * request once time runs out; the other repeatedly asks the server for the team state. Poll
 * results either refresh the three member slots through InitData, or, once the team reports ready,
 * open the embattle panel and end this one. Reward-attempt purchases and the remaining-count label
 * work as in the team list panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Base{
    public class NightmareTeamReadyCtrl
    {
        private const string GUI_PATH = "NightmareTeamReadyPanel";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        #region Init
        private UILabel titleLabel;
        private UILabel levelTitleLabel;
        private UILabel levelValueLabel;
        private GameObject leaveBtn;
        private UILabel leaveBtnLabel;
        private GameObject embattleBtn;
        private UILabel embattleBtnLabel;
        private NightmareTeamReadyMenberItemCtrl menberItemOneCtrl;
        private NightmareTeamReadyMenberItemCtrl menberItemTwoCtrl;
        private NightmareTeamReadyMenberItemCtrl menberItemThreeCtrl;
        private UILabel remainTimeLabel;
        private UILabel comsumePpLabel;
        private UILabel mRemainCount;
        private GameObject mAddRemainBtn;
        #endregion

        public NightmareTeamReadyCtrl(LSharpBehavior behavior)
        {
            // Static flag that is true from construction until OnDestroy, so other code can tell
            // that a ready panel exists.
            isOnTeamPanel = true;
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            UIManager.GetInstance().AddUnClosePanel(behavior.gameObject);
            titleLabel = mBehavior.GetLabel("ready_title_label");
            levelTitleLabel = mBehavior.GetLabel("top_level_title_label");
            levelValueLabel = mBehavior.GetLabel("top_level_value_label");
            leaveBtn = mBehavior.GetCtrl("leave_team_btn");
            leaveBtnLabel = mBehavior.GetLabel("leave_team_btn_label");
            embattleBtn = mBehavior.GetCtrl("embattle_btn");
            embattleBtnLabel = mBehavior.GetLabel("embattle_btn_label");
            menberItemOneCtrl = BaseBehavior.GetControllerObj<NightmareTeamReadyMenberItemCtrl>(mBehavior.GetCtrl("member_one"));
            menberItemTwoCtrl = BaseBehavior.GetControllerObj<NightmareTeamReadyMenberItemCtrl>(mBehavior.GetCtrl("member_two"));
            menberItemThreeCtrl = BaseBehavior.GetControllerObj<NightmareTeamReadyMenberItemCtrl>(mBehavior.GetCtrl("member_three"));
            // Slot order matches member position: InitData binds slot i to mInfo.menbers[i].
            menberCtrlList.Add(menberItemOneCtrl);
            menberCtrlList.Add(menberItemTwoCtrl);
            menberCtrlList.Add(menberItemThreeCtrl);
            remainTimeLabel = mBehavior.GetLabel("remain_time_label");
            comsumePpLabel = mBehavior.GetLabel("battle_consume_num_label");
            mRemainCount = mBehavior.GetLabel("remain_count_val");
            mAddRemainBtn = mBehavior.GetCtrl("add_remain_count_btn");
            // InitData needs mInfo, which the Init call in Create sets right after construction,
            // before the open animation can finish.
            mRoot.openAction.onFinish.Add(new EventDelegate(InitData));
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
            EventNotificationCenter.GetInstance().AddListener("refresh_nightnare_count", RefreshCount);
            UIEventListener.Get(leaveBtn).onClick = OnLeaveTeam;
            UIEventListener.Get(embattleBtn).onClick = OnEmbattle;
            UIEventListener.Get(mAddRemainBtn).onClick = OnAddCount;
        }
        /// <summary>
        /// Assigned at declaration, and C# field initializers run before the constructor body, so
        /// the list already exists when the constructor adds the three slots.
        /// </summary>
        private List<NightmareTeamReadyMenberItemCtrl> menberCtrlList = new List<NightmareTeamReadyMenberItemCtrl>();

        public static NightmareTeamReadyCtrl Create(NightmareTeamInfo info)
        {
            GameObject resEntity = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NightmareTeamReadyCtrl ctrl = BaseBehavior.GetControllerObj<NightmareTeamReadyCtrl>(resEntity);
            ctrl.Init(info);
            return ctrl;
        }

        private void OnResume(GameObject go){
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }

        /// <summary>
        /// Same check as the list panel: if the cost from GetBuyMoney exceeds the stock of item
        /// 1002, only the shortage tip is shown; otherwise the confirm dialog leads to Buy.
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
        private void Buy(GameObject go){
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_BUY_COUNT, OnBuySuccess, OnBuyFail);
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// Raises both counts locally by one for the confirmed purchase and redraws the label.
        /// </summary>
        private void OnBuySuccess(JsonValue json){
            NightmareManager.GetInstance().RewardRemainCount ++;
            NightmareManager.GetInstance().BuyRewardCount ++;
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }
        private void OnBuyFail(JsonValue json){
            // Only status code 8946 shows a tip; other purchase failures are silent here.
            if(json.Get("sc").GetInt() == 8946){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("nightmare_buy_count_vip_tip"), true);
            }
        }

        public void OnDestroy()
        {
            isOnTeamPanel = false;
            EventNotificationCenter.GetInstance().RemoveListener("refresh_nightnare_count", RefreshCount);
        }
        private NightmareTeamInfo mInfo;
        private NightmareConfig mConfig;
        private Timer mTimer;
        /// <summary>
        /// Absolute expiry time from the team info. TimeDel subtracts GameManager's current time
        /// and treats the difference as seconds.
        /// </summary>
        private long mRemainTime;
        /// <summary>
        /// Set by InitData and passed on to the embattle panel.
        /// </summary>
        private bool mIsCaptain;
        public static bool isOnTeamPanel = false;
        private void Init(NightmareTeamInfo info)
        {
            mInfo = info;
            // The config is looked up from the team's story id, not passed in, so the title and
            // slot story ids follow the team itself.
            mConfig = NightmareManager.GetInstance().GetConfigByStoryId(mInfo.storyId_);
            mRemainTime = mInfo.expireTime_;
            titleLabel.text = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", mConfig.GetStoryType()))+"·"+
                LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", mConfig.GetStoryLevel()));
            levelTitleLabel.text = LanguageManager.GetInstance().GetText("player_level_in_head_text");
            // Shown as "min-max", for example "30-40".
            levelValueLabel.text = mInfo.minLevel_.ToString()+"-"+mInfo.maxLevel_.ToString();
            leaveBtnLabel.text = LanguageManager.GetInstance().GetText("leave_team_label");
            embattleBtnLabel.text = LanguageManager.GetInstance().GetText("nightMareTeamStar");
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
            // The null checks keep a repeated Init from starting a second timer of either kind.
            if(mTimer == null){
                mTimer = Timer.Create(remainTimeLabel.gameObject, TimeDel);
                mTimer.StartTimer();
            }
            if(mTeamTimer == null){
                mTeamTimer = Timer.Create(mBehavior.gameObject, TeamTimeDel, 0.0f, 5.0f);
                mTeamTimer.StartTimer();
            }
        }

        private void RefreshCount(){
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }
        /// <summary>
        /// Remaining time is expiry minus now. For example, an expiry of 1000 and a current time of
        /// 925 give 75, which TimeSpan.FromSeconds renders as "00:01:15". At 0 or below, a leave
        /// request is sent.
        /// </summary>
        private void TimeDel(float t){
            long time = mRemainTime - GameManager.GetInstance().GetCurrentTime();
            if(time > 0){
                TimeSpan span = TimeSpan.FromSeconds(time);
                remainTimeLabel.text = span.ToString();
            }
            else{
                OnLeaveTeam();
            }
        }

        /// <summary>
        /// Fills the three slots by position, and slots beyond the member count get the invite
        /// view. The player is captain when a member has the player's gp id and index_ 0. For
        /// example, with members A (index 0) and B, and the player being A, the player is captain
        /// and slot three shows the invite view. Only the captain sees the embattle button.
        /// </summary>
        private void InitData()
        {
            mIsCaptain = false;
            for(int i = 0; i < menberCtrlList.Count; i++){
                NightmareTeamReadyMenberItemCtrl menbereCtrl = menberCtrlList[i];
                if(i < mInfo.menbers.Count){
                    NightmareTeamMenberInfo info = mInfo.menbers[i];
                    menbereCtrl.Init(mConfig.GetStoryId(), info);
                    if(info.gpId_.Equals(PlayerInfo.GetInstance().GetGpId()) && info.index_ == 0){
                        mIsCaptain = true;
                    }
                }
                else{
                    menbereCtrl.Init(mConfig.GetStoryId());
                }
            }
            embattleBtn.SetActive(mIsCaptain);
        }

        private Timer mTeamTimer;
        /// <summary>
        /// Ignores the elapsed-time argument; each tick simply sends a load-team request.
        /// </summary>
        private void TeamTimeDel(float t){
        	SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_LOAD_TEAM, OnLoadTeamInfoSuccess, OnLoadTeamInfoFail);
            SocketManager.GetInstance().Send(command);
        }

        private void OnLoadTeamInfoSuccess(JsonValue json){
            JsonValue infos = json.Get("teamInfo");
            mInfo = new NightmareTeamInfo(infos);
            // In ready status, polling is stopped, both timer references are dropped, the embattle
            // panel opens with the captain flag and this panel ends. Otherwise the slots are
            // redrawn from the fresh team info.
            if(mInfo.isReadyStatus_){
                if(mTeamTimer != null){
                    mTeamTimer.StopTimer();
                }
                mTeamTimer = null;
                mTimer = null;
                NightmareEmbattleUICtrl.Create(mInfo, mIsCaptain);
                mRoot.End();
            }
            else{
                InitData();
            }
        }
        /// <summary>
        /// Every failure shows the error tip, but the panel closes only for the three status codes
        /// checked below.
        /// </summary>
        private void OnLoadTeamInfoFail(JsonValue json){
            NightmareErrorCodeHelper.OnTips(json);
            int sc = NetUtility.GetStatusCode(json);
            if(sc == NetStatusCode.NIGHTMARE_TEAM_NOT_EXIT || sc == NetStatusCode.NIGHTMARE_TEAM_TIME_OUT || sc == NetStatusCode.NIGHTMARE_NOT_JOIN_ANY_TEAM){
                OnClose();
            }
        }
        private void OnLeaveTeam(GameObject go = null){
            // On success the panel ends; on failure the helper shows a tip and the panel stays
            // open.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_LEAVE_TEAM, delegate(JsonValue json){
                mRoot.End();
            }, NightmareErrorCodeHelper.OnTips);
            SocketManager.GetInstance().Send(command);
        }
        private void OnEmbattle(GameObject go){
            // Needs at least GlobalConfig's nightmareMenberNum members. For example, two members
            // when three are required shows the tip and sends nothing.
            if(mInfo.menbers.Count < GlobalConfig.GetInstance().nightmareMenberNum){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("not_enough_player_for_embattle"), true);
                return;
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_IN_PREPARE_STATE, OnLoadEmbattleInfoSuccess, NightmareErrorCodeHelper.OnTips);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Opens the embattle panel with the refreshed team info, then closes this panel at once
        /// through OnClose.
        /// </summary>
        private void OnLoadEmbattleInfoSuccess(JsonValue json){ 
            JsonValue infos = json.Get("teamInfo");
            mInfo = new NightmareTeamInfo(infos);
            NightmareEmbattleUICtrl.Create(mInfo, mIsCaptain);
            OnClose();
        }

        /// <summary>
        /// Drops both timer references, lowers UIManager's currentZ_ by one incZInterval, then
        /// closes the panel immediately through CloseImmediately instead of End.
        /// </summary>
        private void OnClose()
        {
            mTimer = null;
            mTeamTimer = null;
            UIManager.GetInstance().currentZ_ -= UIManager.GetInstance().incZInterval;
            mRoot.CloseImmediately(false);
        }
    }
}
