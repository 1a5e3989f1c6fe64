/*
 * Shows a modal dialog for choosing how many items to buy, paid with items of a given cost type.
 * Create instantiates the prefab, takes its controller, stores the confirm and price callbacks,
 * then calls Refresh to fill the texts and the first price. The +/- buttons change mBuyItemNum,
 * which is clamped and priced again through GetTotalCost. Confirm checks that price against the
 * cost items the player holds, passes the count to the confirm callback and closes the dialog.
 */
using System;
using UnityEngine;

namespace Base
{
    /*
    抱枕类,里面含有购买奇遇物件，购买金币人气套装
    */
    public class BuyDialogPanel
    {
        #region Field
        public const string DEFAULT_PREFAB_NAME = "BuyDialogPanel";

        //LSharpBehavior对象
        protected LSharpBehavior mBehavior = null;

        protected UIComponent mRoot;
        protected UILabel mPriceNum;//求购消费总价钱
        protected UISprite mPriceIcon;//求购消费Icon
        protected UILabel mNumLab;//求购数量

        protected GameObject mSub1Btn;//减1
        protected GameObject mSub10Btn;//减10
        protected GameObject mAdd1Btn;//加1
        protected GameObject mAdd10Btn;//加10
        protected GameObject mAddMaxBtn;//加到最大
        //购买奇遇物件函数回调
        public SystemDelegate.IntDelegate SetBuyItemNumDele = null;
        //购买替代灵魂之玉函数回调,求页面传入的道具消费
        public SystemDelegate.IntIntDelegate getCostCallback=null;
        //描述
        protected UILabel content;
        //标题
        protected UILabel title;
        //确认购买
        protected UILabel confirmBuyLab;
        //剩余量
        protected UILabel restCountLab;

        /// <summary>
        /// When false, Refresh hides the ±10 buttons, which leaves ±1 and max.
        /// </summary>
        protected bool isShowMore_;//是否显示加减更多
        /// <summary>
        /// Upper bound for the count and the value the max button jumps to. It is public, so a
        /// caller can change it after Create.
        /// </summary>
        public int MaxNum = 2000;
        int costType = 0;                       //消耗花费类型(由于WisdomItermPanel和EquipRefinPanel中只有抱枕有类型，这个字段可能无用)
        /// <summary>
        /// Starts at 1, which matches the "1" that InitCountModel writes to the count label.
        /// </summary>
        private int mBuyItemNum = 1;         //购买道具的数量
        /// <summary>
        /// Nothing here changes it, so without a cost callback the total equals the count; for
        /// example, 7 items cost 7.
        /// </summary>
        private int mItemBasePrice = 1;            //道具基础价格
        #endregion

        #region Init
        public BuyDialogPanel(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            //消费物品Icon
            mPriceIcon = mBehavior.GetSprite("cost_priceIcon");
            //消费物品数量
            mPriceNum = mBehavior.GetLabel("cost_price_label");
            //描述
            content = mBehavior.GetLabel("SnapUpDesLab");
            //标题
            title = mBehavior.GetLabel("snap_up_exchange_title_lab");
            //确定购买
            confirmBuyLab = mBehavior.GetLabel("snap_up_cost_confirm");
            //剩余量
            restCountLab = mBehavior.GetLabel("cost_rest_count");

            //确认购买按钮
            GameObject comfirmBtn = mBehavior.GetCtrl("comfirm_btn");
            //取消按钮
            GameObject cancleBtn = mBehavior.GetCtrl("cancle_btn");
            //注册按钮事件
            UIEventListener.Get(comfirmBtn).onClick = OnClickConfirm;
            // The cancel button and the close_zone area both close the dialog without calling the
            // confirm callback.
            UIEventListener.Get(cancleBtn).onClick = OnClose;
            UIEventListener.Get(mBehavior.GetCtrl("close_zone")).onClick = OnClose;
            //初始化数量模板
            InitCountModel();
        }

        /// <summary>
        /// 会显示一个
        /// </summary>
        /// <param name="costType">购买需要消费的道具类型,可能影响到des的数值</param>
        /// <param name="title">Title.标题</param>
        /// <param name="content">Content. 描述</param>
        public static BuyDialogPanel Create(int costType, SystemDelegate.IntDelegate confirmFun, string content, string title,bool isShowMore= false, SystemDelegate.IntIntDelegate getCostCallback=null)
        {
            GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            BuyDialogPanel controller = BaseBehavior.GetControllerObj<BuyDialogPanel>(prefab);
            // The confirm callback may be null; in that case confirm only closes the dialog.
            controller.SetBuyItemNumDele = confirmFun;
            // When set, this maps a count to a total price and replaces base price times count in
            // GetTotalCost.
            controller.getCostCallback = getCostCallback;
            // Runs after both callbacks are stored, because the first price label goes through
            // GetTotalCost and so through getCostCallback.
            controller.Refresh(costType, title, content, isShowMore);
            return controller;
        }

