/*
 * Shows the details of one item in a panel and handles buying it from a store; subclasses extend
 * it. The constructor that takes a behavior stores it and runs the virtual InitStart. InitStart
 * looks up the panel's labels and controls, creates the buy button, and makes the close button and
 * a click on the panel root both close the panel. The Init overloads are empty hooks for
 * subclasses. Protected helpers write equipment base and extra properties or item text into the
 * description labels, and set up the head, cost and button controllers. A buy click checks the
 * discounted price against the player's currency and sends a purchase request. The reply either
 * shows the new equipment's extra properties or closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
namespace Base
{   
    public class ItemShowBaseController
    {
        protected const String GUI_PATH = "StoreBuyItemPanel";
        
        /// <summary>
        /// Used to reach the panel's GameObject and its named child controls. Only the constructor
        /// that takes a behavior sets it.
        /// </summary>
        protected LSharpBehavior mBehavior;
        /// <summary>
        /// The UIComponent on the panel root; OnClose ends it.
        /// </summary>
        private UIComponent mRoot;

        private GameObject mClose;
        
        protected UILabel mDesc;		//物品描述
        protected UILabel mDescAdd;		//物品描述2
        protected UILabel mDesc2;		//物品描述3
        protected UILabel mBuyNums;		//购买物品数量
        protected UILabel mIntroduce;  //简介

        protected GuildStandItemHeadInfoController mItemHeadInfoController;
		protected GuildStandCostController mCostController;
		protected GuildStandConfirmBtnController mBuyBtnController;
        protected GuildStandConfirmBtnController mLeftBtnController;
        protected GuildStandConfirmBtnController mSellController;

        /// <summary>
        /// The store entry being bought. OnBuy, the price check, the purchase request and
        /// ShowEquipAdditionUncheckProp all read it.
        /// </summary>
        protected StoreItemInfo mStoreInfo;
		protected int mItemId;
        public String mEquipId;

        /// <summary>
        /// Holds a copy of the last text built by ShowEquipBasicProp.
        /// </summary>
        protected String mBasePropString;
        /// <summary>
        /// Placed in front of the extra-property text in ShowEquipAdditioinProp. Nothing here
        /// assigns it, and a null string adds nothing when concatenated.
        /// </summary>
        protected String mAddPropString;
        
        /// <summary>
        /// Callbacks the owner may set. Each call site checks for null first.
        /// </summary>
        public Action actBuySuccess;
        public Action<int> actPutInBag;
        public Action<int> actSell;
        public Action<int> actObtainItem;
        public Action<int> actUseItem;
        /// <summary>
        /// The price area, hidden once an equipment purchase succeeds.
        /// </summary>
        private GameObject priceParent;
        protected GameObject starIcon;
        /// <summary>
        /// Leaves every field at its default and skips InitStart, so no control is looked up.
        /// </summary>
        public ItemShowBaseController()
        { }

        public ItemShowBaseController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // InitStart is virtual, so a subclass override runs here, before the subclass
            // constructor body.
            InitStart();
        }

        /// <summary>
        /// Controls are found by the fixed names they carry in the panel, so renaming one in the
        /// prefab breaks the lookup.
        /// </summary>
        protected virtual void InitStart()
        {
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            
            mClose = mBehavior.GetCtrl("guild_standuiclose_btn");

            mDesc = mBehavior.GetLabel("guild_standuidesc_label");
            mDescAdd = mBehavior.GetLabel("guild_standuidescadd_label");

            mIntroduce = mBehavior.GetLabel("guild_item_introduce_label");

            mDesc2 = mBehavior.GetLabel("guild_standuidesc2_label");
            mBuyNums = mBehavior.GetLabel("guild_standuibuycount_label");

            priceParent = mBehavior.GetCtrl("guild_standcostcontent_go");

            starIcon =mBehavior.GetCtrl("guild_standitemstar_label");

            //初始化购买按钮
            mBuyBtnController = new GuildStandConfirmBtnController(mBehavior, GuildLanguageString.GetInstance().guild_title_buy, OnBuy, String.Empty);

            // Both description labels start empty until a helper writes them.
            mDesc.text = String.Empty;
            mDesc2.text = String.Empty;

            UIEventListener.Get(mClose).onClick = OnClose;
            // A click on the panel root also closes it, not only the close button.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClose;
        }

        /// <summary>
        /// Empty hooks; on this class they do nothing.
        /// </summary>
        public virtual void Init(StoreItemInfo storeInfo)
        { }

        public virtual void Init(String equipId)
        { }

        public virtual void Init(int itemId, String equipId)
        { }

        public virtual void Init(int itemId, bool isUsedByHeroStroy = false)
        { }
        
        /// <summary>
        /// Reloads the head info for another item with no equipment id. The head controller must
        /// already exist, for example from OnShowTempAndWarehouse.
        /// </summary>
        public void RefreshOwnNums(int itemId)
        {
            mItemHeadInfoController.Refresh(itemId, null);
        }
        
        /// <summary>
        /// The GameObject argument is ignored, so callers pass null.
        /// </summary>
        public void OnClose(GameObject go)
        {
            mRoot.End();
        }
        
        protected void ShowEquipInfo(int itemId, String equipId, bool showAdditionProp = true)
        {
            // Equipment opens a separate EquipmentDetailTip built from equipId instead of writing
            // mDesc. Other items get their description text. The second description is written in
            // both cases.
            if (GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.Equipment)  //装备
            {
                EquipmentDetailTip detailTip = EquipmentDetailTip.Create(0);
                detailTip.Init(equipId);
            }
            else
            {
                mDesc.text = KnapsackManager.GetInstance().GetItemDesc(itemId); 
            }

            mDesc2.text = KnapsackManager.GetInstance().GetItemDescTwo(itemId);
        }

        protected void ShowEquipBasicProp()
        {
            // Fetches the base properties of mItemId with 0 as the second argument.
            List<KeyValuePair<String, String>> basicProp = GuildCommonFunc.GetEquipBasicProp(this.mItemId, 0);
            // With no list, mDesc and mBasePropString keep their earlier values.
            if (basicProp == null) return;
            StringBuilder propString = new StringBuilder(String.Empty);
            for (int i = 0; i < basicProp.Count; i++)
            {
                // Lays entries out two per row. Even indexes end with a tab and odd indexes with a
                // line break, except after the last entry. For three entries A, B and C this gives
                // A tab B newline C tab.
                if ((i + 1) % 2 == 0)
                {
                    propString.Append("[c][D2C1A6]" + basicProp[i].Key + "[-][/c]" +
                                      "[c][FFFFFF] +" + basicProp[i].Value + "[-][/c]  ");
                    if (i + 1 != basicProp.Count)
                    {
                        propString.Append("\n");
                    }
                }
                else
                {
                    propString.Append("[c][D2C1A6]" + basicProp[i].Key + "[-][/c]" +
                                      "[c][FFFFFF] +" + basicProp[i].Value + "[-][/c]  \t");
                }
            }
            mDesc.text = propString.ToString();
            mBasePropString = propString.ToString();
        }
        
        protected void ShowEquipAdditioinProp(String equipId)
        {
            StringBuilder propString = new StringBuilder(String.Empty);
            // Starts with the coloured title and a tab.
            propString.Append(GuildCommonFunc.GetColorString(GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_addition) + ":\t", "D2C1A6", true));

            EquipmentBLL equipmentBll = new EquipmentBLL();
            equipmentBll.RefreshData(equipId);
            List<KeyValuePair<String, String>> additonProp = equipmentBll.GetAdditiveProp();
            // A null list returns before mDescAdd is touched, so the title built above is dropped.
            if (additonProp == null) return;
            for (int i = 0; i < additonProp.Count; i++)
            {
                if ((i + 1) % 2 == 0)
                {
                    // Property keys are shown through their localized text, looked up under the
                    // key with a battle_prop_ prefix.
                    propString.Append("[c][D2C1A6]" + LanguageManager.GetInstance().GetText("battle_prop_" + additonProp[i].Key) + "[-][/c]" +
                                      "[c][FFFFFF] +" + additonProp[i].Value + "[-][/c]  ");
                    if (i + 1 != additonProp.Count)
                    {
                        propString.Append("\n");
                    }
                }
                else
                {
                    propString.Append("[c][D2C1A6]" + LanguageManager.GetInstance().GetText("battle_prop_" + additonProp[i].Key) + "[-][/c]" +
                                      "[c][FFFFFF] +" + additonProp[i].Value + "[-][/c]  \t");
                }
            }
            // Replaces whatever mDescAdd held before.
            mDescAdd.text = mAddPropString + propString.ToString();
        }
        
        protected void ShowEquipAdditionUncheckProp()
        {
            // Reads the item id from mStoreInfo, not from mItemId, so a store entry must be set.
            HeroEquipmentConfig equipConfig = HeroManager.GetInstance().GetEquipmentByType(mStoreInfo.GetItemId());

            if (equipConfig == null) return;

            StringBuilder propString = new StringBuilder(string.Empty);
            propString.Append(GuildCommonFunc.GetColorString(GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_addition) + ":\n", "D2C1A6", true));
            
            int extraNum = 0;
            int[] extraEquip = GuildCommonFunc.GetIntArrayFromJson("heroEquipmentStarExtraPropNum", null);
            // Adds up the extra-property counts for each star level the equipment has, stopping at
            // the end of the array. With 3 stars and counts {1,1,2,2} this gives 1+1+2 = 4.
            for (int i = 0; i < equipConfig.GetStar(); i++)
            {
                if (extraEquip != null && i < extraEquip.Length)
                {
                    extraNum += extraEquip[i];
                }
            }

            for (int i = 0; i < extraNum; i++)
            {
                // Writes one placeholder line for each extra property. The title is written even
                // when the count is zero.
                propString.Append(GuildCommonFunc.GetLanguageString("b_w_mid_starAttributeLabel") + "\n");
            }

            // Appends to the text already in mDescAdd instead of replacing it.
            mDescAdd.text = mDescAdd.text + propString.ToString();
        }

        public void SetNum(int num)
        {
            // Does nothing until the head controller exists.
            if (mItemHeadInfoController != null)
                mItemHeadInfoController.SetItemNum(num);
        }
        
        //仓库或背包和临时包
        protected void OnShowTempAndWarehouse(bool isUsedByHeroStroy = false)
        {
            // Creates the head and cost controllers on the first call and only refreshes them
            // after that. Both are built from mItemId and mEquipId.
            if (mItemHeadInfoController == null)  //为了容错
                mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mItemId, mEquipId);
            else
                mItemHeadInfoController.Refresh(mItemId, mEquipId);

            if (mCostController == null) //为了容错
                mCostController = new GuildStandCostController(mBehavior, WarehouseManager.GetInstance().GetItemCurrencyType(mItemId, mEquipId),
                                                               WarehouseManager.GetInstance().GetItemPrice(mItemId, mEquipId));
            else
                mCostController.Refresh(WarehouseManager.GetInstance().GetItemCurrencyType(mItemId, mEquipId), 
                                        WarehouseManager.GetInstance().GetItemPrice(mItemId, mEquipId));

            // Normal use shows the sell price. Hero-story use hides the price.
            if (!isUsedByHeroStroy)
            {
                mCostController.RefreshTitle(WarehouseString.GetInstance().warehouse_title_sellprice);
                mCostController.Reposition();
            }
            else
            {
                mCostController.Show(false);
            }
            
            // Only hero-story use shows the main button. Its confirm title makes OnBuy close the
            // panel. InitStart does not create the left and sell controllers, so they must be
            // assigned before this runs.
            mBuyBtnController.btnObj.SetActive(isUsedByHeroStroy);
            mBuyBtnController.RefreshTitle(GuildLanguageString.GetInstance().guild_confirm, true);
            
            mLeftBtnController.btnObj.SetActive(!isUsedByHeroStroy);
            mSellController.btnObj.SetActive(!isUsedByHeroStroy);
        }
        
        private void OnBuy()
        {
            // Acts on the button's current title key. The buy title starts a purchase and the
            // confirm title closes the panel.
            if (mBuyBtnController.titleKey.Equals(GuildLanguageString.GetInstance().guild_title_buy))
            {
                int currentDiamondNum = Currency.GetCurCurrencyNumFromType(mStoreInfo.GetCurrencyType());
                IsCurrencyWhetherEnough(currentDiamondNum);
            }
            else if (mBuyBtnController.titleKey.Equals(GuildLanguageString.GetInstance().guild_confirm))
            {
                OnClose(null);
            }
        }
        
        private void IsCurrencyWhetherEnough(int currentDiamondNum)
        {
            // The price compared is the listed price after the store's current discount event has
            // been applied.
            int storePrice = DisCountActivityFactory.CalculateDiscountVal(StoreManager.GetInstance().GetStoreDiscountEvent(), mStoreInfo.GetCurrency());
            if (currentDiamondNum < storePrice)
            {
                Currency.CreateNoEnoughCurrencyTip(mStoreInfo.GetCurrencyType());
            }
            else
            {
                SendBuyStoreItemRequest();
            }
        }

        private void SendBuyStoreItemRequest()
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_BUY_STORE_ITEM,
                new SystemDelegate.NetDelegate(BuyStoreItemSucceed),
                new SystemDelegate.NetDelegate(BuyStoreItemFail));
            // Sends the store entry id, the item id and the current shop's server id.
            command.AddField("id", mStoreInfo.GetId());
            command.AddField("type", mItemId);
            command.AddField("shopType", StoreManager.GetInstance().curStoreData.storeServerId);
            SocketManager.GetInstance().Send(command);
        }

        private void BuyStoreItemSucceed(JsonValue json)
        {
            // Applies the currency change carried in the reply.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            int currencyType = mStoreInfo.GetCurrencyType();
            // Which event is broadcast depends on the currency type. Other currency types
            // broadcast nothing.
            if (currencyType == 1002 || currencyType == 1001)
                EventNotificationCenter.GetInstance().Broadcast("buy_store_item");
            else if (currencyType == 1003)
                EventNotificationCenter.GetInstance().Broadcast("BUY_GUILD_SHOP_ITEM");

            if (actBuySuccess != null)
                actBuySuccess();

            // Equipment keeps the panel open so the player can see the extra properties the server
            // rolled.
            if (GuildCommonFunc.GetItemTypeFromId(mItemId) == ItemIdType.Equipment)
            {
                // Takes the first entry of addHeroEquipments as the new equipment.
                JsonValue jsonEquip = json.Get("addHeroEquipments").Get(0);
                ShowEquipAdditioinProp(jsonEquip.Get("id").GetString());

                // Changing the title to confirm makes the next click close the panel instead of
                // buying again.
                mBuyBtnController.RefreshTitle(GuildLanguageString.GetInstance().guild_confirm, true);
                priceParent.SetActive(false);
            }
            else
            {
                OnClose(null);
            }
        }

        private void BuyStoreItemFail(JsonValue json)
        {
            // Only a missing-guild code is handled. It shows a tip, broadcasts
            // leave_guild_recovery_3d_ui and closes all UI. Other codes do nothing.
            int errorCode = json.Get("sc").GetInt();
            if (errorCode == NetStatusCode.GUILD_ID_NOT_EXIST)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_not_in_any_guild"), true);
                EventNotificationCenter.GetInstance().Broadcast<String>("leave_guild_recovery_3d_ui", String.Empty);
                UIManager.GetInstance().CloseAllUI(true, true);
            } 
        }
    }
}
