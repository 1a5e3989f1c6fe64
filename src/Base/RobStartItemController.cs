/*
 * Runs one card in the convoy start selection list, showing a type-specific title, box icon,
 * reward icons and a selected marker. Create instantiates the card and Init fills it from a
 * RobStartConfig. Only type 4 shows a buy button, which checks item 1002 against the cost and the
 * owner's mNoChioseing flag before opening a cost dialog. Confirming the dialog sends
 * ROB_SELECT_BUY_COMMAND; a successful reply updates currency and tells the owning
 * RobStartController which type is now selected, and a failed reply maps known status codes to
 * tips.
 */
using UnityEngine;

namespace Base
{
    public class RobStartItemController
    {
        /// <summary>
        /// Used both as the length of the title label array and as the only config type that shows
        /// the buy button.
        /// </summary>
        private const int ROB_TYPE = 4;
        /// <summary>
        /// Knapsack item id that is compared against the buy cost and passed to the cost dialog as
        /// its currency.
        /// </summary>
        private const int COST_TYPE = 1002;
        private LSharpBehavior mBehavior;

        /// <summary>
        /// Owning controller: its mNoChioseing flag gates buying, and its ChangeSelectType receives
        /// the type returned by the server.
        /// </summary>
        RobStartController mRob;

        RobStartConfig mRobStarConfig;

        UISprite mRobStratItemIcon;
        UILabel mRobStartSelectBuyBtnLabel;
        UILabel[] mRobStratItemTitleLabel = new UILabel[ROB_TYPE];
        UISprite mRobStratItemTitleSprite;

        GameObject mRobStartItemRewardParent;
        GameObject mRobStartRewardItem;
        GameObject mRobStartSelectItemSelect;
        GameObject mRobStartSelectBuyBtn;
        /// <summary>
        /// Binds the widgets and the buy handler once per card.
        /// </summary>
        public RobStartItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRobStartSelectBuyBtnLabel = mBehavior.GetLabel("rob_start_select_buy_btn_label");
            mRobStratItemTitleLabel[0] = mBehavior.GetLabel("rob_strat_item_title_label1");
            mRobStratItemTitleLabel[1] = mBehavior.GetLabel("rob_strat_item_title_label2");
            mRobStratItemTitleLabel[2] = mBehavior.GetLabel("rob_strat_item_title_label3");
            mRobStratItemTitleLabel[3] = mBehavior.GetLabel("rob_strat_item_title_label4");
            mRobStratItemTitleSprite = mBehavior.GetSprite("rob_strat_item_title_bg");
            mRobStratItemIcon = mBehavior.GetSprite("rob_strat_item_sprite");

            mRobStartItemRewardParent = mBehavior.GetCtrl("rob_start_item_reward_parent");
            mRobStartRewardItem = mBehavior.GetCtrl("rob_start_reward_item");
            mRobStartSelectItemSelect = mBehavior.GetCtrl("rob_start_select_item_select");
            mRobStartSelectBuyBtn = mBehavior.GetCtrl("rob_start_select_buy_btn");
            UIEventListener.Get(mRobStartSelectBuyBtn).onClick = OnBuyBtn;
        }

        /// <summary>
        /// The type number is appended to the clone's name, so a type-3 card ends up named
        /// "&lt;template name&gt;3".
        /// </summary>
        public static RobStartItemController Create(GameObject parent
                                                    , GameObject preItem
                                                    , RobStartConfig config
                                                    , bool select
                                                    , RobStartController robStart)
        {
            GameObject ui = NGUITools.AddChild(parent, preItem);
            ui.name += config.GetType();
            ui.SetActive(true);

            RobStartItemController ctrl = BaseBehavior.GetControllerObj<RobStartItemController>(ui);
            ctrl.Init(config, robStart, select);
			return ctrl;
		}


        /// <summary>
        /// Refresh and InitReward read the stored config, so it must be assigned first.
        /// </summary>
        public void Init(RobStartConfig config, RobStartController robStart, bool select)
        {
            mRobStarConfig = config;
            mRob = robStart;
            Refresh();
            InitReward();
            RefreshType(select);
        }

