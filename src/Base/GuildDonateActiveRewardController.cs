/*
 * Opens a panel that previews the rewards of one guild activity box. Create loads the panel and
 * calls Init. Init puts the box's target score into the localized title, hides the claim button,
 * shows a fixed label and clones one reward item per entry in the box's reward info. Tapping the
 * exit background ends the panel's UIComponent.
 */
using UnityEngine;
using Base;
namespace Base{
	public class GuildDonateActiveRewardController  {
		
		private LSharpBehavior mBehavior;
		private const string PANEL_NAME = "GuildDonateActiveRewardPanel";
		private SystemDelegate.VoidDelegate mCallback;
		
		private UILabel mTitleLab;
		
		private GameObject mRewardParent;
		private GameObject mRewardItem;
		
		private GameObject mExitBg;
		private GameObject mGainBtn;
		private UILabel mGainLab;
		private UILabel mTargetLab;
		
		/// <summary>
		/// Stays -1 until Init assigns the box id passed to Create.
		/// </summary>
		private int mBoxId = -1;
		
		public GuildDonateActiveRewardController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModol ();
		}
		
		/// <summary>
		/// 创建实例
		/// </summary>
		public static GuildDonateActiveRewardController Create(int boxId)
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);

			GuildDonateActiveRewardController c = BaseBehavior.GetControllerObj<GuildDonateActiveRewardController> (obj);
			c.Init (boxId);
			return c;
		}
		
		/// <summary>
		/// 初始化模型
		/// </summary>
		private void InitModol()
		{
			mTitleLab = mBehavior.GetLabel ("reward_title_lab");
			
			mRewardParent = mBehavior.GetCtrl ("reward_parent");
			mRewardItem = mBehavior.GetCtrl ("reward_item");
			
			mGainLab = mBehavior.GetLabel ("gain_lab");
			mTargetLab = mBehavior.GetLabel ("reward_back_lab");
			
			mExitBg = mBehavior.GetCtrl ("exit_bg");
			mGainBtn = mBehavior.GetCtrl ("gain_btn");
		}
		
		/// <summary>
		/// 初始化数据
		/// </summary>
		private void Init( int boxId)
		{
			mBoxId = boxId;
			
			UIEventListener.Get(mExitBg).onClick = OnExit;
			
			string gainFixed = LanguageManager.GetInstance ().GetText ("guild_donate_box_target_lab");
			int targetScore = GuildManager.GetInstance().GetGuildActiveBoxById(boxId).GetScore();
			// The localized text is a format string whose placeholder receives the target score.
			mTitleLab.text = string.Format (gainFixed, targetScore);
			mGainBtn.SetActive(false);
			mTargetLab.gameObject.SetActive(true);
			mTargetLab.text = LanguageManager.GetInstance().GetText("task_active_blank_label");

			RewardInfo info = GuildManager.GetInstance().GetGuildActiveBoxById(mBoxId).GetReward();
			for (int i = 0; i < info.GetItems ().Count;i++) {
				KnapsackItemController.Create(mRewardItem,mRewardParent,info.GetItems()[i],false,false);
			}
			mRewardParent.GetComponent<UIGrid>().Reposition();
			// The reward item is the template cloned for each reward. It is hidden only after all
			// clones exist and the grid has been repositioned.
			mRewardItem.SetActive(false);
		}

		void OnExit(GameObject go)
		{
			mBehavior.GetComponent<UIComponent> ().End ();
		}
	}

}
