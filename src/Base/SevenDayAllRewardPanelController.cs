/*
 * Shows the cumulative task reward panel: a progress bar of received tasks, one box per reward
 * tier, and a claim button. Create loads the panel, InitModel finds its widgets, and Init sets
 * texts and builds the boxes. SetStatus then asks every box whether it can be claimed and picks
 * one of three button states. A claim goes to the server, and on success the claimable box ids are
 * recorded in the shared activity data, the buttons are refreshed and the parent is notified.
 */
using UnityEngine;
namespace Base
{
	public class SevenDayAllRewardPanelController : NPBaseContentController
	{
		private const string PANEL_NAME = "ActiveAllRewardPanel";
		private GameObject mReceiveBtn;
		private UILabel mReceiveBtnLab;
		private GameObject mDontReceiveBtn;
		private UILabel mDontReceiveBtnLab;
		private GameObject mHasReceiveObj;
		private UILabel mExplainTitleLab;
		private UILabel mExplainValLab;
		
		private UILabel mRewardTitleLab;
		private UISlider mActiveBar;
		private UISprite mActiveBarPreSpr;
		private UILabel mActiveProgressLab;
		private GameObject mActiveBoxParent;
		private GameObject mActiveBoxItem;
		
		/// <summary>
		/// Number of reward tiers from the config; SetStatus compares it with the received count to
		/// tell "nothing yet" from "all received".
		/// </summary>
		private int mTaskRewardAllCount;
		/// <summary>
		/// Progress value read once in Init from the shared activity data; it is the numerator of
		/// the progress bar.
		/// </summary>
		private int mReceiveTaskCount;
		private JsonValue mReceivedJsonArray;
		
		private SevenDayAllRewardItemController[] mAllRewardItems;
		private SystemDelegate.VoidDelegate mRecDel;
		
		public SevenDayAllRewardPanelController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}
		
		/// <summary>
		/// Loads the panel prefab under parent, then Init must run before the panel is shown, since
		/// it builds the reward boxes.
		/// </summary>
		public static SevenDayAllRewardPanelController Create(GameObject parent,SystemDelegate.VoidDelegate recDel)
		{
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
			NGUIUtility.SetParent(panelObj,parent);
			SevenDayAllRewardPanelController controller = BaseBehavior.GetControllerObj<SevenDayAllRewardPanelController>(panelObj);
			controller.Init(recDel);
			return controller ;
		}
		
		private void InitModel()
		{
			mReceiveBtn = mBehavior.GetCtrl("receive_btn");
			mReceiveBtnLab = mBehavior.GetLabel("receive_btn_lab");
			UIEventListener.Get(mReceiveBtn).onClick = OnReceive;
			mDontReceiveBtn = mBehavior.GetCtrl("no_receive_btn");
			mDontReceiveBtnLab = mBehavior.GetLabel("no_receive_btn_lab");
			mHasReceiveObj = mBehavior.GetCtrl("has_receive");
			
			mRewardTitleLab = mBehavior.GetLabel("reward_title_lab");
			mExplainTitleLab = mBehavior.GetLabel("explain_title_lab");
			mExplainValLab = mBehavior.GetLabel("explain_val_lab");
			mActiveBar = mBehavior.GetSlider("active_bar");
			mActiveBarPreSpr = mBehavior.GetSprite("Foreground");
			mActiveBoxParent = mBehavior.GetCtrl("active_box_parent");
			mActiveBoxItem = mBehavior.GetCtrl("active_box_obj");
			mActiveProgressLab = mBehavior.GetLabel("progress_lab");
		}
		
		
		private void Init(SystemDelegate.VoidDelegate recDel)
		{
			mRecDel = recDel;
			mExplainTitleLab.text = LanguageManager.GetInstance().GetText("seven_day_all_reward_explain_title");
			mExplainValLab.text = LanguageManager.GetInstance().GetText("seven_day_all_reward_explain_val");
			mRewardTitleLab.text = LanguageManager.GetInstance().GetText("seven_day_all_reward_title");
			mReceiveBtnLab.text = LanguageManager.GetInstance().GetText("seven_day_all_reward_get_btn");
			mDontReceiveBtnLab.text = LanguageManager.GetInstance().GetText("seven_day_all_reward_get_btn");
			mReceiveTaskCount = ActivityDataManager.instance.GetActNPData().GetReceiveListCount();
			RefreshReward();
			SetStatus();
		}
		