        /// <summary>
        /// Builds one small-atlas knapsack icon per reward entry, cloning the reward template under
        /// the reward parent.
        /// </summary>
        private void InitReward()
        {
            for (int i = 0; i < mRobStarConfig.GetRewardInfo().GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(mRobStarConfig.GetRewardInfo().Get(i));
                GameObject go = KnapsackItemController.Create(mRobStartRewardItem, mRobStartItemRewardParent, item, false, false);
                go.GetComponent<LSharpBehavior>().CallMethod("RefreshSmallAtlas", true);
            }
        }

        private void Refresh()
        {
            if (mRobStarConfig.GetType() == ROB_TYPE)
            {
                //刷新
                mRobStartSelectBuyBtn.SetActive(true);
            }
            else
            {
                //不刷新
                mRobStartSelectBuyBtn.SetActive(false);
			}
            mRobStartSelectBuyBtnLabel.text = RobManager.GetInstance().GetBuyConvoyRewardMoneyCost().ToString();
            // The config type must be 1 to 4; type 3, for example, uses label index 2 ("label3"),
            // and the same number also picks the text key, the "box" sprite and the title
            // background.
            mRobStratItemTitleLabel[mRobStarConfig.GetType() - 1].gameObject.SetActive(true);
            mRobStratItemTitleLabel[mRobStarConfig.GetType() - 1].text = LanguageManager.GetInstance().GetText("rob_strat_item_title_label_" + mRobStarConfig.GetType());
            mRobStratItemIcon.spriteName =  "box" + mRobStarConfig.GetType();
            mRobStratItemTitleSprite.spriteName = "hs_title_bg" + mRobStarConfig.GetType();
        }

        /// <summary>
        /// Enough of item 1002 while the owner allows a choice opens the cost dialog. If the owner
        /// does not allow a choice, the wait tip is shown whatever the balance. Otherwise the
        /// player lacks the cost and gets that tip.
        /// </summary>
        private void OnBuyBtn(GameObject go)
        {
            //弹出购买界面 
            if (KnapsackManager.GetInstance().GetItemNum(COST_TYPE) >= RobManager.GetInstance().GetBuyConvoyRewardMoneyCost() && mRob.mNoChioseing)
            {
                CostDialogController.Create(LanguageManager.GetInstance().GetText("rob_get_high_reaward_label")
                                    , RobManager.GetInstance().GetBuyConvoyRewardMoneyCost()
                                    , SendBugHighGetRewardCommand
                                    , COST_TYPE).SetAutoClose(true);
            }
            else if (!mRob.mNoChioseing)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_refresh_wait"), true);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_need_cost_not_compelete"), true);
            }
        }

        /// <summary>
        /// Confirm callback of the cost dialog; the command carries no payload, and the reply is
        /// routed to the success or fail handler.
        /// </summary>
        void SendBugHighGetRewardCommand(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ROB_SELECT_BUY_COMMAND,
                                    LoadRobBuySuccess, LoadRobBuyFail);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// A null reply is ignored; otherwise currency is applied before the owner switches to the
        /// server's currentType.
        /// </summary>
        private void LoadRobBuySuccess(JsonValue jsonData)
        {
            if (jsonData == null)
            {
                return;
            }
            RewardManager.GetInstance().ProcessCurrency(jsonData, false, false);
            mRob.ChangeSelectType(jsonData.Get("currentType").GetInt(), false);
        }

        /// <summary>
        /// Each of the three known status codes shows its own tip; any other code shows nothing.
        /// </summary>
        private void LoadRobBuyFail(JsonValue jsonData)
        {
            int statusCode = jsonData.Get("sc").GetInt();
            if (statusCode == NetStatusCode.ROB_CONVOYED_COUNT_IS_NULL)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_convoyed_count_is_null"), true);
            }
            if (statusCode == NetStatusCode.ROB_LAST_NOT_COMPELETE)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_last_not_compelete"), true);
            }
            if (statusCode == NetStatusCode.ROB_MAX_TYPE)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_max_type"), true);
            }
        }

        //刷新选中类型
        public void RefreshType(bool typeShow)
        {
            mRobStartSelectItemSelect.SetActive(typeShow);
        }
    }
}
