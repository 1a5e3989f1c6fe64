/*
 * Shows the victory panel for a nightmare battle, built on the shared battle win controller.
 * Create builds the panel under the UI anchor, gets its controller and runs the base Init.
 * RefreshInfo then sends three currency types to the coin display and other items and hero
 * equipment to the reward grid, leaving type 100003 out. Once the base animation flag is set,
 * confirming hides the camera node if it exists, ends the panel through mRoot, runs the confirm
 * callback and broadcasts battle_finish_enter.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace BattleUI
{

    public class NightmareWinPanelController : BaseBattleWinEndController
    {
        protected const string NIGHTMARE_BATTLE_WIN_PATH = "nightmare_win_panel";
        protected GameObject preItem;
        // 奖励列表
        UIGrid mRewardGird;

        // 噩梦提示语
        UILabel nightmareInfoLabel;

        protected List<BallteRewardItemController> items = new List<BallteRewardItemController>();


        public NightmareWinPanelController(LSharpBehavior behavior) : base(behavior)

        {

            // mRoot is set here because OnConfirm ends the panel through it.
            mRoot = mBehaviour.GetComponent<UIComponent>();
           
            preItem = mBehaviour.GetCtrl("nightmare_battle_reward_item");
            // The reward template is hidden at once, so only its clones under the grid are seen.
            preItem.SetActive(false);
            mRewardGird = mBehaviour.GetGrid("battle_rewards");
            nightmareInfoLabel = mBehaviour.GetLabel("nightmare_battle_reward_tip");
            // The tip text is set once from the language table when the controller is built.
            nightmareInfoLabel.text = LanguageManager.GetInstance().GetText("continue_for_get_reward");

        }



        public static NightmareWinPanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(NIGHTMARE_BATTLE_WIN_PATH);
            NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
            NightmareWinPanelController controller = BaseBehavior.GetControllerObj<NightmareWinPanelController>(go);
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

        public override void OnConfirm(GameObject o)
        {
            // Clicks that come before the base animation flag is set are ignored.
            if (!isAniFinish)
                return;

            // The camera node is hidden only when it exists, then the panel ends.
            if (CameraManager.GetInstance().cameraNode != null)
                CameraManager.GetInstance().cameraNode.SetActive(false);
            mRoot.End();
            if (mConfirmDele != null)
                mConfirmDele();
            EventNotificationCenter.GetInstance().Broadcast("battle_finish_enter");
        }

        protected void HeroRewardInfo(List<KnapsackItem> items)
        {
            // The coin display is hidden first and shown only when a currency item is found.
            coinIcon.gameObject.SetActive(false);
            foreach (KnapsackItem item in items)
            {
                if (item.GetItemType() == 1001 || item.GetItemType() == 1002 || item.GetItemType() == 1008)
                {
                    coinIcon.spriteName = item.GetItemType().ToString();
                    coinIcon.gameObject.SetActive(true);
                    // With several currency items, the icon ends up showing the type of the last
                    // one.
                    RefreshCoin(item.GetOffset());
                }
            }
        }

        protected void RefreshIcons(RewardInfo rewardInfo)
        {
            for (int i = 0; i < rewardInfo.GetItems().Count; i++)
            {
                KnapsackItem KnapsackInfo = rewardInfo.GetItems()[i];
                if (KnapsackInfo.GetItemType() != 1001 
                    && KnapsackInfo.GetItemType() != 1002
                    && KnapsackInfo.GetItemType() != 1008
                    && KnapsackInfo.GetItemType() != 100003) // 这是battle动画是否播放的key
                {
                    BallteRewardItemController controller = BallteRewardItemController.Create(preItem, mRewardGird.gameObject, KnapsackInfo.GetItemType(), KnapsackInfo.GetOffset(), false);
                }
            }
            // Each hero equipment reward gets a grid item made from its equipment id, with offset
            // 0 and the flag set to true.
            for (int i = 0; i < rewardInfo.GetHeroEquipmentItems().Count; i++)
            {
                HeroEquipmentInfo equipInfo = rewardInfo.GetHeroEquipmentItems()[i];
                BallteRewardItemController controller = BallteRewardItemController.Create(preItem, mRewardGird.gameObject, equipInfo.GetEquipmentId(), 0, true);
            }
            // Asks the NGUI grid to lay out its new children on its next update.
            mRewardGird.repositionNow = true;
        }
        void OnEquipItemClick(GameObject go)
        {
            HeroStoryEquipInfoController.Create(go.name);
        }
    }

}
