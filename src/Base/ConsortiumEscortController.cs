/*
 * Runs the escort panel built from the ConsortiumEscortPanel prefab. It works on the shared
 * ConsortiumInfo and on the merchant config for the current businessman level. When idle it shows
 * the upgrade and escort buttons. While an escort runs it shows only the immediate-finish button,
 * counts down to the stored end time and, after each five seconds of countdown, asks
 * ConsortiumManager for logs; their reply rewrites the reward labels. Upgrade, start and immediate
 * finish each check a local condition, send a socket command and change state in the success
 * handler. Both a timed-out and a paid finish go through FinishEscort, which stops the countdown
 * and returns the panel to its idle layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	//主界面右侧统一标记为Ce_ConsortiumEscortController
    //护送
	public class ConsortiumEscortController
	{
		public const string PREFAB_NAME = "ConsortiumEscortPanel";

		private ConsortiumController mUIController;
        public GameObject merchantUpgradeLvBtn;
        public GameObject affirmEscortBtn;
        public GameObject immediatelyFinishBtn;
        public GameObject closeBtn;
        public GameObject rewardOther;

        public UILabel seniorMerchantCostNumLabel;//商人升级消费
        public UILabel escortRewardCostNumLabel;//护送奖励
        public UILabel merchantNameLabel;//商人名
        public UILabel merchantContentLabel;//商人说的话
        public UILabel escortTimeLabel;//护送剩余时间
        public UILabel finishCostNumLabel;//立即完成的消费
        public UILabel rewardOtherLabel;//战斗结果锤子
        public UILabel rewardOtherCostNumLabel;//战斗结果锤子的数值
        public UILabel escortRewardText;

        private BJLanguageTextPair[] texts;

        private const string DATEFORMATE = "HH:mm:ss";

        /// <summary>
        /// Absolute end time of the running escort, read from ConsortiumInfo.
        /// </summary>
        private long mTempTime;
        private float mTime;
        /// <summary>
        /// Remaining time at the last log request, used to space out the requests.
        /// </summary>
        private float mTestTime;

        private SystemDelegate.VoidDelegate mCallBackClose;

        private LSharpBehavior mBehavior;

        /// <summary>
        /// Rebuilt from scratch on every log reply.
        /// </summary>
        private List<ConsortiumLogInfo> mLogsInfoList = new List<ConsortiumLogInfo>();

        /// <summary>
        /// Forces a log request on the first countdown frame; FinishEscort sets it back to true.
        /// </summary>
        private bool mIsFirst = true;

        /// <summary>
        /// Guards the countdown loop; FinishEscort clears it so a running countdown stops.
        /// </summary>
        private bool mIsLoop = true;

		public ConsortiumEscortController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            // The guide stays not ready until Init has laid out the panel.
            GuidePause.SetReady(mBehavior.gameObject, false);

            merchantUpgradeLvBtn = mBehavior.GetCtrl("merchant_lv_button");
            affirmEscortBtn = mBehavior.GetCtrl("escort_yes_btn");
            immediatelyFinishBtn = mBehavior.GetCtrl("escort_finish_btn");
            rewardOther = mBehavior.GetCtrl("escort_info_reward_other");

            merchantNameLabel = mBehavior.GetLabel("merchant_name_label");
            merchantContentLabel = mBehavior.GetLabel("merchant_content_label");
            seniorMerchantCostNumLabel = mBehavior.GetLabel("ce_seniorMerchant_cost_num_label");
            escortRewardCostNumLabel = mBehavior.GetLabel("escort_info_reward_cost_num_label");
            escortTimeLabel = mBehavior.GetLabel("escort_info_time_label");
            finishCostNumLabel = mBehavior.GetLabel("escort_finish_cost_num_label");
            closeBtn = mBehavior.GetCtrl("close_btn");
            rewardOtherLabel = mBehavior.GetLabel("escort_info_reward_other_label");
            rewardOtherCostNumLabel = mBehavior.GetLabel("escort_info_reward_cost_other_num_label");
            escortRewardText = mBehavior.GetLabel("escort_info_reward_label");

            texts = new BJLanguageTextPair[4];
            texts[0] = mBehavior.GetTextPair("ce_seniorMerchant_btn_label");//技术升级label
            texts[1] = mBehavior.GetTextPair("escort_info_time_obj_label");//护送剩余时间Label
            texts[2] = mBehavior.GetTextPair("escort_yes_btn_label");//护送按钮
            texts[3] = mBehavior.GetTextPair("escort_finish_btn_label");//立刻完成按钮

            UIEventListener.Get(merchantUpgradeLvBtn).onClick = OnClickUpgradeLvBtn;
            UIEventListener.Get(affirmEscortBtn).onClick = OnClickAffirmEscortBtn;
            UIEventListener.Get(immediatelyFinishBtn).onClick = OnClickImmediatelyFinishBtn;
            UIEventListener.Get(closeBtn).onClick = OnClose;
        }

        public static ConsortiumEscortController Create(ConsortiumController uiController, GameObject par)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PREFAB_NAME);
            NGUIUtility.SetParent(go, par);
            ConsortiumEscortController cseController = BaseBehavior.GetControllerObj<ConsortiumEscortController>(go);
            // Init needs the parent controller because the merchant model refresh calls into it.
            cseController.Init(uiController);
            return cseController;
        }

		public void Init(ConsortiumController uiController)
		{
            // Assigned before Refresh, because RefreshMerchantInfo reaches mUIController through
            // SetMerchantModel.
            mUIController = uiController;
            SetState();
			Refresh();
            GuidePause.SetReady(mBehavior.gameObject, true);
        }
        //根据状态来设置处于护送状态还是非护送状态
        private void SetState()
        {
            // IsEscort is the shared flag that picks between the escorting layout and the idle
            // layout.
            if (GetInfo().IsEscort)
            {
                affirmEscortBtn.gameObject.SetActive(false);
                immediatelyFinishBtn.gameObject.SetActive(true);
                merchantUpgradeLvBtn.gameObject.SetActive(false);
            }
            else
            {
                affirmEscortBtn.gameObject.SetActive(true);
                immediatelyFinishBtn.gameObject.SetActive(false);
                merchantUpgradeLvBtn.gameObject.SetActive(true);
            }
        }

		private void Refresh()
		{
            foreach(BJLanguageTextPair text in texts)
            {
                text.Refresh();
            }
			RefreshInfo();
			RefreshMerchantInfo();
            // The countdown starts here only when an escort is already running as the panel opens.
            if(GetInfo().IsEscort)
            {
                LoadTheEscortState();
            }
		}

        //按钮上的信息
        private void RefreshInfo()
        {
            seniorMerchantCostNumLabel.text = GetInfo().LevelCostNum.ToString();
            // Idle text is the configured escort length plus a minute word; LoadTheEscortState
            // replaces it with the live countdown.
            escortTimeLabel.text = GlobalConfig.EscortTime.ToString() + LanguageManager.GetInstance().GetText("escort_minute");
            finishCostNumLabel.text = GlobalConfig.GetInstance().GetFinishDiamondCount().ToString();
            escortRewardText.text = string.Format(LanguageManager.GetInstance().GetText("cse_escort_reward"));
            // Reads reward item 0, so the merchant config needs at least one reward item.
            escortRewardCostNumLabel.text = GetConfig().GetRewardInfo.GetItems()[0].GetOffset().ToString();
            SetSeniorMerchantBtnState();
        }

        public ConsortiumInfo GetInfo()
		{
			return ConsortiumManager.GetInstance().Info;
		}

        public MerchantConfig GetConfig()
        {
            // The config is looked up by the current level, so it changes after an upgrade and
            // after FinishEscort resets the level.
            return ConsortiumManager.GetInstance().GetMerchantConfig(GetInfo().GetBusinessmanLevel());
        }

        //护送界面中间部分的信息
        private void RefreshMerchantInfo()
        {
            SetMerchantModel();
            merchantNameLabel.text = LanguageManager.GetInstance().GetText(GetConfig().Name);
            merchantContentLabel.text = LanguageManager.GetInstance().GetText(GetConfig().Dialog);
            escortRewardCostNumLabel.text = GetConfig().GetRewardInfo.GetItems()[0].GetOffset().ToString();
        }

        //点击升级消费知己按钮
        public void OnClickUpgradeLvBtn(GameObject go)
        {
            // The request is sent only when diamonds cover LevelCostNum; otherwise a tip is shown.
            if (KnapsackManager.GetInstance().GetDiamond() >= GetInfo().LevelCostNum)
            {
                SendUpgradeLevel();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("tip_not_enough_diamon"), true);
            }
        }

        //请求升级商人
        public void SendUpgradeLevel()
        {
            // Only a success handler is passed for this command.
            SocketNetCommand request = new SocketNetCommand(NetProtocol.UP_BUSINESSMAN_LEVEL, UpgradeLevelSucceed);
            SocketManager.GetInstance().Send(request);
        }
        //请求升级商人反馈
        public void UpgradeLevelSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json);
            // Takes the new level from the reply, then redraws the merchant name, dialog, model
            // and reward, and disables the upgrade button if the maximum is reached.
            GetInfo().BusinessmanLevel = json.Get("businessmanLevel").GetInt();
            RefreshMerchantInfo();
            SetSeniorMerchantBtnState();
        }

        private void SetSeniorMerchantBtnState()
        {
            // At or above the maximum level the collider is turned off, so clicks are ignored, and
            // the button is drawn as disabled.
            if (GetInfo().GetBusinessmanLevel() >= GlobalConfig.BusinessmanMaxLevel)
            {
                merchantUpgradeLvBtn.GetComponent<Collider>().enabled = false;
                merchantUpgradeLvBtn.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
            }
            else
            {
                merchantUpgradeLvBtn.GetComponent<Collider>().enabled = true;
                merchantUpgradeLvBtn.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            }
        }

        //刷新模型
        private void SetMerchantModel()
        {
            // The merchant model is drawn by the parent controller's 3D view.
            mUIController.RefreshBusinessman(GetInfo().GetBusinessmanLevel());
        }


        //点击护送按钮
        public void OnClickAffirmEscortBtn(GameObject go)
        {
            // Starts only while escorts remain for today.
            if (GetInfo().GetTheEscortCount() > 0)
            {
                SendBeginEscort();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("escort_number_has_been_finished_today"), true);
            }
        }

        //请求开始护送
        public void SendBeginEscort()
        {
            SocketNetCommand request = new SocketNetCommand(NetProtocol.ESCORT_GOODS, BeginEscortSucceed, BeginEscortFail);
            SocketManager.GetInstance().Send(request);
        }

        //请求开始护送成功
        public void BeginEscortSucceed(JsonValue json)
        {
            // Local state changes only after the server accepts the escort. The remaining count
            // drops, the current level is recorded as the convoying level and the flag is set. The
            // parent's counter then updates, for example from 3/5 to 2/5.
            GetInfo().SubtractTheEscortCount();
            GetInfo().SetConvoyingBusinessmanLevel(GetInfo().GetBusinessmanLevel());
            GetInfo().IsEscort = true;
            mUIController.SetEscortNumLabel();
            SetState();
            LoadTheEscortState();
        }
        //请求开始护送失败
        public void BeginEscortFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == NetStatusCode.HAS_CONVOYING)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("has_convoying"), true);
            }
        }

        //加载护送状态下刷新页面
        private void LoadTheEscortState()
        {
            //刷新log信息
            ConsortiumManager.GetInstance().onNotifyGetLogInfo = OnGetLogInfo;
            // Assigns OnGetLogInfo to the manager's log notification. A zero end time means none
            // is stored, so SetEndTime(false) sets one before it is read.
            if (GetInfo().GetEndTime() == 0)
            {
                GetInfo().SetEndTime(false);
            }
            mTempTime = long.Parse(GetInfo().GetEndTime().ToString());
            // Set again because FinishEscort clears it at the end of an earlier escort.
            mIsLoop = true;
            mBehavior.StartCoroutine(RefreshTimeShow(mTempTime));
        }
        //得到log的数据
        public void OnGetLogInfo(JsonValue json)
        {
            // Cleared so each reply replaces the list instead of adding to it.
            mLogsInfoList.Clear();
            JsonValue logs = json.Get("logs");

            for (int i = 0; i < logs.GetLength(); i++)
            {
                ConsortiumLogInfo info = new ConsortiumLogInfo();
                info.Init(logs.Get(i));
                mLogsInfoList.Add(info);
            }
            //已经掠夺的刷新
            if (mLogsInfoList.Count > 0)
            {
                rewardOther.SetActive(true);
                ConsortiumLogInfo pinfo = mLogsInfoList[0];
                if (pinfo.GetIsWin())
                {
                    rewardOtherLabel.text = string.Format(LanguageManager.GetInstance().GetText("cse_extra_reward"));
                    escortRewardText.text = string.Format(LanguageManager.GetInstance().GetText("cse_gather_reward"));
                    // A win shows the extra coins gained; a loss shows the amount taken.
                    rewardOtherCostNumLabel.text = pinfo.GetStreakingCoin.ToString();
                    escortRewardCostNumLabel.text = GetTotalRewards().ToString();
                    merchantContentLabel.text = string.Format(LanguageManager.GetInstance().GetText("cse_win_desc"), pinfo.GetPillageName());
                }
                else
                {
                    rewardOtherLabel.text = string.Format(LanguageManager.GetInstance().GetText("cse_skimp_reward"));
                    escortRewardText.text = string.Format(LanguageManager.GetInstance().GetText("cse_remaining_reward"));
                    rewardOtherCostNumLabel.text = pinfo.GetLoss().ToString();
                    escortRewardCostNumLabel.text = GetTotalRewards().ToString();
                    merchantContentLabel.text = string.Format(LanguageManager.GetInstance().GetText("cse_loss_desc"), pinfo.GetPillageName());
                }
            }
            else
            {
                // With no logs the extra reward row is hidden and the merchant shows the normal
                // text.
                rewardOther.SetActive(false);
                merchantContentLabel.text = string.Format(LanguageManager.GetInstance().GetText("cse_normal_reward"));
            }
        }

        private int GetTotalRewards()
        {
            // Starts from the base reward, adds each win's coins and subtracts each loss. With a
            // base of 100, one win of 20 and one loss of 30, the total is 90.
            int total = GetConfig().GetRewardInfo.GetItems()[0].GetOffset();
            foreach (ConsortiumLogInfo info in mLogsInfoList)
            {
                if (info.GetIsWin())
                {
                    total += info.GetStreakingCoin;
                }
                else
                {
                    total -= info.GetLoss();
                }
            }
            return total;
        }
        //刷新护送时间
        private IEnumerator RefreshTimeShow(long time)
        {
            // Ends when FinishEscort clears mIsLoop or when the end time is reached.
            while (mIsLoop)
            {
                mTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
                if (mTime <= 0)
                {
                    // Waits 0.2 seconds after time runs out, then finishes the escort locally.
                    yield return new WaitForSeconds(0.2f);
                    FinishEscort();
                    yield break;
                }
                // Adds the remaining seconds to tick zero and formats them as HH:mm:ss; for
                // example, 1800 seconds shows as 00:30:00.
                System.DateTime dateTime = new System.DateTime(0);
                dateTime = dateTime.AddSeconds(mTime);
                string strTime = string.Empty;
                strTime = string.Format(dateTime.ToString(DATEFORMATE));
                escortTimeLabel.text = strTime;
                // Throttles log requests. At 600 seconds on the first frame a request is sent and
                // 600 is stored; the next request goes out once the remaining time falls below
                // 595.
                if (mIsFirst || (mTestTime - mTime) > 5)
                {
                    mIsFirst = false;
                    mTestTime = mTime;
                    ConsortiumManager.GetInstance().SendLoadLogInfo(true);
                }
                GlobalConfig.GetInstance().DecTime(Time.deltaTime, mTime);
                yield return null;
            }
        }

        //自动完成护送
        private void FinishEscort()
        {
            // Stops a running countdown at its next loop check and re-arms mIsFirst, so the next
            // escort fetches logs at once.
            mIsLoop = false;
            mIsFirst = true;
            GetInfo().IsEscort = false;
            GetInfo().SetEndTime(true);
            // Drops the merchant back to the minimum level, so GetConfig and the upgrade button
            // then follow that level.
            GetInfo().BusinessmanLevel = GlobalConfig.BusinessmanMinLevel;
            // Hides the extra reward row left from the escort's logs.
            rewardOther.SetActive(false);
            SetState();
            SetSeniorMerchantBtnState();
            // Restores the idle texts, such as the minute length and the base reward, that the
            // escort countdown and log replies had overwritten.
            RefreshInfo();
            SetFinish();
        }

        //立刻完成护送
        private void SetFinish()
        {
            RefreshMerchantInfo();
            SetFinishEscortState();
        }

        //清理护送时间，以及状态使页面回到护送配置
        private void SetFinishEscortState()
        {
            GetInfo().IsEscort = false;            
            SetState();
        }

        //点击立刻完成按钮
        public void OnClickImmediatelyFinishBtn(GameObject go)
        {
            // Compares the player's diamonds with the configured cost of finishing at once.
            if (KnapsackManager.GetInstance().GetDiamond() >= GlobalConfig.GetInstance().GetFinishDiamondCount())
            {
                SendImmediatelyFinish();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("tip_not_enough_diamon"), true);
            }
        }
        //请求立刻完成护送
        public void SendImmediatelyFinish()
        {
            SocketNetCommand request = new SocketNetCommand(NetProtocol.IMMEDIATELY_FINISH, FinishSucceed, FinishFail);
            SocketManager.GetInstance().Send(request);
        }
        //请求立刻完成护送成功
        public void FinishSucceed(JsonValue json)
        {
            // Applies the currency from the reply, then takes the same finish path as a timed-out
            // escort.
            RewardManager.GetInstance().ProcessCurrency(json);
            FinishEscort();
        }
        //请求立刻完成护送失败
        public void FinishFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            // Only the intercept status code shows a tip; other failure codes show nothing here.
            if (sc == NetStatusCode.OTHER_PLAYER_INTERCEPT)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("other_player_intercept"), true);
            }
        }

        //设置回调方法
        public void SetCloseCallBack(SystemDelegate.VoidDelegate callBackCall)
        {
            mCallBackClose = callBackCall;
        }

		public void OnClose(GameObject go)
		{
            // Runs the opener's callback first (ConsortiumController passes the 3D camera reset),
            // then destroys the panel.
            if (mCallBackClose != null)
            {
                mCallBackClose();
            }
            if (mBehavior.gameObject != null)
            {
                UnityEngine.Object.Destroy(mBehavior.gameObject);
            }
		}
    }
}
