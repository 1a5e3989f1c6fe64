/*
 * Create loads the panel, obtains the controller and calls Init, which looks up the controls,
 * wires the buttons, reads the unit price and currency for mType from WarehouseManager and draws
 * the first state. Each button changes mSellKnapsackItemNum and calls RefreshSelectNum, which
 * redraws count, button colliders and total cost from the owned count read fresh from
 * KnapsackManager. Confirming sends one sell request; success, failure and exit all close the
 * panel through mRoot.End.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Dialog for choosing how many of item mType to sell and asking the server to sell them. The
    /// count runs from 1 up to the amount held.
    /// </summary>
    public class WarehouseItemSellController
    {
        private const string GUI_PATH = "WarehouseItemSellPanel";

        public GameObject subtractlBtnObj = null;
        public GameObject addBtnObj = null;
        public GameObject maxBtnObj = null;
        public GameObject affirmSellBtnObj = null;
        public GameObject exitBtn_ = null;
        public UILabel selectNumLabel = null;

        public int mType;
        public int mSellKnapsackItemNum = 1;
        public int mSellUnitPriceNum;
        public GuildStandItemHeadInfoController mItemHeadInfoController;
        public GuildStandCostController mCostController;

        public UIComponent mRoot;
        public LSharpBehavior mBehavior;

        /// <summary>
        /// Only the behavior is stored here; every control field stays null until Init runs.
        /// </summary>
        public WarehouseItemSellController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public static WarehouseItemSellController Create(int type)
        {
            GameObject newObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            WarehouseItemSellController comp = BaseBehavior.GetControllerObj<WarehouseItemSellController>(newObj);
            comp.Init(type);
            return comp;
        }

        public void Init(int type)
        {
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            subtractlBtnObj = mBehavior.GetCtrl("wis_subtractl_btn");
            addBtnObj = mBehavior.GetCtrl("wis_add_btn");
            maxBtnObj = mBehavior.GetCtrl("wis_max_btn");
            affirmSellBtnObj = mBehavior.GetCtrl("wis_affirm_sell_btn");
            exitBtn_ = mBehavior.GetCtrl("exitBtn");
            selectNumLabel = mBehavior.GetLabel("wis_select_num_label");

            UIEventListener.Get(subtractlBtnObj).onClick = OnClickSubtractlBtn;
            UIEventListener.Get(addBtnObj).onClick = OnClickAddBtn;
            UIEventListener.Get(maxBtnObj).onClick = OnClickMaxBtn;
            UIEventListener.Get(affirmSellBtnObj).onClick = OnClickAffirmSellBtn;
            UIEventListener.Get(exitBtn_).onClick = OnExitPanel;

            mType = type;
            // A missing price config yields 0 from GetItemPrice, making every total 0.
            mSellUnitPriceNum = WarehouseManager.GetInstance().GetItemPrice(mType);
            mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mType);
            mCostController = new GuildStandCostController(mBehavior, WarehouseManager.GetInstance().GetItemCurrencyType(mType, null), mSellUnitPriceNum);
            RefreshSelectNum();
        }

        private void RefreshSelectNum()
        {
            int ownNum = KnapsackManager.GetInstance().GetItemNum(mType);
            // The label reads selected/owned, for example 3/10.
            selectNumLabel.text = string.Format("{0}/{1}", mSellKnapsackItemNum, ownNum);
            // Disabling colliders makes the buttons unclickable at the limits: subtract is off at
            // 1, add and max are off once the count reaches the amount owned.
            subtractlBtnObj.GetComponent<Collider>().enabled = mSellKnapsackItemNum > 1;
            addBtnObj.GetComponent<Collider>().enabled = mSellKnapsackItemNum < ownNum;
            maxBtnObj.GetComponent<Collider>().enabled = mSellKnapsackItemNum < ownNum;
            // The total is unit price times count, for example 50 × 3 = 150.
            mCostController.Refresh(WarehouseManager.GetInstance().GetItemCurrencyType(mType, null), mSellUnitPriceNum * mSellKnapsackItemNum);
        }

        public void OnClickSubtractlBtn(GameObject go)
        {
            // The guard repeats the collider limit so the count never drops below 1.
            if (mSellKnapsackItemNum > 1)
            {
                mSellKnapsackItemNum--;
            }
            RefreshSelectNum();
        }

        public void OnClickAddBtn(GameObject go)
        {
            if (mSellKnapsackItemNum < KnapsackManager.GetInstance().GetItemNum(mType))
            {
                mSellKnapsackItemNum++;
            }
            RefreshSelectNum();
        }

        public void OnClickMaxBtn(GameObject go)
        {
            // Max jumps straight to everything held, read at click time.
            mSellKnapsackItemNum = KnapsackManager.GetInstance().GetItemNum(mType);
            RefreshSelectNum();
        }

        public void OnClickAffirmSellBtn(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.SELL_WAREHOUSE_ORDINARY_ITEM, SellItemSucceed, SellItemFail);
            // isHeroEquipment 0 marks the sell as an ordinary item rather than hero equipment.
            command.AddField("isHeroEquipment", 0);
            command.AddField("itemId", mType);
            command.AddField("itemNum", mSellKnapsackItemNum);
            SocketManager.GetInstance().Send(command);
        }

        public void SellItemSucceed(JsonValue json)
        {
            // Currency gains in the reply are applied before the panel closes.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            mRoot.End();
        }

        private void SellItemFail(JsonValue jsonData)
        {
            // A failed sell shows the localized sell_item_fail tip and also closes the panel.
            WeakTipController.Create(LanguageManager.GetInstance().GetText("sell_item_fail"), true);
            mRoot.End();
        }

        private void OnExitPanel(GameObject go)
        {
            mRoot.End();
        }
    }
}
