 
/*
 * Runs a quantity-picking purchase dialog. A Create overload spawns the prefab and stores the
 * confirm callback and options, then Refresh sets the cost icon, texts and total price. Every step
 * button routes to OnCountNum, which adjusts the count, clamps it to 1..MaxNum and redraws count
 * and price. OnClickConfirm can check the player's stock of the cost item first; it then passes
 * the chosen count, not the price, to the callback and closes the dialog.
 */
using UnityEngine;
 
namespace Base
{
    public class SnapUpBuyDialogController
    {
      

        public const string DEFAULT_PREFAB_NAME = "SnapUpBuyDialog";

        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected UILabel mPriceNum;
        protected UISprite mPriceIcon;

        //！关于数量选择控制部分
        protected UILabel mNumLab;//数量label公用
        protected UILabel mConfirmLab;
        protected GameObject mSub1Btn;
        protected GameObject mSub10Btn;
        protected GameObject mAdd1Btn;
        protected GameObject mAdd10Btn;
        protected GameObject mAddMaxBtn;
        /// <summary>
        /// Receives the chosen quantity, not the total cost.
        /// </summary>
        public SystemDelegate.IntDelegate SetBuyItemNumDele;

        /// <summary>
        /// Only the first Create overload sets this; when true, the +10 button adds 10 instead of
        /// 100.
        /// </summary>
        private bool isMarriage = false;

        /// <summary>
        /// When false, confirm skips the stock check and always calls back.
        /// </summary>
        private bool mIsCheck = true;
        /// <summary>
        /// Upper bound for the count. It is public, so a caller can change it after Create, and the
        /// next button press clamps to the new value.
        /// </summary>
        public int MaxNum = 2000;//这个数量控制数量的上限
        private int mBuyItemNum = 1;
        /// <summary>
        /// Price per unit; the shown total is mBuyItemNum times this, e.g. 3 units at 50 show 150.
        /// </summary>
        private int mItemBasePrice = 1;
        /// <summary>
        /// Item type whose owned count is compared with the total on confirm; its number is also
        /// used as the price icon's sprite name.
        /// </summary>
        private int mCostItemType = 1002;


        protected UILabel Content;

        public SnapUpBuyDialogController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mConfirmLab = mBehavior.GetLabel("snap_up_cost_confirm");
            mPriceIcon = mBehavior.GetSprite("cost_priceIcon");
            mPriceNum = mBehavior.GetLabel("cost_price_label");

            Content = mBehavior.GetLabel("SnapUpDesLab");
            GameObject comfirmGO = mBehavior.GetCtrl("comfirm_btn");
            GameObject cancelGO = mBehavior.GetCtrl("cancle_btn");
            UIEventListener.Get(comfirmGO).onClick = OnClickConfirm;
            UIEventListener.Get(cancelGO).onClick = OnClose;
            UIEventListener.Get(mBehavior.GetCtrl("close_zone")).onClick = OnClose;

            //购买数量选择初始化
            InitCountModel();
        }
        public static SnapUpBuyDialogController Create(bool ismarry, int costType, SystemDelegate.IntDelegate confirmFun, string str = "SnapUpDesLab", bool isCheck = true, string conBtnLabKey = "snap_up_cost_confirm", int singleCost = 1)
        {
            // This overload uses the "MarriageTipBuyDialog" prefab instead of DEFAULT_PREFAB_NAME,
            // and it is the only one that sets isMarriage.
            GameObject gui_obj = AssetBundleLoad.Instance.CreateGameObject("MarriageTipBuyDialog");
            SnapUpBuyDialogController ctrl = gui_obj.GetControllerObj<SnapUpBuyDialogController>();
            ctrl.SetBuyItemNumDele = confirmFun;
            ctrl.mIsCheck = isCheck;
            ctrl.mItemBasePrice = singleCost;
            ctrl.isMarriage = ismarry;
            // Called last so that the total price uses singleCost rather than the default of 1.
            ctrl.Refresh(costType, str, conBtnLabKey);
            return ctrl;
        }
        public static SnapUpBuyDialogController Create(int costType, SystemDelegate.IntDelegate confirmFun,string str="SnapUpDesLab",bool isCheck=true,string conBtnLabKey="snap_up_cost_confirm",int singleCost=1)
        {

            GameObject gui_obj = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            SnapUpBuyDialogController ctrl = gui_obj.GetControllerObj<SnapUpBuyDialogController>();
            ctrl.SetBuyItemNumDele = confirmFun;
            ctrl.mIsCheck = isCheck;
            ctrl.mItemBasePrice = singleCost;
            ctrl.Refresh(costType,str,conBtnLabKey);
            return ctrl;
        }

