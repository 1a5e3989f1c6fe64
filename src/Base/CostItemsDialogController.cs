/*
 * Runs a cost-confirmation dialog that lists the items to receive, shows a price and a currency
 * icon, and on confirm checks the player's stock of that currency before calling the caller's
 * callback and closing. Create loads one of two prefabs, gets the controller attached to it, fills
 * it through Refresh(list, ...) and stores the callback. The reward icons are built only after the
 * root's open animation finishes. The currency item type travels in mPriceIcon.spriteName and the
 * total cost in mPriceNum.text, and OnClickConfirm parses both back. GuideOpen turns the dialog
 * into a shop-type-1 mall purchase with a quantity selector, and a confirm sends a buy request
 * whose success updates StoreManager's purchase counts.
 */
using System;
using System.Collections.Generic;

namespace Base
{
    public class CostItemsDialogController
    {
        private System.Collections.Generic.List<KnapsackItem> mItemDatas;
        private UIGrid mGrid;
        private UnityEngine.GameObject preItem;

        public const string DEFAULT_PREFAB_NAME = "CostTipItemsDialog";
        public const string MALL_PREFAB_NAME = "MallCostTipItemsDialog";
        
        protected LSharpBehavior mBehavior;
        protected UnityEngine.GameObject mGameObject;
        protected UIEventListener.VoidDelegate mConfirmFun;
        protected UIEventListener.VoidDelegate mCancleFun;
        
        protected UIComponent mRoot;
        protected BJLanguageTextPair mTitle;
        protected UILabel mPriceNum;
        protected BJLanguageTextPair mCostPrefixTip;
        protected BJLanguageTextPair mConfirmBtnTitle;
        protected UISprite mPriceIcon;
        protected UIButton mGuideObj;
        protected BJLanguageTextPair mTitle1;
        protected BJLanguageTextPair mTitle2;

        //数量
        protected UILabel mNumLab;
        protected UnityEngine.GameObject mSub1Btn;
        protected UnityEngine.GameObject mSub10Btn;
        protected UnityEngine.GameObject mAdd1Btn;
        protected UnityEngine.GameObject mAdd10Btn;
        public int MaxBuyNum = 1;
        private int mBuyItemNum = 1;
        private int mItemBasePrice;
        public SystemDelegate.IntDelegate SetBuyItemNumDele;
        private bool isMallStore;
        public int mallItemId;

        /// <summary>
        /// Looks up every widget by its name on the behavior and wires the confirm, cancel and
        /// close-zone clicks. RefreshRewards is queued on the open animation's finish, so reward
        /// icons appear only once the dialog has opened. The closing Refresh() resets the price
        /// label to "0".
        /// </summary>
        public CostItemsDialogController(LSharpBehavior behavior)
        {
            mBehavior = behavior;  
            mGameObject = mBehavior.gameObject;
            mRoot = mGameObject.GetComponent<UIComponent>();
            mRoot.openAction.onFinish.Add(new EventDelegate(RefreshRewards));

            mTitle1 = mBehavior.GetTextPair("item_name_front_label");
            mTitle2= mBehavior.GetTextPair("item_name_label");
            mPriceNum = mBehavior.GetLabel("cost_price_label");
            mCostPrefixTip = mBehavior.GetTextPair("cost_confirm_tip");
            mConfirmBtnTitle = mBehavior.GetTextPair("cost_confirm");
            mPriceIcon = mBehavior.GetSprite("cost_priceIcon");
            mGuideObj = mBehavior.GetButton("guideObj");
            // The guide button is optional; only when the prefab has one does a click on it run
            // GuideOpen.
            if (mGuideObj)
            {
                UIEventListener.Get(mGuideObj.gameObject).onClick = GuideOpen;
            }

            mGrid = mBehavior.GetGrid("Grid");
            preItem = mBehavior.GetCtrl("ComKnapsackItem");

            UnityEngine.GameObject confirmObj = mBehavior.GetCtrl("comfirm_btn");
            UnityEngine.GameObject cancleObj = mBehavior.GetCtrl("cancle_btn");
            UIEventListener.Get(confirmObj).onClick = OnClickConfirm;
            UIEventListener.Get(cancleObj).onClick = OnClose;
            UIEventListener.Get(mBehavior.GetCtrl("close_zone")).onClick = OnClose;

            Refresh();
        }


