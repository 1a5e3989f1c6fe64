/*
 * Shows the chest reward panel and opens the chest on the server as soon as the panel is built.
 * Create instantiates the panel, and Init resets the currency labels to +0 and sends the open
 * request. On success the response fills the coin and diamond labels, adds one grid icon for each
 * other reward, pads the grid with empty icons and moves the manager to the next checkpoint.
 * Closing the panel ends the UI component and reports through actOnCloseRewardUI whether the
 * request succeeded.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 暗影岛宝箱奖励界面
    /// </summary>
    public class ShadowIslandRewardInfoController
    {
        private const string GUI_PATH = "ShadowIslandRewardPanel";
        private const short SHADOW_ISLAND_OPEN_CHEST_CODE = 28404;//开宝箱协议号
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private BJLanguageTextPair mTitle;
        private UILabel mCoinAddLabel;       
        private UILabel mDiamonAddLabel;
        private UIGrid mGrid;
        private GameObject mConfirmBtn;
        private BJLanguageTextPair mConfirmTitleLabel;
        private GameObject mPreItem;
        private UIScrollView mScrollView;

        private readonly int coinType = 1001;
        private readonly int diamonType = 1002;
        /// <summary>
        /// Minimum number of icon slots the grid shows; when there are fewer real rewards, empty
        /// icons fill the rest.
        /// </summary>
        private readonly int rewardItemPreShowNum = 5;
        /// <summary>
        /// 领取奖励成功
        /// </summary>
        private bool mGetRewardSuccess;
        /// <summary>
        /// 奖励界面关闭回调(true-领取奖励成功)
        /// </summary>
        public System.Action<bool> actOnCloseRewardUI;

        public ShadowIslandRewardInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            // Control names must match the panel prefab. The text pair keys set here only take
            // effect when Init calls Refresh.
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mTitle = mBehavior.GetTextPair("shadowisland_standardtitle_label");
            mTitle.key = ShadowIslandLanguageString.GetInstance().get_reward_ui_title;
            mCoinAddLabel = mBehavior.GetLabel("shadowisland_coinadd_label");
            mDiamonAddLabel = mBehavior.GetLabel("shadowisland_diamondadd_label");
            mGrid = mBehavior.GetCtrl("shadowisland_itemreward_grid").GetComponent<UIGrid>();
            mConfirmBtn = mBehavior.GetCtrl("shadowisland_confirm_btn");
            mConfirmTitleLabel = mBehavior.GetTextPair("shadowisland_confirm_label");
            mConfirmTitleLabel.key = ShadowIslandLanguageString.GetInstance().sure;
            mPreItem = mBehavior.GetCtrl("warehouse_item_go");
            mScrollView = mBehavior.GetCtrl("shadowisland_itemreward_scrollview").GetComponent<UIScrollView>();
        }
        public static ShadowIslandRewardInfoController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ShadowIslandRewardInfoController controller = BaseBehavior.GetControllerObj<ShadowIslandRewardInfoController>(go);
            controller.Init();
            return controller;
        }

        private void Init()
        {
            Refresh();
            mPreItem.SetActive(false);
            // These defaults stay visible when the response has no coin or diamond entry.
            mCoinAddLabel.text = "+0";
            mDiamonAddLabel.text = "+0";
            mGetRewardSuccess = false;
            UIEventListener.Get(mConfirmBtn).onClick = OnExit;
            
            // The request is sent from Init, so every panel created through Create opens a chest
            // once.
            OpenChest();
            
        }
        private void Refresh()
        {
            mTitle.Refresh();
            mConfirmTitleLabel.Refresh();
        }

        public void OpenChest()
        {
            SocketNetCommand mNetCmd = new SocketNetCommand(mBehavior, SHADOW_ISLAND_OPEN_CHEST_CODE, OpenChestSuccess, OpenChestFail);
            SocketManager.GetInstance().Send(mNetCmd);
        }
        private void OpenChestSuccess(JsonValue jsonValue)
        {
            // Only this handler sets the flag, so a failed or unanswered request leaves OnExit
            // reporting false.
            mGetRewardSuccess = true;
            JsonValue itemJV = jsonValue.Get("rewardInfo");

            RewardManager.GetInstance().ProcessCurrency(jsonValue);
            // Advances the shared checkpoint id by one on every successful open.
            ShadowIslandManager.GetInstance().IncCheckPoint();
            int rewardCount = 0;
            for (int i = 0; i < itemJV.GetLength(); i++)
            {
                JsonValue jv = itemJV.Get(i);
                int type = jv.Get("type").GetInt();
                // Coin and diamond amounts go to their labels and are not counted as grid items.
                if (type == coinType)
                {
                    mCoinAddLabel.text = "+" + jv.Get("num").GetInt();
                    continue;
                }
                if (type == diamonType)
                {
                    mDiamonAddLabel.text = "+" + jv.Get("num").GetInt();
                    continue;
                }
                rewardCount++;
                ShowReward(type,jv.Get("num").GetInt());
            }
            // Pads the grid with type 0 icons up to five slots: 3 real rewards add 2 empty icons,
            // while 7 add none.
            for (int i = rewardCount; i < rewardItemPreShowNum; i++)
            {
                ShowReward(0,0);
            }
            mGrid.Reposition();
            // The scroll view is reset to its start only when there are more than five real icons,
            // that is 6 or more.
            if (rewardCount > rewardItemPreShowNum)
            {
                mScrollView.ResetPosition();
            }
        }
        private void OpenChestFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(ShadowIslandLanguageString.GetInstance().title_get_reward_fail);
        }

        /// <summary>
        /// 显示奖励物品图标
        /// </summary>
        /// <param name="type"></param>
        /// <param name="num"></param>
        private void ShowReward(int type, int num,bool isReposition = false)
        {
            WarehouseItemController controller = WarehouseItemController.Create(mGrid.gameObject, mPreItem, type);
            controller.actClick = OnItemClick;
            controller.SetItemNum(num);
            // The calls here use the default of false, and OpenChestSuccess repositions the grid
            // once after adding all icons.
            if (isReposition)
            {
                mGrid.Reposition();
            }
        }
        /// <summary>
        /// 物品点击回调
        /// </summary>
        /// <param name="itemController"></param>
        private void OnItemClick( WarehouseItemController itemController)
        {
            // Clicks on icons whose itemId is 0 open no detail panel.
            if (itemController == null || itemController.itemId == 0)
            {
                return;
            }
            KnapsackItem knapsackItem = KnapsackManager.GetInstance().GetItem(itemController.itemId);
            ItemDetailInfoPanelController.Create(knapsackItem);
        }
        /// <summary>
        /// 退出
        /// </summary>
        private void OnExit(GameObject go)
        {
            // The UI is ended before the callback runs. The callback receives false unless
            // OpenChestSuccess ran.
            mRoot.End();
            if (actOnCloseRewardUI != null)
            {
                actOnCloseRewardUI(mGetRewardSuccess);
            }
        }
    }
}