        /// <summary>
        /// 显示花费,显示的金额需要自己手动计算，如果是金币类的传1
        /// </summary>
        private void Refresh(int costType_,string str,string key)
        {
            mCostItemType = costType_;
            mConfirmLab.text = LanguageManager.GetInstance().GetText(key);
            // "SnapUpDesLab" acts as a marker for the default localized description; any other
            // value is shown as literal text and is not looked up.
            if (str == "SnapUpDesLab")
            {
                Content.text = LanguageManager.GetInstance().GetText("SnapUpDesLab");
            }
            else
            {
                Content.text = str;
            }

            if (mPriceIcon != null)
            {
                // The icon atlas must hold a sprite whose name is the cost type's number.
                mPriceIcon.spriteName = costType_.ToString();
            }
            mPriceNum.text = (mBuyItemNum * mItemBasePrice).ToString();
        }
        protected void OnClickConfirm(GameObject obj)
        {
            if (mIsCheck)
            {
                KnapsackItem itemGoldIcon = KnapsackManager.GetInstance().GetItem(mCostItemType);
                int goldHasNum = int.Parse(itemGoldIcon.GetNum().ToString());

                BJDebug.LogCG("==================" + goldHasNum);
                // Compares against the full total, e.g. 4 units at 30 need 120 owned. On a
                // shortage the dialog stays open and no callback runs.
                if (mBuyItemNum * mItemBasePrice > goldHasNum)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_mat"), true);
                    return;
                }
            }
            if (SetBuyItemNumDele != null)
            {
                SetBuyItemNumDele(mBuyItemNum);
            }
            // The dialog closes here only after a confirm that passed the check; OnClose also ends
            // it but never calls back.
            mRoot.End();
        }
        
        private void OnClose(GameObject go)
        {
            mRoot.End();
        }

        //！关于数量选择控制部分
        public void InitCountModel()
        {
            mNumLab = mBehavior.GetLabel("wis_select_num_label");
            mSub1Btn = mBehavior.GetCtrl("wis_sub_btn");
            mSub10Btn = mBehavior.GetCtrl("wis_sub10_btn");
            mAdd1Btn = mBehavior.GetCtrl("wis_add_btn");
            mAdd10Btn = mBehavior.GetCtrl("wis_add10_btn");
            mAddMaxBtn = mBehavior.GetCtrl("wis_add_max_btn");

            mNumLab.text = "1";

            UIEventListener.Get(mSub1Btn).onClick = OnCountNum;
            UIEventListener.Get(mSub10Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd1Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd10Btn).onClick = OnCountNum;
            UIEventListener.Get(mAddMaxBtn).onClick = OnCountNum;
        }
        //！按钮响应控制部分（点击的时候改变数量）
        private void OnCountNum(GameObject go)
        {
            // The clicked button is identified by its object name, so these names must match the
            // controls bound in InitCountModel.
            if (go.name == "wis_add_btn")
            {
                mBuyItemNum += 1;
            }
            else if (go.name == "wis_add10_btn")
            {
                // Adds 100 per click in the default dialog and 10 in the marriage one.
                mBuyItemNum += isMarriage ? 10 : 100;
            }
            else if (go.name == "wis_sub_btn")
            {
                mBuyItemNum += -1;
            }
            else if (go.name == "wis_sub10_btn")
            {
                mBuyItemNum += -10;
            }
            else if (go.name == "wis_add_max_btn")
            {
                mBuyItemNum = MaxNum;
            }
            //不能小于1个
            if (mBuyItemNum <= 0)
            {
                // Any count of 0 or below becomes 1, e.g. 5 minus 10 gives -5 and is reset to 1.
                mBuyItemNum = 1;
            }
            //不能大于总个数上限
            else if (mBuyItemNum > MaxNum)
            {
                // A count above the bound is capped, e.g. 1995 plus 100 gives 2095, which becomes
                // MaxNum 2000.
                mBuyItemNum = MaxNum;
            }

            mNumLab.text = mBuyItemNum.ToString();
            // The price follows the count, so the label always shows count times unit price.
            mPriceNum.text = (mItemBasePrice * mBuyItemNum).ToString();
        }
    }


}