		/// <summary>
		/// The config list must hold at least one entry, or reading the last element throws.
		/// </summary>
		private void RefreshReward()
		{
			ActivityNPConfig actConfig = ActivityDataManager.instance.GetActNPConfig();
			System.Collections.Generic.List<ActivityNPRewardConfig> allTask = actConfig.GetAllRewardTaskList();
			// Sorted by id so that the last entry, whose target sets the bar's full value, is the
			// one with the highest id.
			allTask.Sort((x,y)=> { 
				return x.GetId().CompareTo(y.GetId());
			});
			mTaskRewardAllCount = allTask.Count;
			int maxActive = allTask[allTask.Count - 1].GetTargetValue();
			mActiveBarPreSpr.width = 1120;
			// Bar fill is received count over the top target: 3 of 7 gives 0.4286, and the label
			// shows 42%.
			mActiveBar.value = mReceiveTaskCount / (float)maxActive;
			mActiveProgressLab.text = (int)(mActiveBar.value * 100)+"%";
			// Space between boxes along the bar: with width 1120 and a top target of 7, (1120 -
			// 30) / 7 is about 155.7 per unit of progress.
			float boxgap = (mActiveBarPreSpr.width - 30) / (float)maxActive;
			mAllRewardItems = new SevenDayAllRewardItemController[mTaskRewardAllCount];
			for(int i = 0 ; i < mTaskRewardAllCount ; i ++){
				mAllRewardItems[i] = SevenDayAllRewardItemController.Create(mActiveBoxParent,mActiveBoxItem,allTask[i],boxgap,maxActive);
			}
			// The template box is hidden after the boxes are cloned from it.
			mActiveBoxItem.SetActive(false);
			if(mActiveBar.value >= 1){
				// A full bar is widened to 1176.
				mActiveBarPreSpr.width = 1176;
			}
		}
		
		/// <summary>
		/// Sets the status.根据获得奖励综合各宝箱数值判定 是否存在未领取的宝箱
		/// </summary>
		private void SetStatus()
		{
			bool isCanReceive = false;
			// Once one box is claimable the else branch still calls SetStatusAndIsCanReceive, so
			// every box updates its own look.
			foreach(SevenDayAllRewardItemController item in mAllRewardItems){
				if(!isCanReceive){
					isCanReceive = item.SetStatusAndIsCanReceive();
				}else{
					item.SetStatusAndIsCanReceive();
				}
			}
			if(isCanReceive){
				mReceiveBtn.SetActive(true);
				mDontReceiveBtn.SetActive(false);
				mHasReceiveObj.SetActive(false);
			}else{
				// No box is claimable: if fewer tiers were received than exist, the inactive
				// button shows; otherwise the received mark shows.
				if(mTaskRewardAllCount > ActivityDataManager.instance.GetActNPData().GetReceiveAllRewardCount()){
					mReceiveBtn.SetActive(false);
					mDontReceiveBtn.SetActive(true);
					mHasReceiveObj.SetActive(false);
				}else{
					mReceiveBtn.SetActive(false);
					mDontReceiveBtn.SetActive(false);
					mHasReceiveObj.SetActive(true);
				}
			}
		}
		/// <summary>
		/// Raises the receive event.点击了领取总奖励的按钮
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnReceive(GameObject go)
		{
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ACTIVITY_NP_RECE_ALL_TASK,ReceiveSuccess);
			SocketManager.GetInstance().Send(cmd);
		}
		
		/// <summary>
		/// Receives the success.领取成功
		/// </summary>
		/// <param name="json">Json.</param>
		private void ReceiveSuccess(JsonValue json){
			// An empty rewardInfo array is treated as a failed claim and shows an error tip
			// instead of paying.
			if(json.Get("rewardInfo").GetLength() > 0)
			{//有奖励
				RewardManager.GetInstance().ProcessCurrency(json, true, false);
				RefreshReceiveMessage();
				if(mRecDel != null){//向父类推送刷新消息
					mRecDel();
				}
			}else
			{//没有奖励
				WeakTipController.Create(LanguageManager.GetInstance().GetText("seven_day_all_reward_errow_message"), true);
			}
		}
		/// <summary>
		/// Refreshs the receive message.更新领取成功之后需要刷新的状态自身
		/// </summary>
		private void RefreshReceiveMessage(){
			// Records the id of every box that still reports claimable in the shared activity
			// data, then SetStatus recomputes the buttons.
			foreach(SevenDayAllRewardItemController item in mAllRewardItems){
				bool isRec = item.SetStatusAndIsCanReceive();
				if(isRec){//可领取判定
					ActivityDataManager.instance.GetActNPData().AddAllRecId(item.GetId());
				}
			}
			SetStatus();
		}
		/// <summary>
		/// Raises the dont receive all event.自身没有可领取的奖励
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnDontReceiveAll(GameObject go)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("seven_day_all_reward_no_get_message"), true);
		}
		
		
		public override void HideObj(){
			// Destroys the whole panel object rather than hiding it.
			UnityEngine.Object.Destroy(mBehavior.gameObject);
		}
	}

}