        public static CostItemsDialogController Create(System.Collections.Generic.List<KnapsackItem> buyItem, KnapsackItem costItem
            , string titleFront, string titleEnd, UIEventListener.VoidDelegate confirmFun, string btnName = "cost_confirm"
            , bool isMallStore = false)
        {
            UnityEngine.GameObject obj;
            // The mall prefab is used only when isMallStore is set; every other call gets
            // DEFAULT_PREFAB_NAME.
            if (!isMallStore)
            {
                obj = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            }
            else
            {
                obj = AssetBundleLoad.Instance.CreateGameObject(MALL_PREFAB_NAME);
            }
            CostItemsDialogController controller = BaseBehavior.GetControllerObj<CostItemsDialogController>(obj);
            // isMallStore is set before Refresh so that later quantity changes in OnCountNum use
            // the mall pricing path. The callback is stored with no cancel callback.
            controller.isMallStore = isMallStore;
            controller.Refresh(buyItem, costItem, titleFront, titleEnd, btnName);
            controller.SetCallback(confirmFun);
            return controller;
        }

        /// <summary>
        /// The title, price and icon widgets are optional, but mConfirmBtnTitle is used without a
        /// null check. Example: a cost item with offset 50 and item type 3 gives price text "50"
        /// and sprite name "3". That sprite name is later parsed back as the currency type, so the
        /// atlas must name its currency sprites by item type.
        /// </summary>
        public void Refresh(System.Collections.Generic.List<KnapsackItem> buyItem, KnapsackItem costItem, string title1, string title2, string btnName)
        {
            if (mTitle1 != null)
            {
                mTitle1.label.text = title1;
            }
            if(mTitle2 !=null)
            {
                mTitle2.label.text = title2;
            }

            if (mPriceNum != null)
            {
                mPriceNum.text = costItem.GetOffset().ToString();
            }
            // Keeps the per-unit cost for OnCountNum, which multiplies it by the chosen quantity
            // outside mall mode.
            mItemBasePrice = costItem.GetOffset();

            if (mPriceIcon != null)
            {
                mPriceIcon.spriteName = costItem.GetItemType().ToString();
            }
            // Only the list reference is stored here; its icons are built later in RefreshRewards.
            mItemDatas = buyItem;

            mConfirmBtnTitle.Replace(btnName);
        }

        /// <summary>
        /// A controller that never received a list closes itself at this point. An empty list does
        /// not close it and simply leaves the grid empty. Each entry gets a cloned KnapsackItem
        /// icon under mGrid with the eidolon effect turned on and, for equipment, a star rating.
        /// repositionNow then asks the grid to lay out the new children.
        /// </summary>
        protected void RefreshRewards()
        {
            if (mItemDatas == null)
            {
                Destory();
                return;
            }
            for (int i = 0; i < mItemDatas.Count; i++)
            {
                UnityEngine.GameObject equipmentUIParent = KnapsackItemController.Create(preItem, mGrid.gameObject, mItemDatas[i], false, false);
                KnapsackIconView view = equipmentUIParent.GetComponentInChildren<KnapsackIconView>();
                view.CallMethod("CreateEidolonEffect", true);
                RefreshEquipStar(mItemDatas[i], equipmentUIParent);
            }

            mGrid.repositionNow = true;
        }

        /// <summary>
        /// Only item types that GlobalConfig reports as equipment get stars, and the star count
        /// comes from HeroManager's equipment config for that type.
        /// </summary>
        protected void RefreshEquipStar(KnapsackItem item, UnityEngine.GameObject itemObj)
        {
            KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
            int itemType = item.GetItemType();
            if (GlobalConfig.GetInstance().IsEquipmentById(itemType))
            {
                HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(itemType);

                controller.RefreshEquipmentStar(config.GetStar());
            }
        }

        /// <summary>
        /// Must run after Refresh has set mItemBasePrice, because the first click prices from it.
        /// The label starts at "1", matching mBuyItemNum's initial value. All four buttons share
        /// OnCountNum, which tells them apart by GameObject name, so the prefab names must match
        /// these strings.
        /// </summary>
        public void InitCountModel()
        {
            //buyitem number
            mNumLab = mBehavior.GetLabel("wis_select_num_label");


            mSub1Btn = mBehavior.GetCtrl("wis_sub_btn");
            mSub10Btn = mBehavior.GetCtrl("wis_sub10_btn");
            mAdd1Btn = mBehavior.GetCtrl("wis_add_btn");
            mAdd10Btn = mBehavior.GetCtrl("wis_add10_btn");

            mNumLab.text = "1";
            //number
            UIEventListener.Get(mSub1Btn).onClick = OnCountNum;
            UIEventListener.Get(mSub10Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd1Btn).onClick = OnCountNum;
            UIEventListener.Get(mAdd10Btn).onClick = OnCountNum;
        }

