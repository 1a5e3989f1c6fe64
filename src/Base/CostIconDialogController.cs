/*
 * Shows a purchase dialog with an item icon. Create instantiates the CostTipIconDialog prefab,
 * gets its controller, fills in the item icon, the item name, the confirm button text, the price
 * and the currency icon, and stores a confirm callback. The constructor finds the widgets and the
 * item-icon controller, wires the confirm, cancel and close_zone clicks, and blanks the display.
 * The click and close rules match CostDialogController: a callback keeps the dialog open unless
 * auto-close is set, and closing doesn't broadcast anything.
 */
namespace Base
{
    using UnityEngine;
    using System;

    public class CostIconDialogController
    {
        public const string DEFAULT_PREFAB_NAME = "CostTipIconDialog";

        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;

        protected bool mIsDefaultClose;

        protected UIEventListener.VoidDelegate mConfirmFun;
        protected UIEventListener.VoidDelegate mCancleFun;

        protected UIComponent mRoot;

        protected BJLanguageTextPair mTitle;
        protected BJLanguageTextPair mBuyItemName;
        protected UILabel mPriceNum;

        protected BJLanguageTextPair mCostPrefixTip;
        protected BJLanguageTextPair mConfirmBtnTitle;
        protected BJLanguageTextPair mCancleBtnTitle;
        protected BJLanguageTextPair mBuyItemNameDes;

        protected UISprite mPriceIcon;

        protected GameObject mIconOItem;

        protected KnapsackItemController mIconController;

        public CostIconDialogController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;
            mRoot = mGameObject.GetComponent<UIComponent>();

            mIconOItem = mBehavior.GetCtrl("comKnapsackItem");
            mTitle = mBehavior.GetTextPair("content_tip_lab");
            mPriceNum = mBehavior.GetLabel("cost_price_label");

            mCostPrefixTip = mBehavior.GetTextPair("icon_dialog_cost_des");
            mConfirmBtnTitle = mBehavior.GetTextPair("cost_icon_confirm_tip");
            mCancleBtnTitle = mBehavior.GetTextPair("cost_cancel");
            mPriceIcon = mBehavior.GetSprite("cost_priceIcon");
            mBuyItemNameDes = mBehavior.GetTextPair("cost_item_name_des");
            mBuyItemName = mBehavior.GetTextPair("cost_item_name_label");

            // Icon display is handed to the KnapsackItemController on the comKnapsackItem child;
            // Refresh passes the item to it.
            mIconController = BaseBehavior.GetControllerObj<KnapsackItemController>(mIconOItem);

            GameObject confirmBtn = mBehavior.GetCtrl("comfirm_btn");
            GameObject cancleBnt = mBehavior.GetCtrl("cancle_btn");

            UIEventListener.Get(confirmBtn).onClick = OnClickConfirm;
            UIEventListener.Get(cancleBnt).onClick = OnClose;
            // Tapping close_zone acts the same as the cancel button.
            UIEventListener.Get(mBehavior.GetCtrl("close_zone")).onClick = OnClose;


            Refresh();
        }

        /// <summary>
        /// The currency type becomes the icon's sprite name, and the dialog starts with no cancel
        /// callback.
        /// </summary>
        public static CostIconDialogController Create(KnapsackItem buyItem, string buyItemName, string title, string btnName, int costNum, int costType, UIEventListener.VoidDelegate confirmFun)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            CostIconDialogController controller = BaseBehavior.GetControllerObj<CostIconDialogController>(obj);
            controller.Refresh(buyItem, buyItemName, title, btnName, costNum, costType);
            controller.SetCallback(confirmFun, null);
            return controller;
        }

        public void SetAutoClose(bool isClose)
        {
            mIsDefaultClose = isClose;
        }

        /// <summary>
        /// The title label gets buyItemName, while the item-name text gets the name KnapsackManager
        /// returns for the item's type.
        /// </summary>
        public void Refresh(KnapsackItem buyItem, string buyItemName, string title, string btnName, int costNum, int costType)
        {
            if (mTitle != null)
            {
                mTitle.label.text = buyItemName;
            }

            if (mPriceNum != null)
            {
                mPriceNum.text = costNum.ToString();
            }

            if (mPriceIcon != null)
            {
                mPriceIcon.spriteName = costType.ToString();
            }

            // Unlike the widgets above, these calls aren't null-checked, so buyItem and the text
            // pairs must be present.
            mBuyItemName.Replace(KnapsackManager.GetInstance().GetItemName(buyItem.GetItemType()));
            mConfirmBtnTitle.Replace(btnName);

            mIconController.Refresh(buyItem, false, false);

            // Star marks are drawn only when the item type matches a hero equipment config; other
            // items show the plain icon.
            HeroEquipmentConfig equipment = HeroManager.GetInstance().GetEquipmentByType(buyItem.GetItemType());
            if (equipment != null)
            {
                mIconController.RefreshEquipmentStar(equipment.GetStar(), "xx|");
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
        /// Runs once from the constructor: it blanks the title and price and reloads the four
        /// language texts before Create fills them in.
        /// </summary>
        protected void Refresh()
        {
            mTitle.label.text = string.Empty;
            mPriceNum.text = "0";

            mCostPrefixTip.Refresh();
            mCancleBtnTitle.Refresh();
            mConfirmBtnTitle.Refresh();
            mBuyItemNameDes.Refresh();
        }

        protected void OnClickConfirm(GameObject obj)
        {
            if (mConfirmFun != null)
            {
                mConfirmFun(obj);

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
        /// Public, so callers can close the dialog as if cancel had been pressed, with the same
        /// callback and auto-close rules.
        /// </summary>
        public void OnClose(GameObject obj)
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
        /// Unlike CostDialogController, this close sends no broadcast.
        /// </summary>
        protected void Destory()
        {
            if (mRoot != null)
            {
                mRoot.End();
            }
            else
            {
                MonoBehaviour.DestroyImmediate(mGameObject);
            }
        }

    }
}