        private void Refresh(int costType_, string titleStr, string str,bool isShowMore)
        {
            costType = costType_;
            isShowMore_= isShowMore;
            // Only hides the buttons; when isShowMore is true they keep whatever state the prefab
            // gave them.
            if(!isShowMore_){
                mSub10Btn.SetActive(false);
                mAdd10Btn.SetActive(false);
            }
            confirmBuyLab.text = LanguageManager.GetInstance().GetText("equip_select_confirm_btn_lab");
            // titleStr is shown as given, while the content string is looked up as a language key.
            // The rest-count pattern is then filled with how many of the cost item the player
            // holds.
            title.text = titleStr;
            //描述
            content.text = LanguageManager.GetInstance().GetText(str);
            //物品剩余量描述
            restCountLab.text = String.Format(LanguageManager.GetInstance().GetText("knapsack_rest_count"), KnapsackManager.GetInstance().GetItemNum(costType_));
            if (mPriceIcon != null)
            {
                // The icon sprite is named by the cost type number, so type 12 would use sprite
                // "12".
                mPriceIcon.spriteName = costType_.ToString();
            }
            //请求扣除的灵魂之玉数量
            mPriceNum.text = GetTotalCost().ToString();     
        }

        /// <summary>
        /// 点击购买(确认)
        /// </summary>
        /// <param name="obj"></param>
        protected void OnClickConfirm(GameObject obj)
        {
            // The owned amount here comes from the item record, while Refresh and OnCountNum read
            // GetItemNum for the same type.
            int haveNum = KnapsackManager.GetInstance().GetItem(costType).GetNum();
            // Checks the total price (from getCostCallback when set) against the owned cost items.
            if (GetTotalCost() > haveNum)
            {
                // When funds are short, a tip is shown and the dialog stays open with the count
                // unchanged.
                Currency.CreateNoEnoughCurrencyTip(costType);
                return;
            }
            //判断是否属于订制的道具类型
            if (SetBuyItemNumDele != null)
            {//订制类型回调
                // Passes the clamped count, not the price; the caller decides what to do with it.
                SetBuyItemNumDele(mBuyItemNum);
            }
            // Once the check passes, the dialog closes whether or not a callback was set.
            mRoot.End();
        }

        /// <summary>
        /// 销毁自己
        /// </summary>
        /// <param name="go"></param>
        private void OnClose(GameObject go)
        {
            mRoot.End();
        }
        #endregion

        #region CountModel

        /// <summary>
        /// 初始化抱枕的数量选择模块的显示模块
        /// </summary>
        public void InitCountModel()
        {
            //初始化数量显示标签
            mNumLab = mBehavior.GetLabel("wis_select_num_label");

            //加减调整按钮初始化
            mSub1Btn = mBehavior.GetCtrl("wis_sub_btn");
            mSub10Btn = mBehavior.GetCtrl("wis_sub10_btn");
            mAdd1Btn = mBehavior.GetCtrl("wis_add_btn");
            mAdd10Btn = mBehavior.GetCtrl("wis_add10_btn");
            mAddMaxBtn = mBehavior.GetCtrl("wis_add_max_btn");

            //初始化值
            this.mNumLab.text = "1";

            //注册回调
            UIEventListener.Get(mSub1Btn).onClick = OnCountNum;
            // All five buttons share OnCountNum, which tells them apart by GameObject name. A
            // button renamed in the prefab would no longer match any branch.
            UIEventListener.Get(mSub10Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd1Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd10Btn).onClick = OnCountNum;
            UIEventListener.Get(mAddMaxBtn).onClick = OnCountNum;
        }

        //数量调整
        private void OnCountNum(GameObject go)
        {
            // Compares go.name with the same names that InitCountModel used to find the buttons.
            if (go.name == "wis_add_btn")
            {
                this.mBuyItemNum++;
            }
            else if (go.name == "wis_add10_btn")
            {
                this.mBuyItemNum += 10;
            }
            else if (go.name == "wis_sub_btn")
            {
                this.mBuyItemNum += -1;
            }
            else if (go.name == "wis_sub10_btn")
            {
                this.mBuyItemNum += -10;
            }
            else if (go.name == "wis_add_max_btn")
            {
                this.mBuyItemNum = MaxNum;
            }
            // First clamps to 1..MaxNum. For example, 5 minus 10 gives -5, which becomes 1; 1995
            // plus 10 becomes 2000 with the default MaxNum.
            if (mBuyItemNum <= 0)
            {
                this.mBuyItemNum = 1;
            }
            else if (this.mBuyItemNum > MaxNum)
            {
                this.mBuyItemNum = MaxNum;
            }
            // Then caps the count at the number of cost items held, so with 30 held the max button
            // gives 30. If none are held, the count ends at 0.
            if (this.mBuyItemNum > KnapsackManager.GetInstance().GetItemNum(costType))
            {
                this.mBuyItemNum = KnapsackManager.GetInstance().GetItemNum(costType);
            }
            this.mNumLab.text = mBuyItemNum.ToString();
            // The price label is recomputed from the clamped count.
            this.mPriceNum.text = GetTotalCost().ToString();
        }

        /// <summary>
        /// Returns the price for the current count; for example, with a callback that doubles the
        /// count, 6 items give 12.
        /// </summary>
        private int GetTotalCost()
        {
            //如果有记录计算价钱的Callback,则通过Callback 计算价钱
            if (getCostCallback != null)
            {
                return getCostCallback(this.mBuyItemNum);
            }
            //最终请求花费奇遇金币或替代灵魂之玉数量
            return this.mItemBasePrice * this.mBuyItemNum;
        }

        #endregion
    }
}
