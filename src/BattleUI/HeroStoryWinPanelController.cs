/*
 * Shows the victory panel for a hero story battle, built on the shared battle win controller.
 * Create builds the panel under the UI anchor, gets its controller and runs the base Init. A
 * caller then passes reward JSON to RefreshInfo, which also refreshes member info. RefreshInfo
 * sends three currency types to the coin display and every other item and each hero equipment to
 * the reward grid. Once the base animation flag is set, confirming destroys the panel and
 * navigates back into the hero story page at the chosen menu and point.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace BattleUI
{
    public class HeroStoryWinPanelController : BaseBattleWinEndController
    {
        protected const string HERO_BATTLE_WIN_PATH = "hero_story_win_panel";
        protected GameObject preItem;
        UIGrid mRewardGird;
        protected List<BallteRewardItemController> items = new List<BallteRewardItemController>();
        /// <summary>
        /// The reward template is hidden at once, so only its clones under the grid are seen.
        /// </summary>
        public HeroStoryWinPanelController(LSharpBehavior behavior):base(behavior)
        {
            preItem = mBehaviour.GetCtrl("hero_battle_reward_item");
            preItem.SetActive(false);
            mRewardGird = mBehaviour.GetGrid("battle_rewards");
        }

        public static HeroStoryWinPanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(HERO_BATTLE_WIN_PATH);
            NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
            HeroStoryWinPanelController controller = BaseBehavior.GetControllerObj<HeroStoryWinPanelController>(go);
            controller.InitPanel(go);
            return controller;
        }

        protected void InitPanel(GameObject obj)
        {
            Init(obj);
        }

        public void RefreshInfo(JsonValue json)
        {
            // One RewardInfo feeds both the coin display and the grid, and between them they cover
            // each item once.
            RewardInfo info = new RewardInfo(json);
            if (info != null)
            {
                HeroRewardInfo(info.GetItems());
            }
            RefreshIcons(info);
            RefreshBattleMemberInfo(json);
        }

        public override void OnConfirm(GameObject o)
        {
            // Clicks that come before the base animation flag is set are ignored.
            if (!isAniFinish)
                return;
            CameraManager.GetInstance().cameraNode.SetActive(false);
            // The panel object is destroyed before the callback and the navigation run.
            UnityEngine.Object.Destroy(mBehaviour.gameObject);
            if (mConfirmDele != null)
                mConfirmDele();
            JsonValue json = JsonValue.Array();
            int nearlyCurPointIndex = HeroStoryManager.GetInstance().curChooseIndex;
            int curChoseMenuId = HeroStoryManager.GetInstance().curChoseMenuId;
            // The page path names guideObj with the menu id first and then the point index. For
            // example, menu 2 and index 5 give HeroStoryPanel/guideObj(2,5).
            json.Add("HeroStoryPanel/guideObj(" + curChoseMenuId + "," + nearlyCurPointIndex + ")");
            // Every UI is closed first, and only then is the page path opened.
            UIManager.GetInstance().CloseAllUI(false, true);
            NavigationManager.Instance.OpenPage(json);
            AudioManager.GetInstance().ChangeToMainScenceMusic();
            EventNotificationCenter.GetInstance().Broadcast("battle_finish_enter");
        }


        protected void HeroRewardInfo(List<KnapsackItem> items)
        {
            foreach (var item in items)
            {
                // Items of type 1001, 1002 or 1008 go to the coin display. When several appear,
                // the icon ends up showing the type of the last one.
                if (item.GetItemType() == 1001 || item.GetItemType() == 1002 || item.GetItemType() == 1008)
                {
                    coinIcon.spriteName = item.GetItemType().ToString();
                    RefreshCoin(item.GetOffset());
                }
            }
        }

        protected void RefreshIcons(RewardInfo rewardInfo)
        {
            for (int i = 0; i < rewardInfo.GetItems().Count; i++)
            {
                KnapsackItem KnapsackInfo = rewardInfo.GetItems()[i];
                // This is the reverse of the currency check, so each item lands either in the coin
                // display or in the grid.
                if (KnapsackInfo.GetItemType() != 1001 
                    && KnapsackInfo.GetItemType() != 1002
                    && KnapsackInfo.GetItemType() != 1008)
                {
                    BallteRewardItemController controller = BallteRewardItemController.Create(preItem, mRewardGird.gameObject, KnapsackInfo.GetItemType(),KnapsackInfo.GetOffset(), false);
                }
            }
            for (int i = 0; i < rewardInfo.GetHeroEquipmentItems().Count; i++)
            {
                HeroEquipmentInfo equipInfo = rewardInfo.GetHeroEquipmentItems()[i];
                // Equipment is shown by its equipment id, with an offset of 0 and the final flag
                // set to true, unlike ordinary items.
                BallteRewardItemController controller = BallteRewardItemController.Create(preItem, mRewardGird.gameObject, equipInfo.GetEquipmentId(),0,true);
            }
            // repositionNow asks the NGUI grid to lay out its new children on its next update.
            mRewardGird.repositionNow = true;
        }
        void OnEquipItemClick(GameObject go)
        {
            HeroStoryEquipInfoController.Create(go.name);
        }
    }
}
