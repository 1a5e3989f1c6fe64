/*
 * Purchase panel for one shop equipment config looked up by id. Init loads the config, fetches the
 * controls, builds the item header and calls Refresh. Refresh resets the count to 1 and works out
 * the most the player can afford from the cost items in the knapsack. The plus and minus buttons
 * change the count within 1 to MaxNum and redraw the "needed/owned" cost labels. Confirm sends the
 * buy request, and both success and failure close the panel.
 */
using UnityEngine;

namespace Base
{
	public class ShopBuyItemPanelController
	{
        private const string GUI_PATH = "ShopBuyItemPanel";

        private LSharpBehavior mBehavior;
        //物品头控制器
        public GuildStandItemHeadInfoController mItemHeadInfoController;

        //购买物品的数据
        private ShopEquipmentConfig mData;
        //可购买物品的最大数量
        int MaxNum;
        //上次选择消耗物品的消耗数量
        int mPreCostItemNum;
        //物品最大数量
        int mItemNum;
        //物品类别
        int mType;

        //基础控件
        protected UILabel mNumLab;                  //物品Label

        protected GameObject mSub1Btn;              //-1按钮
        protected GameObject mSub10Btn;             //-10按钮
        protected GameObject mAdd1Btn;              //+1按钮
        protected GameObject mAdd10Btn;             //+10按钮

        //CostItem基础值

        //消耗道具小图标
        private GameObject[] mCostItems;
        //消耗道具列表
        private GameObject mCostItemGrid;
        //消费道具小图标
        private GameObject mCostItem;



        //要购买物品的数量
        int mBuyItemNum;
        //范围控件
        UIComponent mRoot;

        public GameObject affirmSellBtnObj;
        public GameObject exitBtn_;

        /// <summary>
        /// Only the behavior and root are set here; the controls are fetched later by Init through
        /// InitModle.
        /// </summary>
        public ShopBuyItemPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
        }

