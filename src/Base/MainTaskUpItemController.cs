/*
 * Controls one item in a main-task step-reward strip. InitInfo loads the step's info and target
 * from MainTaskManager, and RefreshDisplay then sets the item's visual state, text and click
 * handler. The state from GetStepState decides whether a click claims the reward from the server
 * or only previews its items. A successful claim runs through OnGetSuccess, which applies the
 * reward, syncs task data, calls the owner's callback and broadcasts the task tip events.
 */
namespace Base
{
	using UnityEngine;

	public class MainTaskUpItemController
	{
		private LSharpBehavior mBehavior;
		private MainTaskInfo mInfo;
		private int mTotalValue;
		private int mValue;
		private int mStep;
		/// <summary>
		/// Set only by RefreshState, and true only in the claimable state.
		/// </summary>
		private bool canGetReward = false;
		/// <summary>
		/// True when InitInfo got a real progress value rather than -1.
		/// </summary>
		private bool isCurrentStep = false;
		private SystemDelegate.VoidDelegate mGetRewardFunc;

		private GameObject selectedTip;
		private GameObject crctIcon;
		private UILabel stepTitle;
		private UILabel stepProcess;
		private UISprite boxTip;
		private GameObject leftPoint;
		private GameObject completeTip;
		private GameObject completeEffect;
		/// <summary>
		/// Blocks repeat claim requests while one is pending; the success and failure callbacks
		/// both clear it.
		/// </summary>
		private bool getProtect = false;

		private Color32 greenColor = new Color32 (173, 223, 64, 255);
		private Color32 redColor = new Color32 (240, 96, 102, 255);

		public MainTaskUpItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			selectedTip = mBehavior.GetCtrl ("step_reward_select");
			crctIcon = mBehavior.GetCtrl ("step_reward_crct_icon");
			stepTitle = mBehavior.GetLabel ("step_reward_title");
			stepProcess = mBehavior.GetLabel ("step_reward_process");
			boxTip = mBehavior.GetSprite ("step_reward_box");
			leftPoint = mBehavior.GetCtrl ("step_reward_left_point");
			completeTip = mBehavior.GetCtrl ("step_reward_complete");
			completeEffect = mBehavior.GetCtrl ("effect_parent");
		}

		public void InitInfo(int step, int value, SystemDelegate.VoidDelegate getRewardFunc)
		{
			mStep = step;
			mInfo = MainTaskManager.GetInstance ().GetStepInfoById (mStep);
			mTotalValue = MainTaskManager.GetInstance ().GetStepNumById (mStep);
			// A value of -1 marks a step other than the current one, shown as fully progressed,
			// e.g. a target of 5 displays 5/5.
			mValue = value == -1 ? mTotalValue : value;
			isCurrentStep = (value != -1);
			mGetRewardFunc = getRewardFunc;
			// The object name carries the step number, e.g. step 3 becomes step_reward_item3.
			mBehavior.gameObject.name = "step_reward_item" + mStep;
			RefreshDisplay ();
		}

		public void RefreshDisplay()
		{
			RefreshState ();
			RefreshInfo ();
			BindEvent ();
		}

		private void RefreshState()
		{
			// State 1 means the current step reached its target and the reward is claimable with
			// the effect shown. State 2 means the step is past or the whole task is complete,
			// shown with an open box. State 3 means the current step is still in progress, shown
			// in red.
			switch (GetStepState ()) {
			case 1:
				completeTip.SetActive (true);
				completeEffect.SetActive (true);
				boxTip.spriteName = "ayd_bx2";
				canGetReward = true;
				stepProcess.color = greenColor;
				break;
			case 2:
				completeTip.SetActive (true);
				completeEffect.SetActive (false);
				boxTip.spriteName = "ayd_bx2_open";
				canGetReward = false;
				stepProcess.color = greenColor;
				break;
			case 3:
				completeTip.SetActive (false);
				completeEffect.SetActive (false);
				boxTip.spriteName = "ayd_bx2";
				canGetReward = false;
				stepProcess.color = redColor;
				break;
			}
			selectedTip.SetActive (isCurrentStep);
			// The left connector is turned on only for steps after the first.
			if (mStep > 1) {
				leftPoint.SetActive (true);
			}

		}

		private void RefreshInfo()
		{
			KnapsackIconView iconView = crctIcon.GetComponent<KnapsackIconView> ();
			iconView.hideBattleType = true;
			iconView.Refresh (mInfo.stepIconId, 1, true);
			stepTitle.text = mInfo.title;
			stepProcess.text = string.Format (LanguageManager.GetInstance ().GetText ("task_process_format"), mValue, mTotalValue);
		}

		private void BindEvent()
		{
			// Assigning onClick replaces any earlier handler, so repeated refreshes do not stack
			// click handlers.
			UIEventListener.Get (mBehavior.gameObject).onClick = CheckOrGetReward;
		}

		private void CheckOrGetReward(GameObject noUse)
		{
			// While a claim is already pending, a click does nothing.
			if (canGetReward && !getProtect) {
				getProtect = true;
				SocketNetCommand cmd = new SocketNetCommand (mBehavior, NetProtocol.ON_GET_MAINTASK_REWARD, OnGetSuccess, (JsonValue json) => {
					getProtect = false;
				});
				cmd.AddField ("id", MainTaskManager.GetInstance ().GetCurrentTaskId ());
				SocketManager.GetInstance ().Send (cmd);
			} else if(!canGetReward) {
				// Any state other than claimable opens a preview of the step's reward items
				// instead.
				DailyTaskActiveUIController.Create (mInfo.rewardInfo.GetItems (), LanguageManager.GetInstance().GetText("step_reward_preview"),null);
			}
		}

		private void OnGetSuccess(JsonValue jsonData)
		{
			RewardInfo rewardInfo = new RewardInfo (jsonData);
			RewardManager.GetInstance ().ProcessCurrency (rewardInfo);
			RewardTipController.Create (rewardInfo);
			// Task data is synced before the owner's callback runs.
			MainTaskManager.GetInstance().SyncMainTaskData(jsonData);
			if (mGetRewardFunc != null) {
				mGetRewardFunc ();
			}
			EventNotificationCenter.GetInstance ().Broadcast ("task_ui_tip");
			EventNotificationCenter.GetInstance ().Broadcast ("task_tip");
			getProtect = false;
		}

		private int GetStepState()
		{
			// A completed main task shows every step as claimed, whatever its progress.
			if (MainTaskManager.GetInstance ().MainTaskIsComplete ()) {
				return 2;
			}
			else if (isCurrentStep) {
				// Claimable only when progress exactly equals the target.
				return mValue == mTotalValue ? 1 : 3;
			} else {
				return 2;
			}
		}
	}
}