        /// <summary>
        /// Applies the button's step and then clamps the result to the range 1 to MaxBuyNum.
        /// Example: with MaxBuyNum 25, a count of 20 plus 10 gives 30, which is clamped to 25. A
        /// count of 3 minus 10 gives -7, which becomes 1.
        /// </summary>
        private void OnCountNum(UnityEngine.GameObject go)
        {
            //设置购买数量
            if (go.name == "wis_add_btn")
            {
                mBuyItemNum++;
            }
            else if (go.name == "wis_add10_btn")
            {
                mBuyItemNum += 10;
            }
            else if (go.name == "wis_sub_btn")
            {
                mBuyItemNum += -1;
            }
            else if (go.name == "wis_sub10_btn")
            {
                mBuyItemNum += -10;
            }


            if (mBuyItemNum <= 0)
            {
                mBuyItemNum = 1;
            }
            else if (mBuyItemNum > MaxBuyNum)
            {
                mBuyItemNum = MaxBuyNum;
            }
            // The listener receives the clamped count before the price label is updated.
            if (SetBuyItemNumDele != null)
            {
                SetBuyItemNumDele(mBuyItemNum);
            }
            mNumLab.text = mBuyItemNum.ToString();


            //set cost price
            if (isMallStore)
            {
                int currBuyNum = 0;
                DailyGiftConfig config = StoreManager.GetInstance().GetCurDailyMallGfitBagConfigs(1)[mallItemId];
                if (StoreManager.GetInstance().mBuyItemCountList[1].ContainsKey(config.GetIndex()))
                {
                    currBuyNum = StoreManager.GetInstance().mBuyItemCountList[1][config.GetIndex()];
                }

                int totalPrice = 0;
                for (int i = currBuyNum; i < currBuyNum + mBuyItemNum; i++)
                {
                    totalPrice += config.GetMallCurrencyByCount(i);
                }
                mPriceNum.text = totalPrice.ToString();
            }
            else
            {
                // Flat pricing outside mall mode: for example, a base price of 50 and a quantity
                // of 4 give "200".
                mPriceNum.text = (mItemBasePrice * mBuyItemNum).ToString();
            }
        }

        /// <summary>
        /// Replaces both callbacks. The cancel callback defaults to null, so passing only a confirm
        /// callback clears any earlier cancel callback.
        /// </summary>
        public void SetCallback(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate cancleFun = null)
        {
            mConfirmFun = confirmFun;
            mCancleFun = cancleFun;
        }

        /// <summary>
        /// Lets the caller supply the atlas that holds the currency sprites, which are named by
        /// item type.
        /// </summary>
        public void SetIconAtlas(UIAtlas atlas)
        {
            if (mPriceIcon != null)
            {
                mPriceIcon.atlas = atlas;
            }
        }

        /// <summary>
        /// Runs from the constructor, before any data has been set: it zeroes the price and
        /// refreshes the localized prefix and button texts.
        /// </summary>
        protected void Refresh()
        {
            mPriceNum.text = "0";
            mCostPrefixTip.Refresh();
            mConfirmBtnTitle.Refresh();
        }

        /// <summary>
        /// Compares the displayed total against the player's stock of the currency type parsed from
        /// the sprite name. Example: a price of 200 with 150 held shows the not-enough tip and
        /// keeps the dialog open. Otherwise the confirm callback runs first and the dialog closes
        /// afterwards, so the callback still sees the dialog's state.
        /// </summary>
        protected void OnClickConfirm(UnityEngine.GameObject obj)
        {
            int itemType = int.Parse(mPriceIcon.spriteName);
            if (int.Parse(mPriceNum.text) > KnapsackManager.GetInstance().GetItemNum(itemType))
            {
                WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(itemType));
            }
            else
            {
                if (mConfirmFun != null)
                {
                    mConfirmFun(obj);
                }
                Destory();
            }
        }

        /// <summary>
        /// The cancel callback runs before the dialog closes. GuideOpen calls this with null, so a
        /// cancel callback can receive a null object.
        /// </summary>
        public void OnClose(UnityEngine.GameObject obj)
        {
            if (mCancleFun != null)
            {
                mCancleFun(obj);
            }
            Destory();
        }

        /// <summary>
        /// Hands closing to the root UIComponent's End when the root exists; without a root it
        /// destroys the GameObject immediately.
        /// </summary>
        protected void Destory()
        {
            if (mRoot != null)
            {
                mRoot.End();
            }
            else
            {
                UnityEngine.GameObject.DestroyImmediate(mGameObject);
            }
        }

