/*
 * Shows a cost confirmation dialog. Create and CreateNew both instantiate the NewCostTipDialog
 * prefab, get its CostDialogController, fill in the tip, the amount and the currency icon, and
 * store a confirm callback with no cancel callback. The constructor finds the widgets, wires the
 * confirm, cancel and background clicks, and blanks the display. A click runs the matching
 * callback and closes the dialog only when auto-close is set; with no callback, the click just
 * closes it. Closing ends the root UIComponent, or destroys the object if there is none, and then
 * broadcasts eidolon_talent_notice.
 */
namespace Base
{
    using UnityEngine;

    public class CostDialogController
    {
        public const string NEW_PREFAB_NAME = "NewCostTipDialog";

        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;

        protected bool mIsDefaultClose;

        protected UIEventListener.VoidDelegate mConfirmFun;
        protected UIEventListener.VoidDelegate mCancleFun;

        protected UIComponent mRoot;

        protected UILabel mContentTip;
        protected UILabel mPriceNum;

        protected BJLanguageTextPair mCostPrefixTip;
        protected BJLanguageTextPair mConfirmBtnTitle;
        protected BJLanguageTextPair mCancleBtnTitle;
        protected UISprite mPriceIcon;
        protected GameObject mExitBg;

        /// <summary>
        /// The parameterless Refresh at the end blanks the tip, sets the price to "0" and reloads
        /// the language texts; the public Refresh later fills in the real values.
        /// </summary>
        public CostDialogController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;
            mRoot = mGameObject.GetComponent<UIComponent>();

            mContentTip = mBehavior.GetLabel("content_tip_lab");
            mPriceNum = mBehavior.GetLabel("cost_price_label");

            mCostPrefixTip = mBehavior.GetTextPair("cost_confirm_tip");
            mConfirmBtnTitle = mBehavior.GetTextPair("cost_confirm");
            mCancleBtnTitle = mBehavior.GetTextPair("cost_cancel");
            mPriceIcon = mBehavior.GetSprite("cost_priceIcon");
            mExitBg = mBehavior.GetCtrl("cancle_bg");

            GameObject confirmBtn = mBehavior.GetCtrl("comfirm_btn");
            GameObject cancleBnt = mBehavior.GetCtrl("cancle_btn");

            UIEventListener.Get(confirmBtn).onClick = OnClickConfirm;
            UIEventListener.Get(cancleBnt).onClick = OnClickCancle;
            // Tapping the background counts as cancel.
            UIEventListener.Get(mExitBg).onClick = OnClickCancle;

            Refresh();
        }

        /// <summary>
        /// costType doubles as the icon's sprite name, so the default 1001 selects the sprite named
        /// "1001".
        /// </summary>
        public static CostDialogController Create(string contentTip, int costNum, UIEventListener.VoidDelegate confirmFun, int costType = 1001)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(NEW_PREFAB_NAME);
            CostDialogController controller = BaseBehavior.GetControllerObj<CostDialogController>(obj);
            controller.Refresh(contentTip, costNum, costType);
            // With no cancel callback, the cancel button and the background simply close the
            // dialog.
            controller.SetCallback(confirmFun, null);
            return controller;
        }

        //新费用弹窗
        public static CostDialogController CreateNew(string contentTip, int costNum, UIEventListener.VoidDelegate confirmFun, int costType = 1001)
        {
            // Same steps and prefab as Create.
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(NEW_PREFAB_NAME);
            CostDialogController controller = BaseBehavior.GetControllerObj<CostDialogController>(obj);
            controller.Refresh(contentTip, costNum, costType);
            controller.SetCallback(confirmFun, null);
            return controller;
        }

        /// <summary>
        /// Matters only when a callback is set; clicks with no callback always close the dialog.
        /// </summary>
        public void SetAutoClose(bool isClose)
        {
            mIsDefaultClose = isClose;
        }

        /// <summary>
        /// The null checks let this run on a prefab that lacks some of these widgets.
        /// </summary>
        public void Refresh(string contentTip, int costNum, int costType)
        {
            if(mContentTip != null)
            {
                mContentTip.text = contentTip;
            }

            if(mPriceNum != null)
            {
                mPriceNum.text = costNum.ToString();
            }

            if (mPriceIcon != null)
            {
                mPriceIcon.spriteName = costType.ToString();
            }
        }

        public void SetCallback(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate cancleFun = null)
        {
            mConfirmFun = confirmFun;
            mCancleFun = cancleFun;
        }

        public void SetIconAtlas(UIAtlas atlas)
        {
            if (mPriceIcon != null)
            {
                mPriceIcon.atlas = atlas;
            }
        }

      
        /// <summary>
        /// Unlike the public overload, this one has no null checks: the tip, price and text-pair
        /// widgets must all be present.
        /// </summary>
        protected void Refresh()
        {
            mContentTip.text = string.Empty;
            mPriceNum.text = "0";

            mCostPrefixTip.Refresh();
            mCancleBtnTitle.Refresh();
            mConfirmBtnTitle.Refresh();
        }

        /// <summary>
        /// With a callback, the dialog stays open unless auto-close is set, so the callback can
        /// keep it open or close it itself.
        /// </summary>
        protected void OnClickConfirm(GameObject obj)
        {
            if(mConfirmFun != null)
            {
                mConfirmFun(obj);

                if(mIsDefaultClose)
                {
                    Destory();
                }
            }
            else
            {
                Destory();
            }
        }

         /// <summary>
         /// Hides only the label of the cost prefix text, not the price or the icon.
         /// </summary>
         public void HideCost()
         {
             mCostPrefixTip.label.gameObject.SetActive(false);
         }

        protected void OnClickCancle(GameObject obj)
        {
            if (mCancleFun != null)
            {
                mCancleFun(obj);

                if (mIsDefaultClose)
                {
                    Destory();
                }
            }
            else
            {
                Destory();
            }
        }

        /// <summary>
        /// Uses UIComponent.End when the root has the component; otherwise it destroys the object
        /// at once.
        /// </summary>
        protected void Destory()
        {
            if(mRoot != null)
            {
                mRoot.End();
            }
            else
            {
                MonoBehaviour.DestroyImmediate(mGameObject);
            }

            //刷新一下
            EventNotificationCenter.GetInstance().Broadcast("eidolon_talent_notice");
        }

    }
}
