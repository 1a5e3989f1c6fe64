/*
 * Shows the victory panel for a medal raid, built on the shared battle win controller. Create
 * builds the panel under the UI anchor, gets its controller and runs the base Init. Callers then
 * fill rewards through RefreshInfo and report the piece result through IsGetPiece. RefreshInfo
 * sends three currency types to the coin display and the rest to the grid. The once-more button
 * broadcasts a request, and the panel waits for the answer on rob_once_more_callback. On a repeat
 * the panel ends directly; otherwise it runs the same confirm flow as the confirm button.
 * OnDestroy removes the listener that the constructor adds.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace BattleUI
{
    /// <summary>
    /// 勋章掠夺战斗胜利结算界面
    /// </summary>
    public class MedalBattleWinPanelController : BaseBattleWinEndController
    {
        protected const string MEDAL_BATTLE_WIN_PANEL = "MedalBattleWinPanel";
        protected GameObject preItem;
        // 奖励列表
        UIGrid mRewardGird;
        // 得到勋章其中一个的提示语
        private UILabel getPieceTxt;

        // 得到的勋章名称
        private UILabel getPieceValue;

        // 没得到勋章的提示语
        private UILabel notGetPieceTip;

        // 再来一次按钮Lable
        private UILabel onceMoreBtnLabel;

        // 再来一次按钮
        private GameObject onceMoreBtn;

        // 得到勋章obj
        private GameObject getPieceObj;

        // 没得到勋章obj
        private GameObject notGetPieceObj;

        // 奖励展示
        private GameObject rewardShow;

        protected List<BallteRewardItemController> items = new List<BallteRewardItemController>();

        public MedalBattleWinPanelController(LSharpBehavior behavior) : base(behavior)
        {
            // The reward template is found under the control name nightmare_battle_reward_item and
            // hidden at once.
            preItem = mBehaviour.GetCtrl("nightmare_battle_reward_item");
            preItem.SetActive(false);
            mRewardGird = mBehaviour.GetGrid("battle_rewards");
            getPieceObj = mBehaviour.GetCtrl("get_piece");
            notGetPieceObj = mBehaviour.GetCtrl("not_get_piece");
            onceMoreBtn = mBehaviour.GetCtrl("once_more_btn");
            getPieceTxt = mBehaviour.GetLabel("get_piece_txt");
            getPieceValue = mBehaviour.GetLabel("get_piece_value");
            notGetPieceTip = mBehaviour.GetLabel("not_get_piece_tip");
            onceMoreBtnLabel = mBehaviour.GetLabel("once_more_btn_label");
            // rewardShow is the coin_icon control, which HideRewardShow switches off.
            rewardShow = mBehaviour.GetCtrl("coin_icon");

            getPieceTxt.text = LanguageManager.GetInstance().GetText("medal_get_ornament_piece");
            notGetPieceTip.text = LanguageManager.GetInstance().GetText("medal_not_get_piece");
            onceMoreBtnLabel.text = LanguageManager.GetInstance().GetText("medal_pillage_once_more");

            UIEventListener.Get(onceMoreBtn).onClick = OnOnceMore;

            // OnDestroy removes this same Callback delegate.
            EventNotificationCenter.GetInstance().AddListener<bool>("rob_once_more_callback",Callback);
        }

        public static MedalBattleWinPanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(MEDAL_BATTLE_WIN_PANEL);
            NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
            MedalBattleWinPanelController controller = BaseBehavior.GetControllerObj<MedalBattleWinPanelController>(go);
            controller.InitPanel(go);
            return controller;
        }

        protected void InitPanel(GameObject obj)
        {
            Init(obj);
        }

        public void RefreshInfo(JsonValue json)
        {
            RewardInfo info = new RewardInfo(json);
            if (info != null)
            {
                HeroRewardInfo(info.GetItems());
            }
            RefreshIcons(info);
        }

        public void IsGetPiece(JsonValue json)
        {
            // An empty list shows the not-got message. Otherwise both messages stay hidden and the
            // first entry is shown as a grid item.
            if (json.GetLength() <= 0)
            {
                getPieceObj.SetActive(false);
                notGetPieceObj.SetActive(true);
            }
            else
            {
                getPieceObj.SetActive(false);
                notGetPieceObj.SetActive(false);
                // Only the first entry is read, so with two entries the second one is not shown.
                int id = json.Get(0).Get("id").GetInt();
                int num = json.Get(0).Get("num").GetInt();

                // The piece is turned into a knapsack item from its id and num, so it is shown the
                // same way as other rewards.
                var knapsackInfo = KnapsackItem.Create(id, num, 0);
                BallteRewardItemController controller = BallteRewardItemController.Create(preItem, mRewardGird.gameObject, knapsackInfo.GetItemType(), knapsackInfo.GetOffset(), false);
                mRewardGird.repositionNow = true;
            }
        }

        public override void OnConfirm(GameObject o)
        {
            // Clicks that come before the base animation flag is set are ignored.
            if (!isAniFinish)
                return;
            FinishConfirm();
        }

        /// <summary>
        /// The confirm button and the non-repeat answer both end up here. Both hide the camera, end
        /// the panel, run the confirm callback and send battle_finish_enter.
        /// </summary>
        private void FinishConfirm()
        {

            if (CameraManager.GetInstance().cameraNode != null)
            {
                CameraManager.GetInstance().cameraNode.SetActive(false);
            }
            if (mBehaviour != null)
            {
                mBehaviour.GetComponent<UIComponent>().End();
            }
            if (mConfirmDele != null)
                mConfirmDele();
            AudioManager.GetInstance().ChangeToMainScenceMusic();
            EventNotificationCenter.GetInstance().Broadcast("battle_finish_enter");
        }

        protected void HeroRewardInfo(List<KnapsackItem> items)
        {
            // The coin display starts hidden and is shown only when a currency item is found, so a
            // reward with no currency leaves it off.
            coinIcon.gameObject.SetActive(false);
            foreach (KnapsackItem item in items)
            {
                if (item.GetItemType() == 1001 || item.GetItemType() == 1002 || item.GetItemType() == 1008)
                {
                    coinIcon.spriteName = item.GetItemType().ToString();
                    coinIcon.gameObject.SetActive(true);
                    RefreshCoin(item.GetOffset());
                }
            }
        }

        protected void RefreshIcons(RewardInfo rewardInfo)
        {
            for (int i = 0; i < rewardInfo.GetItems().Count; i++)
            {
                KnapsackItem KnapsackInfo = rewardInfo.GetItems()[i];
                // Any item outside the three currency types goes to the grid.
                if (KnapsackInfo.GetItemType() != 1001
                    && KnapsackInfo.GetItemType() != 1002
                    && KnapsackInfo.GetItemType() != 1008)
                {
                    BallteRewardItemController controller = BallteRewardItemController.Create(preItem, mRewardGird.gameObject, KnapsackInfo.GetItemType(), KnapsackInfo.GetOffset(), false);
                }
            }
            for (int i = 0; i < rewardInfo.GetHeroEquipmentItems().Count; i++)
            {
                HeroEquipmentInfo equipInfo = rewardInfo.GetHeroEquipmentItems()[i];
                // Equipment uses its equipment id, an offset of 0 and the flag set to true.
                BallteRewardItemController controller = BallteRewardItemController.Create(preItem, mRewardGird.gameObject, equipInfo.GetEquipmentId(), 0, true);
            }
            mRewardGird.repositionNow = true;
        }

        private void OnEquipItemClick(GameObject go)
        {
            HeroStoryEquipInfoController.Create(go.name);
        }

        /// <summary>
        /// This only broadcasts the request. The panel closes when the answer reaches Callback.
        /// </summary>
        private void OnOnceMore(GameObject go)
        {
            EventNotificationCenter.GetInstance().Broadcast("rob_once_more");
        }

        /// <summary>
        /// The panel always ends. When the repeat does not happen, it runs the full confirm
        /// flow, which ends the panel once.
        /// </summary>
        private void Callback(bool isOnceMore)
        {
            // mBehaviour is checked only in the repeat branch, because FinishConfirm runs its own
            // check.
            if (mBehaviour != null && isOnceMore)
            {
                // The repeat ends the panel directly; the confirm flow ends it otherwise.
                mBehaviour.GetComponent<UIComponent>().End();
            }

            if (!isOnceMore)
            {
                FinishConfirm();
            }
        }

        /// <summary>
        /// Switches off rewardShow, the coin_icon control found in the constructor.
        /// </summary>
        public void HideRewardShow()
        {
            rewardShow.SetActive(false);
        }

        void OnDestroy()
        {
            // Removes the Callback delegate that the constructor registered, so later answers no
            // longer reach this panel.
            EventNotificationCenter.GetInstance().RemoveListener<bool>("rob_once_more_callback",Callback);
        }
    }
}
