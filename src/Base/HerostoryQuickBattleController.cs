/*
 * Runs the result panel for a hero story quick battle (sweep). Create loads the panel asset and
 * stores the exit and sweep-again callbacks. Refresh then takes the reward json and the cost item,
 * fills the cost row and builds the reward grid. On the first Refresh, the grid and the finish
 * effect wait until the panel's open animation finishes; later calls build them at once. Exit
 * calls its callback and ends the panel, while sweep-again only calls its callback.
 */
using UnityEngine;
namespace Base
  {
    public class HerostoryQuickBattleController
      {
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UIGrid mGird;
        protected UIEventListener.VoidDelegate mContinueFun;
        protected UIEventListener.VoidDelegate mExitFun;
        private BJLanguageTextPair mTitleText;
        private BJLanguageTextPair mRewardText;
        private BJLanguageTextPair mContinueBtnText;
        private BJLanguageTextPair mSweepCostDes;
        private UISprite mCostSprite;
        private UILabel mCostNumLabel;
        private UnityEngine.GameObject mCostObj;
        private UnityEngine.GameObject mCloseBtn;
        private UnityEngine.GameObject mSweepAgainBtn;
        private UnityEngine.GameObject mRewardItem;
        private UnityEngine.GameObject mExitZone;

        private RewardInfo mRewardInfo;
        /// <summary>
        /// Stays true until the private Refresh first runs, which tells the public Refresh to wait
        /// for the open animation.
        /// </summary>
        private bool isFirstRefresh = true;
        public HerostoryQuickBattleController(LSharpBehavior behavior)
          {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();

            mTitleText = mBehavior.GetTextPair("quick_panel_title");
            mTitleText.Refresh();
            mContinueBtnText = mBehavior.GetTextPair("hstory_sweep_again_label");
            mContinueBtnText.Refresh();
            mRewardText = mBehavior.GetTextPair("hstroy_sweep_reward_Label");
            mRewardText.Refresh();
            mSweepCostDes = mBehavior.GetTextPair("Hs_sweep_cost_des_label");
            mSweepCostDes.Refresh();
            mGird = mBehavior.GetGrid("reward_Grid");
            mRewardItem = mBehavior.GetCtrl("hero_battle_reward_item");
            mRewardItem.SetActive(false);
            mSweepAgainBtn = mBehavior.GetCtrl("hstory_sweep_again_btn");
            mCloseBtn = mBehavior.GetCtrl("exit_btn");
             mExitZone= mBehavior.GetCtrl("exit_zone");
            mCostSprite = mBehavior.GetSprite("cost_Sprite");
            mCostNumLabel = mBehavior.GetLabel("cost_num_label");
            mCostObj = mBehavior.GetCtrl("cost_obj");

            UIEventListener.Get(mCloseBtn).onClick = OnClickExit;
            UIEventListener.Get(mExitZone).onClick= OnClickExit;
            UIEventListener.Get(mSweepAgainBtn).onClick = OnClickSweep;
        }

        public static HerostoryQuickBattleController Create(JsonValue json, KnapsackItem costItem, UIEventListener.VoidDelegate exitCb, UIEventListener.VoidDelegate sweepCb)
          {
            UnityEngine.GameObject go = AssetBundleLoad.Instance.CreateGameObject("HeroStoryQuickBattlePanel");
            HerostoryQuickBattleController controller = BaseBehavior.GetControllerObj<HerostoryQuickBattleController>(go);
            controller.Init(json, costItem, exitCb, sweepCb);
            return controller;
          }

        /// <summary>
        /// Only the two callbacks are stored here; the reward and cost data come in through
        /// Refresh.
        /// </summary>
        private void Init(JsonValue json, KnapsackItem costItem, UIEventListener.VoidDelegate exitCb, UIEventListener.VoidDelegate sweepCb)
          {
            mContinueFun = sweepCb;
            mExitFun = exitCb;
          }

        //刷新新的主界面
        public void Refresh(JsonValue json, KnapsackItem costItem)
          {
            // The cost row is hidden once the player's level reaches the global
            // "heroStoryFreeSweepLimit". With the default of 0, any non-negative level hides it,
            // and nothing here shows it again.
            if (GlobalConfig.GetInstance().GetGameIntByKey("heroStoryFreeSweepLimit", 0) <= HeroManager.GetInstance().GetLevel())
              {
                mCostObj.SetActive(false);
              }
            mRewardInfo= new RewardInfo(json);
            // The cost number comes from the item's offset, and the cost sprite is named after the
            // item's type id.
            mCostNumLabel.text = costItem.GetOffset().ToString();
            mCostSprite.spriteName = costItem.GetItemType().ToString();
            if (isFirstRefresh)
              {
                // The grid and effect wait for onFinish so they do not appear before the panel has
                // opened. The flag turns false only when the deferred call actually runs.
                mRoot.openAction.onFinish.Add(new EventDelegate(Refresh));
              }
            else
              {
                Refresh();
              }
          }
        private void Refresh()
          {
           
            RefreshIcons(mRewardInfo);
                // Each run adds a new "quick_finish_obj" effect under the panel and adjusts its
                // depth relative to the panel's depth.
                var effect = AssetBundleLoad.Instance.LoadObject<GameObject>("quick_finish_obj", ".prefab");
                var effectObj = NGUITools.AddChild(mBehavior.gameObject, effect);
                NGUIUtility.AdjustPanelDepth(effectObj, mBehavior.GetComponent<UIPanel>().depth, false);
                isFirstRefresh=false;
          }

        protected void RefreshIcons(RewardInfo rewardInfo)
          {
            // Old reward entries are purged first, so a second sweep does not stack its rewards on
            // top of the first.
            BJUtility.PurgeChildren(mGird.gameObject, true,false);
            KnapsackItem moneyItem = null;
            for (int i = 0; i < rewardInfo.GetItems().Count; ++i)
              {
                KnapsackItem item = rewardInfo.GetItems()[i];
                // The first item of type 1008 is placed at the front of the grid. The second loop
                // skips every 1008 item, so any further 1008 items are not shown.
                if (item.GetItemType() == 1008)
                  {
                    moneyItem = item;
                    break;
                  }
              }
            if (moneyItem != null)
              {
                BattleUI.BallteRewardItemController moneyItemController = BattleUI.BallteRewardItemController.Create(mRewardItem, mGird.gameObject, moneyItem.GetItemType(), moneyItem.GetOffset(), false);
              }
            for (int i = 0; i < rewardInfo.GetItems().Count; ++i)
              {
                KnapsackItem item = rewardInfo.GetItems()[i];
                if (item.GetItemType() == 1008)
                  {
                    continue;
                  }
                // Types 1001 and 1002 are never shown in the grid.
                if (item.GetItemType() == 1001 || item.GetItemType() == 1002)
                  {
                    continue;
                  }
                BattleUI.BallteRewardItemController controller = BattleUI.BallteRewardItemController.Create(mRewardItem, mGird.gameObject, item.GetItemType(), item.GetOffset(), false);
              }

            // Equipment rewards come last. Each is created from its equipment id with count 0 and
            // the last flag set to true.
            for (int i = 0; i < rewardInfo.GetHeroEquipmentItems().Count; ++i)
              {
                HeroEquipmentInfo info = rewardInfo.GetHeroEquipmentItems()[i];
                BattleUI.BallteRewardItemController controller = BattleUI.BallteRewardItemController.Create(mRewardItem, mGird.gameObject, info.GetEquipmentId(), 0, true);
              }
            // Setting repositionNow makes the grid lay out the newly added children.
            mGird.repositionNow = true;

          }
        private void OnClickSweep(UnityEngine.GameObject go)
          {
            if (mContinueFun != null)
              {
                // Each callback receives null instead of the clicked object, and sweep-again
                // leaves the panel open.
                mContinueFun(null);
              }
          }

        private void OnClickExit(UnityEngine.GameObject go)
          {
            if (mExitFun != null)
              {
                mExitFun(null);
              }
            // The exit callback runs before the root component is ended.
            mRoot.End();
          }

      }

  }