        /// <summary>
        /// Switches to mall mode for the item index stored in the guide button's GuideData, or -1
        /// when GuideData is empty. Before building the dialog it checks three things in turn: that
        /// the item exists, the VIP purchase limit, and whether one unit is affordable. Failing any
        /// of them shows a tip and closes the dialog.
        /// </summary>
        private void GuideOpen(UnityEngine.GameObject go)
        {
            int RcId = -1;
            this.isMallStore = true;
            if (!string.IsNullOrEmpty(mGuideObj.GuideData))
            {
                RcId = int.Parse(mGuideObj.GuideData);
            }
            DailyGiftConfig ShoppingConifg = StoreManager.GetInstance().GetCurDailyMallGfitBagConfigs(1)[RcId];
            if(ShoppingConifg == null)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("good_item_not_exist"));
                OnClose(null);
                return;
            }
            // A limit of 0 from the VIP table means no limit; the check below and MaxBuyNum both
            // treat it that way.
            int maxBuyCount = ShoppingConifg.GetVipBuyCount(PlayerInfo.GetInstance().GetVipLevel());
            
            int currBuyNum = 0;
            if (StoreManager.GetInstance().mBuyItemCountList[1].ContainsKey(ShoppingConifg.GetIndex()))
            {
                currBuyNum = StoreManager.GetInstance().mBuyItemCountList[1][ShoppingConifg.GetIndex()];
            }

            // The limit is tested only when a purchase record already exists; with no record, the
            // count counts as 0.
            if (maxBuyCount != 0 && StoreManager.GetInstance().mBuyItemCountList[1].ContainsKey(ShoppingConifg.GetIndex()) && StoreManager.GetInstance().mBuyItemCountList[1][ShoppingConifg.GetIndex()] >= maxBuyCount)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("mallCountNotEnought"));

                OnClose(null);
                return;
            }

            KnapsackItem CostItem = new KnapsackItem();
            CostItem.SetItemType(ShoppingConifg.GetMallCurrencyType());
            // The unit price shown is the price of the next purchase after the ones already
            // bought. The affordability check below uses that same single-unit price.
            CostItem.SetOffset(ShoppingConifg.GetMallCurrencyByCount(currBuyNum));
            if (KnapsackManager.GetInstance().GetItemNum(ShoppingConifg.GetMallCurrencyType())
                < ShoppingConifg.GetMallCurrencyByCount(currBuyNum))
            {
                Base.Currency.CreateNoEnoughCurrencyTip(ShoppingConifg.GetMallCurrencyType());
                OnClose(null);
                return;
            }

            // The title uses the name of the first reward item, so the config needs at least one
            // reward.
            Refresh(ShoppingConifg.GetRewardItems(), CostItem, string.Empty, KnapsackManager.GetInstance().GetItemName( ShoppingConifg.GetRewardItems()[0].GetItemType()) , "cost_confirm");

            SetCallback(Buy);

            if(maxBuyCount ==0)
            {
                MaxBuyNum = 500;
            }
            else
            {
                // Example: a limit of 10 with 4 already bought allows at most 6 more.
                MaxBuyNum = maxBuyCount - currBuyNum;
            }
          

            mallItemId = ShoppingConifg.GetIndex();
            InitCountModel();
            // Clears any listener, so in this mode a quantity change updates only the label and
            // the price.
            SetBuyItemNumDele = null; 
        }

        /// <summary>
        /// Runs as the confirm callback, so the dialog closes right after the request is sent,
        /// without waiting for the reply. The request carries shop type 1, the item index and the
        /// chosen quantity.
        /// </summary>
        private void Buy(UnityEngine.GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_BUY_MALL_SHOP, BuyStoreItemSucceed, BuyStoreItemFail);
          
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("shopType",1);
            command.AddField("id",mallItemId);
            command.AddField("buyNum",mBuyItemNum);
            SocketManager.GetInstance().Send(command);
            
        }

        /// <summary>
        /// Applies the currency changes from the reply and adds the bought quantity to the
        /// shop-type-1 purchase record. Example: a record of 4 plus 3 bought becomes 7. Later limit
        /// and price calculations in GuideOpen and OnCountNum read this record.
        /// </summary>
        private void BuyStoreItemSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json);
            if (StoreManager.GetInstance().mBuyItemCountList[1].ContainsKey(mallItemId))
            {
                StoreManager.GetInstance().mBuyItemCountList[1][mallItemId]+= mBuyItemNum;
            }
            else
            {
                StoreManager.GetInstance().mBuyItemCountList[1][mallItemId] = mBuyItemNum;
            }
        }


        private void BuyStoreItemFail(JsonValue json)
        {
        }

    }

} //namespace Base
