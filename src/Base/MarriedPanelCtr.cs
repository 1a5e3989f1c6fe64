/*
 * Drives the marriage panel. The constructor looks up its labels, buttons and sprites by name,
 * sends an intimacy request, wires click handlers, and then fills in the text, the task rows and
 * the reward grid. Shared state lives in the MarriageManager and PlayerInfo singletons. Handlers
 * read flags such as isMarried, IsReceive and MoneyPacket, write them back when the server
 * succeeds, and then call RefreshBtn so that button visibility matches. Most actions first pass
 * IsCanDo, which shows a tip and stops when the player is not married. On resume, every task row
 * is refreshed and the intimacy request is sent again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Base
{
	public class MarriedPanelCtr
	{
		/// <summary>
		/// Behaviour that owns the panel prefab; every control lookup in the constructor goes
		/// through it.
		/// </summary>
		LSharpBehavior mBehavior;
		/// <summary>
		/// Panel root: OnResume is registered on it, and End() on it closes the panel.
		/// </summary>
		UIComponent mRoot;
		UILabel mTitleLab;
		UILabel mRingName;
		UILabel mCoupleName;
		UILabel mCoupleNameLab;
		UILabel mMarriedDay;
		UILabel mMarriedDayLab;
		UILabel mIntimacy;
		UILabel mIntimacyLab;
		UILabel mLookLab;
		UILabel mDownTitle;
		UILabel mRewardLab;
		UILabel mGetLab;
		UILabel mDisGetLab;
		UILabel mRingBtnLab;
		UILabel mFlowerBtnLab;
		UILabel mSendMoneyBtnLab;
		UILabel mGetMoneyBtnLab;
		UILabel mDivorceBtnLab;
		
		/// <summary>
		/// Grid that RefreshReward clears and fills with one cell per reward, cloned from
		/// mTaskRewardItem.
		/// </summary>
		GameObject mTaskRewardParent;
		GameObject mTaskRewardItem;
		GameObject mGetBtn;
		GameObject mDisGetBtn;
		GameObject mRingBtn;
		GameObject mFlowerBtn;
		GameObject mSendMoneyBtn;
		GameObject mGetMoneyBtn;
		GameObject mDivorceBtn;
		GameObject mCloseBtn;
		
		/// <summary>
		/// Marker shown in place of both get buttons once the reward has been claimed.
		/// </summary>
		GameObject mReceivedObj;
		
		UISprite mRingIcon;
		
		/// <summary>
		/// Template row cloned into mItemParent once per marriage task by InitTask.
		/// </summary>
		GameObject mTaskItem;
		GameObject mItemParent;
		
		/// <summary>
		/// Plays the red packet effect using the server reply after a packet is claimed.
		/// </summary>
		RedPacketEffetCtr mEffectCtr;
		
		/// <summary>
		/// One controller per marriage task, in map order. RefreshBtn and OnGet check every entry
		/// for completion, and OnResume refreshes each one.
		/// </summary>
		List<MarriedTaskItemCtr> taskItems_ = new List<MarriedTaskItemCtr>();
		
		/// <summary>
		/// Guard for SendGetTeamInfo. It is false while a detail request is pending, so repeated
		/// taps send nothing, and both the success and the failure callback set it back to true.
		/// </summary>
		bool isShow = true;
		
		/// <summary>
		/// The lookups must all finish before AddLisster and Init run, because both use these
		/// fields. RequestIntimacy only sends a command, and its reply writes to mIntimacyLab,
		/// which is assigned above.
		/// </summary>
		public MarriedPanelCtr(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.GetComponent<UIComponent>();
			
			mTaskItem = mBehavior.GetCtrl ("taskItem");
			mItemParent = mBehavior.GetCtrl ("taskItemGrid");
			
			mTitleLab = mBehavior.GetLabel( "TitleLab");
			mRingName = mBehavior.GetLabel ("RingNameLab");
			mCoupleName = mBehavior.GetLabel ("coupleName");
			mCoupleNameLab = mBehavior.GetLabel ("coupleNameLab");
			mMarriedDay = mBehavior.GetLabel ("marriedDay");
			mMarriedDayLab = mBehavior.GetLabel ("marriedDayVal");
			mIntimacy = mBehavior.GetLabel ("IntimacyLab");
			mIntimacyLab = mBehavior.GetLabel ("IntimacyValue");
			mLookLab = mBehavior.GetLabel ("showDetail");
			mDownTitle = mBehavior.GetLabel ("taskTitle");
			mRewardLab = mBehavior.GetLabel ("rewardLab");
			mGetLab = mBehavior.GetLabel ("getBtnLab");
			mDisGetLab = mBehavior.GetLabel ("disGetBtnLab");
			mRingBtnLab = mBehavior.GetLabel ("marriageRingBtnLab");
			mFlowerBtnLab = mBehavior.GetLabel ("flowerBtnLab");
			mSendMoneyBtnLab = mBehavior.GetLabel ("sendMoneyBtnLab");
			mGetMoneyBtnLab = mBehavior.GetLabel ("getMoneyBtnLab");
			mDivorceBtnLab = mBehavior.GetLabel ("divorceBtnLab");

			mGetBtn = mBehavior.GetCtrl ("GetBtn");
			mDisGetBtn = mBehavior.GetCtrl ("DisGetBtn");
			mRingBtn = mBehavior.GetCtrl ("marriageRingBtn");
			mFlowerBtn = mBehavior.GetCtrl ("flowerBtn");
			mSendMoneyBtn = mBehavior.GetCtrl ("SendMoneyBtn");
			mGetMoneyBtn = mBehavior.GetCtrl ("GetMoneyBtn");
			mDivorceBtn = mBehavior.GetCtrl ("divorceBtn");
			mCloseBtn = mBehavior.GetCtrl ("CloseBtn");
			
			mRingIcon = mBehavior.GetSprite ("RingIcon");
			
			mReceivedObj = mBehavior.GetCtrl ("activityContentItemBtnDone");
			
			mTaskRewardParent = mBehavior.GetCtrl ("RewardGrid");
			mTaskRewardItem = mBehavior.GetCtrl ("BaseTaskKnapsackItem");
			
			GameObject redPackObj = mBehavior.GetCtrl ("RedPacketEffect");
			mEffectCtr = BaseBehavior.GetControllerObj<RedPacketEffetCtr>(redPackObj);
			
			RequestIntimacy();
			AddLisster();
			Init();
		}
		
		private void AddLisster()
		{
			// The resume listener is keyed by the behaviour's instance id as a string.
			mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
			// Both get buttons go to OnGet, which re-checks eligibility. Tapping the disabled one
			// therefore shows why claiming is not allowed instead of claiming.
			UIEventListener.Get (mGetBtn).onClick = OnGet;
			UIEventListener.Get (mDisGetBtn).onClick = OnGet;
			UIEventListener.Get (mRingBtn).onClick = OnRingPanel;
			UIEventListener.Get (mFlowerBtn).onClick = OnFlowerPanel;
			// Both money buttons go to OnSendMoney, which branches on MoneyPacket rather than on
			// which button was tapped.
			UIEventListener.Get (mSendMoneyBtn).onClick = OnSendMoney;
			UIEventListener.Get (mGetMoneyBtn).onClick = OnSendMoney;
			UIEventListener.Get (mDivorceBtn).onClick = OnDivorceBtn;
			UIEventListener.Get (mCloseBtn).onClick = OnClose;
			UIEventListener.Get (mLookLab.gameObject).onClick = OnShowDetail;
			// Tapping the backdrop closes the panel the same way the close button does.
			GameObject bg = mBehavior.GetCtrl("close_bg");
			UIEventListener.Get (bg).onClick = OnClose;
		}
		
		/// <summary>
		/// Called when the panel comes back into view. It refreshes every task row and asks the
		/// server again for the current intimacy value.
		/// </summary>
		private void OnResume(GameObject go)
		{
			for (int i = 0; i < taskItems_.Count; i++)
			{
				taskItems_[i].Refresh();
			}
			RequestIntimacy();
		}
		
		private void RequestIntimacy()
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_INTIMACY_REQUEST, OnIntimacySuccess, OnIntimacyFail);
			SocketManager.GetInstance().Send(cmd);
		}

		/// <summary>
		/// Only the status code 9604 is handled: it clears the married flag, shows a tip and closes
		/// the panel. Any other failure leaves the panel unchanged.
		/// </summary>
		private void OnIntimacyFail(JsonValue json)
		{
			if (json.Get("sc").GetInt() == 9604){
				MarriageManager.GetInstance().isMarried = false;
				WeakTipController.Create(LanguageManager.GetInstance().GetText("NotHasCouple"),true);
				mRoot.End();
			}
		}
		
		private void OnIntimacySuccess(JsonValue json)
		{
			// The intimacy value is read as a string from the coupleIntimacy field and shown as it
			// is.
			mIntimacyLab.text = json.Get("coupleIntimacy").GetString();
		}
		
		void Init()
		{
			mTitleLab.text = LanguageManager.GetInstance().GetText("married_panel_title");
			// The ring config is chosen by the player's current ring level. The sprite name is
			// "ring" followed by the config's iconId_, so an iconId_ of 2 gives "ring2".
			MarriageRingLevelConfig config = MarriageManager.GetInstance().GetRingLevelConfig(MarriageManager.GetInstance().mRingLevel);
            mRingIcon.spriteName = "ring" + config.iconId_;
			mRingName.text = LanguageManager.GetInstance().GetText(config.nameKey_);
			mCoupleName.text = LanguageManager.GetInstance().GetText ("MateLabel") + ":";
			mCoupleNameLab.text = PlayerInfo.GetInstance().CoupleName_;
			mMarriedDay.text = LanguageManager.GetInstance().GetText ("married_time");
			
			// The stored marriage time goes through BJUtility.ToDataTimeSec, is shifted to local
			// time and is printed as a four-digit year, month and day separated by slashes.
			DateTime dt = BJUtility.ToDataTimeSec (MarriageManager.GetInstance().mMarriedTime).ToLocalTime();
			
			mMarriedDayLab.text = dt.ToString("yyyy/MM/dd");
			mIntimacy.text = LanguageManager.GetInstance().GetText ("IntimacyLab") + ":";
			mLookLab.text = LanguageManager.GetInstance().GetText ("show_detail_lab");

			mDownTitle.text = LanguageManager.GetInstance().GetText ("married_task_title");
			mRewardLab.text = LanguageManager.GetInstance().GetText ("married_reward_lab");
			mGetLab.text = LanguageManager.GetInstance().GetText("get_vitality");
			mDisGetLab.text = LanguageManager.GetInstance().GetText("get_vitality");
			mRingBtnLab.text = LanguageManager.GetInstance().GetText("MarriageRingPanelTitle");
			mFlowerBtnLab.text = LanguageManager.GetInstance().GetText("SendFlowerBtnLabel");
			mSendMoneyBtnLab.text = LanguageManager.GetInstance().GetText("married_send_money");
			mGetMoneyBtnLab.text = LanguageManager.GetInstance().GetText("married_get_money");
			mDivorceBtnLab.text  = LanguageManager.GetInstance().GetText ("divorce_lab");
			
			// InitTask must come before RefreshBtn, because RefreshBtn reads taskItems_. With no
			// rows, its completion loop finds nothing incomplete and would show the active get
			// button.
			InitTask();
			RefreshBtn();
		}
		
		private void InitTask()
		{
			// One row per entry of the marriage task map. The entry's key becomes the row's task
			// id, which is set before Refresh so that the row shows that task.
			foreach (var item in DailyTaskManager.GetInstance().GetMarriageTaskMap()) 
			{
				GameObject taskObj = NGUITools.AddChild (mItemParent, mTaskItem);
				taskObj.SetActive (true);
				MarriedTaskItemCtr taskItem = new MarriedTaskItemCtr ();
				taskItem.Init (taskObj);
				taskItem.mTaskId = item.Key;
				taskItem.Refresh();
				taskItems_.Add (taskItem);
			}
			
			// Tells the grid to lay out the newly added rows.
			mItemParent.GetComponent<UIGrid>().repositionNow = true;
			RefreshReward();
		}
		
		/// <summary>
		/// Rebuilds the reward grid from scratch. It purges the old cells, collects every task's
		/// reward items into one list through AddReward, then clones one cell per list entry.
		/// </summary>
		private void RefreshReward()
		{
			BJUtility.PurgeChildren(mTaskRewardParent, false, false);
			
			List<KnapsackItem> rewards = new List<KnapsackItem>();
			foreach (var item in DailyTaskManager.GetInstance().GetMarriageTaskMap()) {
				EquipmentRecycleRewardInfo.AddReward(rewards,item.Value.GetRewardInfo().GetItems());
			}
			
			foreach (var reward in rewards) {
				GameObject rewardItemObj = NGUITools.AddChild (mTaskRewardParent, mTaskRewardItem);
				rewardItemObj.SetActive(true);
				KnapsackItemController rewardItemCtr = BaseBehavior.GetControllerObj<KnapsackItemController>(rewardItemObj);
				rewardItemCtr.Refresh (reward, false, false);
				rewardItemCtr.RefreshSmallAtlas();
			}
			
			mTaskRewardParent.GetComponent<UIGrid>().repositionNow = true;
		}
		
		/// <summary>
		/// Shared precondition for the panel actions. When the player is not married it shows a tip
		/// and returns false, so the caller stops.
		/// </summary>
		private bool IsCanDo()
		{
			if (!MarriageManager.GetInstance().isMarried){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("no_marriaged_tip"),true);
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// A positive MoneyPacket swaps the send button for the get-money button. The claim area
		/// has three states: already received shows the marker, any incomplete task shows the
		/// disabled button, and otherwise the active get button shows. For example, with three
		/// tasks where the second is incomplete, the loop returns at index 1 with the disabled
		/// button visible.
		/// </summary>
		private void RefreshBtn()
		{
			if (MarriageManager.GetInstance().MoneyPacket > 0){
				mSendMoneyBtn.SetActive(false);
				mGetMoneyBtn.gameObject.SetActive(true);
			}else{
				mSendMoneyBtn.SetActive(true);
				mGetMoneyBtn.SetActive(false);
			}
			if (MarriageManager.GetInstance().IsReceive){
				mDisGetBtn.SetActive(false);
				mReceivedObj.SetActive(true);
				mGetBtn.SetActive(false);
			}else{
				for (int i = 0; i < taskItems_.Count; i++)
				{
					if (!taskItems_[i].isComplete()){
						mDisGetBtn.SetActive(true);
						mReceivedObj.SetActive(false);
						mGetBtn.SetActive(false);
						return;
					}
				}
				mDisGetBtn.SetActive(false);
				mReceivedObj.SetActive(false);
				mGetBtn.SetActive(true);
			}
		}
		
		/// <summary>
		/// Notifications are refreshed before the panel ends. The divorce success path also closes
		/// through here.
		/// </summary>
		private void OnClose(GameObject go)
		{
			MarriageManager.GetInstance().RefreshNotif();
			mRoot.End();
		}
		
		/// <summary>
		/// Divorce runs only when the confirmation dialog's yes button is pressed.
		/// </summary>
		private void OnDivorceBtn(GameObject go)
		{
			if (!IsCanDo()){
				return;
			}
            TalraTo.ConfirmDlg.CreateConfirm(
                Divorce,
                null,
				LanguageManager.GetInstance().GetText("divorce_tip"),
				LanguageManager.GetInstance().GetText("p_r_title_bar_label"),
				LanguageManager.GetInstance().GetText("p_r_bot_yes_btn_label"),
				LanguageManager.GetInstance().GetText("p_r_bot_no_btn_label"));
		}
		
		private void Divorce(GameObject go)
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_DIVORCE, OnSuccess, OnFail);
			SocketManager.GetInstance ().Send (cmd);
		}
		
		/// <summary>
		/// On a successful divorce, the married flag and couple name are cleared, the title type is
		/// reset to 0, and the panel closes.
		/// </summary>
		private void OnSuccess(JsonValue json)
		{
			MarriageManager.GetInstance ().isMarried = false;
			PlayerInfo.GetInstance().CoupleName_ = string.Empty;
			SendType(0);
			OnClose(null);
		}
		
		/// <summary>
		/// Sends only when the player's title type differs from the requested one. The local
		/// TitleType_ changes only inside the success callback, and no failure callback is given.
		/// </summary>
		private static void SendType(int type) 
		{
			if (PlayerInfo.GetInstance().TitleType_ != type)
			{
				SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_SET_TITLE_TYPE, (JsonValue json)=>{
					PlayerInfo.GetInstance().TitleType_ = type;
				});
				cmd.AddField("type", type);
				SocketManager.GetInstance().Send(cmd);
			} 
		}
		
		private void OnFail(JsonValue json)
		{
		
		}
		
		/// <summary>
		/// This handler has two paths. With a pending packet it claims it, and both success and
		/// failure set MoneyPacket to 0 and refresh the buttons; success also plays the effect.
		/// Otherwise it checks marriage, a minimum VIP level and a minimum number of married days
		/// before opening the send dialog. Both limits default to 0.
		/// </summary>
		void OnSendMoney(GameObject go)
		{
			if (MarriageManager.GetInstance().MoneyPacket > 0){
				SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GET_RED_PACKET, (JsonValue json)=>
				 {
					MarriageManager.GetInstance().MoneyPacket = 0;
					RefreshBtn();
					mEffectCtr.Init(json);
				 }, (JsonValue json)=> {
					MarriageManager.GetInstance().MoneyPacket = 0;
					RefreshBtn();
				});
				SocketManager.GetInstance ().Send (cmd);
			}else{
				if (!IsCanDo()){
					return;
				}
				int vipLimit = GlobalConfig.GetInstance().GetGameIntByKey("sendMoneyGiftVipLimit", 0);
				int dayLimit = GlobalConfig.GetInstance().GetGameIntByKey("sendMoneyGiftMarryDayLimit", 0);
				if (PlayerInfo.GetInstance().GetVipLevel() < vipLimit){
					// The same tip is used for both the VIP check and the day check, formatted
					// with both limits.
					WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("send_money_day_vip_enough"), vipLimit, dayLimit),true);
					return;
				}
				
				// The day limit in seconds uses 86400 per day, so a dayLimit of 3 gives 259200.
				// Sending is refused while the current time minus mMarriedTime is below that
				// value.
				long limitTime = (60 * 60 * 24) * dayLimit;
				if (GameManager.GetInstance().GetCurrentTime() - MarriageManager.GetInstance().mMarriedTime < limitTime){
					WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("send_money_day_vip_enough"), vipLimit, dayLimit),true);
					return;
				}
				
				RedPacketCtr.Create();
			}
		}

		void OnFlowerPanel(GameObject go)
		{
			if (!IsCanDo()){
				return;
			}
			// Opens the flower panel for the spouse, passing the couple id as a string.
			MainZonePanelCtr.CreateFlower(MarriageManager.GetInstance().mCouple.ToString());
		}
		
		void OnRingPanel(GameObject go)
		{
			if (!IsCanDo()){
				return;
			}
			// The MaskLayerProducer component on the newly created ring panel is destroyed right
			// after creation.
			MaskLayerProducer childMask = MarriageRingPanelCtr.Create().gameObject.GetComponent<MaskLayerProducer>();
			GameObject.Destroy(childMask);
		}
		
		
		/// <summary>
		/// Checks run in order: married, not yet received, and every task row complete. The claim
		/// request is sent only after all three pass.
		/// </summary>
		private void OnGet(GameObject go)
		{
			if (!IsCanDo()){
				return;
			}
			
			if (MarriageManager.GetInstance().IsReceive){
				return;
			}
			
			for (int i = 0; i < taskItems_.Count; i++)
			{
				if (!taskItems_[i].isComplete()){
					WeakTipController.Create(LanguageManager.GetInstance().GetText("need_all_task_complete_tip"),true);
					return;
				}
			}
			
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GET_MARRIED_TASK_REWARD, SuccessGet, FailGet);
			SocketManager.GetInstance().Send(cmd);
		}
		
		/// <summary>
		/// Marks the reward as received and processes the currencies in the reply. It then calls
		/// RefreshBtn, which now shows the received marker.
		/// </summary>
		private void SuccessGet(JsonValue json)
		{
			MarriageManager.GetInstance().IsReceive = true;
			MarriageManager.GetInstance().RefreshNotif();
			RewardManager.GetInstance().ProcessCurrency(json,true,false);
			RefreshBtn();
		}
		
		private void FailGet(JsonValue json)
		{
		
		}
		
		void OnShowDetail(GameObject go)
		{
			if (!IsCanDo()){
				return;
			}
			SendGetTeamInfo();
		}
		
		/// <summary>
		/// Requests the spouse's attackTeam info, using the player's gpId and the couple id as
		/// target.
		/// </summary>
		private void SendGetTeamInfo()
		{
			if (isShow)
			{
				isShow = false;
				SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, OnGetInfoSuccess, (JsonValue json) => isShow = true);
				cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
				cmd.AddField("targetGpId", MarriageManager.GetInstance().mCouple);
				cmd.AddField("teamKey", "attackTeam");
				SocketManager.GetInstance().Send(cmd);
			}
		}
		
		/// <summary>
		/// Builds a FriendInfo from the reply's targetInfo, marks whether the spouse is a friend,
		/// and opens the friend info panel before releasing the guard.
		/// </summary>
		private void OnGetInfoSuccess(JsonValue jsonData)
		{
			JsonValue para = jsonData.Get("targetInfo");
			FriendInfoPanelController.Create(new FriendInfo(para) { isFriend = FriendManager.GetInstance().IsFrienByGpid(MarriageManager.GetInstance().mCouple) });
			isShow = true;
		}
	}
}