        public static ShopBuyItemPanelController Create(int id)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ShopBuyItemPanelController ctrl = BaseBehavior.GetControllerObj<ShopBuyItemPanelController>(panelObj);
            ctrl.Init(id);
            return ctrl;
        }

        public void Init(int id)
        {
            mData = StoreManager.GetInstance().GetShopEquipConfig(id);
            // This must come before Refresh, which writes to mNumLab and the cost grid that
            // InitModle looks up.
            InitModle();
            mType = mData.GetKnapsackType();
            // The header is built from the config's knapsack type, not from the shop id.
            mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mType, null);
            Refresh();
            UIEventListener.Get(affirmSellBtnObj).onClick = OnClickAffirmBtn;
        }

        private void InitModle()
        {
            mCostItem = mBehavior.GetCtrl("CostItemIcon");
            mCostItemGrid = mBehavior.GetCtrl("CostItemGrid");
            affirmSellBtnObj = mBehavior.GetCtrl("wis_affirm_sell_btn");
            exitBtn_ = mBehavior.GetCtrl("exitBtn");

            InitCountModel();
        }

        public void InitCountModel()
        {
            mNumLab = mBehavior.GetLabel("wis_select_num_label");
            mSub1Btn = mBehavior.GetCtrl("wis_sub_btn");
            mSub10Btn = mBehavior.GetCtrl("wis_sub10_btn");

            mAdd1Btn = mBehavior.GetCtrl("wis_add_btn");
            mAdd10Btn = mBehavior.GetCtrl("wis_add10_btn");

            mNumLab.text = "1";

            // All four buttons share one handler, which tells them apart by the GameObject name.
            UIEventListener.Get(mSub1Btn).onClick = OnCountNum;
            UIEventListener.Get(mSub10Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd1Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd10Btn).onClick = OnCountNum;

        }

        private void OnCountNum(GameObject go)
        {
            if (go.name == "wis_add_btn")
            {
                mBuyItemNum++;
            }
            else if (go.name == "wis_add10_btn")
            {
                mBuyItemNum = mBuyItemNum + 10;
            }
            else if (go.name == "wis_sub_btn")
            {
                mBuyItemNum = mBuyItemNum - 1;
            }
            else if (go.name == "wis_sub10_btn")
            {
                mBuyItemNum = mBuyItemNum - 10;
            }
            else if (go.name == "wis_add_max_btn")
            {
                mBuyItemNum = MaxNum;
            }

            // The lower bound is checked first. When MaxNum is 0, a count that drops to 0 or below
            // becomes 1, while a count that rises ends at 0. With MaxNum 20, pressing -10 at 3
            // gives -7 and then 1, and pressing +10 at 15 gives 25 and then 20.
            if (mBuyItemNum <= 0)
            {
                mBuyItemNum = 1;
            }
            else if (mBuyItemNum > MaxNum)
            {
                mBuyItemNum = MaxNum;
            }

            mNumLab.text = mBuyItemNum.ToString();

            RefreshCost();
        }


        /// <summary>
        /// The count is reset to 1 before MaxNum is known, so if the player can afford nothing,
        /// confirm is refused by the MaxNum check.
        /// </summary>
        private void Refresh()
        {
            mBuyItemNum = 1;
            mNumLab.text = mBuyItemNum.ToString();


            mItemNum = KnapsackManager.GetInstance().GetItemNum(mType);

            int iMax = 0;
            int i = 0;
            // MaxNum is the smallest whole number of purchases any single cost item allows. For
            // example, owning 25 of an item at 10 each allows 2, and owning 7 at 2 each allows 3,
            // so MaxNum is 2. With no cost items it stays 0.
            foreach (var v in mData.GetCostInfo().GetCostItems())
            {
                // The first cost item seeds the minimum, and each later item can only lower it.
                if (i == 0)
                {
                    iMax = KnapsackManager.GetInstance().GetItemNum(v.GetItemType()) / v.GetOffset();
                }
                else
                {
                    int affordNum = KnapsackManager.GetInstance().GetItemNum(v.GetItemType()) / v.GetOffset();
                    if (iMax > affordNum)
                    {
                        iMax = affordNum;
                    }
                }
                i++;
            }
            MaxNum = iMax;
            RefreshCost();
        }

        private void OnClickAffirmBtn(GameObject go)
        {
            // Guards against buying more than owned items allow and shows a short tip instead of
            // sending.
            if (mBuyItemNum > MaxNum)
            {
                WeakTipController.Create(
                    LanguageManager.GetInstance().GetText("shop_equip_item_not_enough"), true);
                return;
            }

            // The request carries the config id and the chosen count, and the reply is handled by
            // OnSuccess or OnFail.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_BUY_SHOP_EQUIP, OnSuccess, OnFail);
            cmd.AddField("id", mData.GetId());
            cmd.AddField("buyNum", mBuyItemNum);

            SocketManager.GetInstance().Send(cmd);
        }

        private void OnSuccess(JsonValue json)
        {
                // Rewards and currency changes in the reply are applied before the panel closes.
                RewardManager.GetInstance().ProcessCurrency(json, true, false);

                mRoot.End();
        }

        private void OnFail(JsonValue json)
        {
            mRoot.End();
        }

        /// <summary>
        /// The first call builds one icon per cost item, and later calls reuse them by index. Each
        /// label reads needed/owned, so buying 3 at 10 each while owning 25 shows "30/25".
        /// </summary>
        private void RefreshCost()
        {
            // An empty grid means the icons have not been built yet; once it has children, the
            // existing mCostItems array is reused.
            if (mCostItemGrid.transform.childCount == 0)
            {
                int iTemp = 0;
                mCostItems = new GameObject[
                    mData.GetCostInfo().GetCostItems().Count];
                foreach (var v in mData.GetCostInfo().GetCostItems())
                {
                    // Each icon is a copy of the template mCostItem and is stored in mCostItems in
                    // the same order as the cost items, which the reuse branch relies on.
                    GameObject costItemObj = Object.Instantiate(mCostItem);
                    NGUIUtility.SetParent(costItemObj,mCostItemGrid);
                    costItemObj.SetActive(true);
                    costItemObj.GetComponent<KnapsackIconView>().Refresh(v.GetItemType(), false);
                    costItemObj.name = v.GetItemType().ToString();
                    mCostItems[iTemp] = costItemObj;
                    UILabel lNum = costItemObj.transform.Find("CostLab").GetComponent<UILabel>();
                    lNum.text = mBuyItemNum * v.GetOffset() + "/" +
                                KnapsackManager.GetInstance().GetItemNum(v.GetItemType());
                    iTemp++;
                }
                // The grid is asked to lay out again after all icons are added.
                mCostItemGrid.GetComponent<UIGrid>().repositionNow = true;
            }
            else
            {
                int k = 0;
                foreach (GameObject v in mCostItems)
                {
                    v.GetComponent<KnapsackIconView>().Refresh(
                        mData.GetCostInfo().GetCostItems()[k].GetItemType(), false);
                    UILabel lNum = v.transform.Find("CostLab").GetComponent<UILabel>();
                    lNum.text = mBuyItemNum  * mData.GetCostInfo().GetCostItems()[k].GetOffset()+ "/" +
                                KnapsackManager.GetInstance().GetItemNum(mData.GetCostInfo().GetCostItems()[k].GetItemType());
                    k++;
                }
            }
        }
	}	
}
