/*
 * Shows the details of one item in a panel on its own, without the base class, and has its own
 * copies of the same helpers. Each static Create loads the StoreBuyItemPanel prefab, gets an
 * ItemShowController for it through BaseBehavior.GetControllerObj, and calls one Init. The four
 * Init paths cover a store entry to buy, owned equipment by id, a warehouse item with an equipment
 * id, and a plain item id that may be shown for hero-story use. The constructor finds every
 * control and creates the buy, left and sell buttons, hiding the last two. Clicks act on each
 * button's current title key, so the Init path that set the title decides what a click does.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
namespace Base
{   
    public class ItemShowController
    {
        /// <summary>
        /// The prefab name that every Create overload loads.
        /// </summary>
        private const String GUI_PATH = "StoreBuyItemPanel";
        
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        private GameObject mClose;
        
        private UILabel mDesc;		//物品描述
        private UILabel mDescAdd;		//物品描述2
        private UILabel mDesc2;		//物品描述3
        private UILabel mBuyNums;		//购买物品数量
        private UILabel mIntroduce;  //简介

        private GuildStandItemHeadInfoController mItemHeadInfoController;
		private GuildStandCostController mCostController;
		private GuildStandConfirmBtnController mBuyBtnController;
        private GuildStandConfirmBtnController mLeftBtnController;
        private GuildStandConfirmBtnController mSellController;

        /// <summary>
        /// Only the store Init sets this. OnBuy reads it only while the buy button still has its
        /// buy title, and only the store path leaves that title in place.
        /// </summary>
        private StoreItemInfo mStoreInfo;
		private int mItemId;
        /// <summary>
        /// Only Init(String) sets this, and no helper here reads it.
        /// </summary>
        private String mEquipId;

        private String mBasePropString;
        /// <summary>
        /// Nothing here assigns it, so it adds nothing in front of the extra-property text.
        /// </summary>
        private String mAddPropString;
        
        public Action actBuySuccess;
        public Action<int> actPutInBag;
        public Action<int> actSell;
        public Action<int> actObtainItem;
        public Action<int> actUseItem;
        private GameObject priceParent;
        /// <summary>
        /// The icon background is hidden on the store path.
        /// </summary>
        private GameObject iconBg;
        /// <summary>
        /// The divider line is shown on the store path.
        /// </summary>
        private GameObject lineBg;
        /// <summary>
        /// Controls are found by the fixed names they carry in the panel. All three buttons are
        /// created here, so each Init path only needs to retitle or hide them.
        /// </summary>
        public ItemShowController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mClose = mBehavior.GetCtrl("guild_standuiclose_btn");

            mDesc = mBehavior.GetLabel("guild_standuidesc_label");
            mDescAdd = mBehavior.GetLabel("guild_standuidescadd_label");

            mIntroduce = mBehavior.GetLabel("guild_item_introduce_label");

            mDesc2 = mBehavior.GetLabel("guild_standuidesc2_label");
            mBuyNums = mBehavior.GetLabel("guild_standuibuycount_label");

            priceParent = mBehavior.GetCtrl("guild_standcostcontent_go");

            iconBg = mBehavior.GetCtrl("guild_standitemiconbg_sprite");

            lineBg = mBehavior.GetCtrl("guild_standuidescbg2_sprite");
            //初始化购买按钮
            mBuyBtnController = new GuildStandConfirmBtnController(mBehavior, GuildLanguageString.GetInstance().guild_title_buy, OnBuy, String.Empty);
            //初始化仓库中左边按钮
            mLeftBtnController = new GuildStandConfirmBtnController(mBehavior, WarehouseString.GetInstance().warehouse_title_putintobag, OnLeftBtnClick, "1");
            // The left button starts with the put-into-bag title, which sends a click to
            // actPutInBag until Refresh gives it another title.
            mLeftBtnController.btnObj.SetActive(false);

            //初始化临时包中卖按钮
            mSellController = new GuildStandConfirmBtnController(mBehavior, WarehouseString.GetInstance().warehouse_title_sell, OnSellClick, "2");
            // The left and sell buttons stay hidden until OnShowTempAndWarehouse shows them.
            mSellController.btnObj.SetActive(false);

            mDesc.text = String.Empty;
            mDesc2.text = String.Empty;

            UIEventListener.Get(mClose).onClick = OnClose;
            // A click on the panel root also closes it, not only the close button.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClose;
        }

        /// <summary>
        /// Opens the panel to buy a store entry.
        /// </summary>
        public static ItemShowController Create(StoreItemInfo storeInfo)
        {
            GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ItemShowController controller = BaseBehavior.GetControllerObj<ItemShowController>(prefab);
            controller.Init(storeInfo);
            return controller;
        }

        /// <summary>
        /// Opens the panel for an equipment the player owns, given its equipment id.
        /// </summary>
        public static ItemShowController Create(String equipId)
        {
            GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ItemShowController controller = BaseBehavior.GetControllerObj<ItemShowController>(prefab);
			controller.Init(equipId);
            return controller;
        }

        /// <summary>
        /// Opens the panel for a warehouse item, showing rolled properties when equipId is given.
        /// </summary>
        public static ItemShowController Create(int itemId, String equipId)
        {
            GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ItemShowController controller = BaseBehavior.GetControllerObj<ItemShowController>(prefab);
			controller.Init(itemId, equipId);
            return controller;
        } 
        
        /// <summary>
        /// Opens the panel for an item id, with hero-story use when the flag is set.
        /// </summary>
        public static ItemShowController Create(int itemId, bool isUsedByHeroStroy = false)
        {
            GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ItemShowController controller = BaseBehavior.GetControllerObj<ItemShowController>(prefab);
            controller.Init(itemId, isUsedByHeroStroy);
            return controller;
        }

        private void Init(StoreItemInfo storeInfo)
        {
            mStoreInfo = storeInfo;
            // The item id comes from the store entry, and the later helpers use it.
            mItemId = mStoreInfo.GetItemId();
            iconBg.SetActive(false);
            mDescAdd.text = String.Empty;
            //初始化头部
            mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mItemId, null);
            // The head is built without an equipment id, because a store entry has no rolled
            // equipment yet.
            mItemHeadInfoController.SetIconAndColor(mItemId, null);
            //货币控制器
            mCostController = new GuildStandCostController(mBehavior, storeInfo.GetCurrencyType(), storeInfo.GetCurrency());
            // The cost controller shows the entry's currency type and listed price.
            lineBg.SetActive(true);
            // The buy count label is filled after this call, with the count in white.
            ShowStoreEquip();
            //显示数量
            mBuyNums.text = GuildCommonFunc.GetTextFromKeyArgs("b_w_bot_num_label", "[c][ffffff]" + storeInfo.GetNum().ToString() + "[-][/c]");
        }
        
        private void ShowStoreEquip()
        {
            // Only equipment gets property text. Other store items keep the empty descriptions set
            // by the constructor.
            if (GuildCommonFunc.GetItemTypeFromId(mItemId) == ItemIdType.Equipment)  //装备
            {
                ShowEquipBasicProp();
                List<KeyValuePair<String, int>> additonProp = mStoreInfo.GetAdditonProp();
                // The star count comes from the equipment config. Each star is one extra-property
                // slot.
                int currentStar = HeroManager.GetInstance().GetEquipmentByType(mStoreInfo.GetItemId()).GetStar();
                StringBuilder propString = new StringBuilder(String.Empty);
                propString.Append(GuildCommonFunc.GetColorString(GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_addition) + ":\n", "D2C1A6", true));
                for (int i = 0; i < currentStar; i++)
                {
                    // Slots beyond the store entry's known properties show a placeholder label.
                    // For 3 stars and one known property this gives the property, a tab, a
                    // placeholder, a newline, and a placeholder.
                    if (i >= additonProp.Count)
                    {
                        propString.Append(GuildCommonFunc.GetLanguageString("b_w_mid_starAttributeLabel") + "  ");
                    }
                    else
                    {
                        propString.Append("[c][D2C1A6]" + additonProp[i].Key + "[-][/c]" +
                                      "[c][FFFFFF] +" + additonProp[i].Value + "[-][/c]  ");
                    }
                    // Two slots per row. A tab follows an odd slot, and a line break follows an
                    // even slot unless it is the last one.
                    if ((i + 1) % 2 == 0)
                    {
                        if (i + 1 != currentStar)
                        {
                            propString.Append("\n");
                        }
                    }
                    else
                    {
                        propString.Append("\t");
                    }
                }
                
                // Replaces mDescAdd. Init cleared it first.
                mDescAdd.text = propString.ToString();

            }

        }

        //仓库或背包中的装备已拥有
        private void Init(String equipId)
        {
            // Finds the equipment's item id from the equipment id through HeroManager.
            mItemId = HeroManager.GetInstance().GetHeroInfoById(equipId).GetEquipmentId();
            mEquipId = equipId;
            //装备控制器
            mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mItemId, mEquipId);
            //货币控制器
            mCostController = new GuildStandCostController(mBehavior, 1001, 1);
            // The cost controller is built with fixed arguments and hidden at once, so no price
            // shows.
            mCostController.Show(false);
            // A non-empty equipId makes ShowEquipInfo show the equipment's rolled extra
            // properties.
            ShowEquipInfo(mItemId, equipId);
            // The confirm title makes a click on the buy button close the panel.
            mBuyBtnController.RefreshTitle(GuildLanguageString.GetInstance().guild_confirm, true);

            mBuyNums.gameObject.SetActive(false);
        }

        //仓库中的物品
        private void Init(int itemId, String equipId)
        {
            mItemId = itemId;
            // Runs without hero-story use. This hides the buy button, shows the left and sell
            // buttons, and titles the cost as a sell price.
            OnShowTempAndWarehouse();
            ShowEquipInfo(itemId, equipId);
            mBuyNums.gameObject.SetActive(false);
            // The price titled just above is then hidden for this path.
            mCostController.Show(false);
        }


        private void Init(int itemId, bool isUsedByHeroStroy = false)
        {
            // Shares all of its work with the public Refresh, so a panel that is already open can
            // switch items.
            Refresh(itemId, isUsedByHeroStroy);
        }

        /// <summary>
        /// Works without a store entry. The head and cost are looked up by item id alone, and the
        /// descriptions are rewritten each time.
        /// </summary>
        public void Refresh(int itemId, bool isUsedByHeroStroy = false)
        {
            if (mIntroduce != null)
            {
                // The format string has no arguments, so the localized text is used as it is.
                mIntroduce.text = string.Format(LanguageManager.GetInstance().GetText("guild_item_introduce_label"));
            }
            mItemId = itemId;
            OnShowTempAndWarehouse(isUsedByHeroStroy);
            // Exp and PP potions get the use title, and every other item gets the get-ways title.
            // OnLeftBtnClick acts on that title.
            if (GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.ExpPotion || GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.PpPotion)
            {
                mLeftBtnController.RefreshTitle(WarehouseString.GetInstance().warehouse_title_use, true);
            }
            else
            {
                mLeftBtnController.RefreshTitle(WarehouseString.GetInstance().warehouse_title_getways, true);
            }
            mDesc.text = KnapsackManager.GetInstance().GetItemDesc(mItemId);
            mDesc2.text = KnapsackManager.GetInstance().GetItemDescTwo(mItemId);
            // The count label is hidden because nothing is being bought.
            mBuyNums.gameObject.SetActive(false);
        }

        public void Show(bool isShow = true)
        {
            // Toggles the whole panel. Nothing is rebuilt.
            mBehavior.gameObject.SetActive(isShow);
        }
        
        //仓库
        private void OnShowTempAndWarehouse(bool isUsedByHeroStroy = false)
        {
            // Unlike the base version, this always passes a null equipment id.
            if (mItemHeadInfoController == null)  //为了容错
                mItemHeadInfoController = new GuildStandItemHeadInfoController(mBehavior, mItemId, null);
            else
                mItemHeadInfoController.Refresh(mItemId, null);

            if (mCostController == null) //为了容错
                mCostController = new GuildStandCostController(mBehavior, WarehouseManager.GetInstance().GetItemCurrencyType(mItemId, null),
                                                               WarehouseManager.GetInstance().GetItemPrice(mItemId, null));
            else 
                mCostController.Refresh(WarehouseManager.GetInstance().GetItemCurrencyType(mItemId, null),
                                        WarehouseManager.GetInstance().GetItemPrice(mItemId, null));

            if (!isUsedByHeroStroy)
            {
                mCostController.RefreshTitle(WarehouseString.GetInstance().warehouse_title_sellprice);
                mCostController.Reposition();
            }
            else
            {
                mCostController.Show(false);
            }
            
            // Only hero-story use shows the main button, with the confirm title, so a click closes
            // the panel. In normal use the left and sell buttons show instead.
            mBuyBtnController.btnObj.SetActive(isUsedByHeroStroy);
            mBuyBtnController.RefreshTitle(GuildLanguageString.GetInstance().guild_confirm, true);
            
            mLeftBtnController.btnObj.SetActive(!isUsedByHeroStroy);
            mSellController.btnObj.SetActive(!isUsedByHeroStroy);
        }

        private void ShowEquipInfo(int itemId, String equipId, bool showAdditionProp = true)
        {
            // Equipment shows its base properties, and also its extra properties when
            // showAdditionProp is true. Other items get their description text. The second
            // description is written in both cases.
            if (GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.Equipment)  //装备
            {   
                ShowEquipBasicProp();

                if (showAdditionProp)
                {
                    // A real equipment id shows rolled properties. Without one, placeholders are
                    // shown, one for each extra-property slot that the star level allows.
                    if (!string.IsNullOrEmpty(equipId))
                    {
                        ShowEquipAdditioinProp(equipId);
                    }
                    else
                    {
                        ShowEquipAdditionUncheckProp();
                    }
                }
                   
            }
            else
            {
                mDesc.text = KnapsackManager.GetInstance().GetItemDesc(itemId); 
            }
            

            mDesc2.text = KnapsackManager.GetInstance().GetItemDescTwo(itemId);
        }

        private void ShowEquipBasicProp()
        {
            // Writes mDesc with the same two-per-row layout as the extra properties: for entries
            // A, B and C, A tab B newline C tab.
            List<KeyValuePair<String, String>> basicProp = GuildCommonFunc.GetEquipBasicProp(mItemId, 0);
            // With no list, mDesc keeps its earlier text.
            if (basicProp == null) return;
            StringBuilder propString = new StringBuilder(String.Empty);
            for (int i = 0; i < basicProp.Count; i++)
            {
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

        private void ShowEquipAdditioinProp(String equipId)
        {
            StringBuilder propString = new StringBuilder(String.Empty);
            // The title ends with a tab, so the first property follows on the same row.
            propString.Append(GuildCommonFunc.GetColorString(GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_addition) + ":\t", "D2C1A6", true));

            EquipmentBLL equipmentBll = new EquipmentBLL();
            equipmentBll.RefreshData(equipId);
            List<KeyValuePair<String, String>> additonProp = equipmentBll.GetAdditiveProp();
            // A null list returns before mDescAdd is written, so the title is dropped.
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
            // Replaces the earlier mDescAdd text. After a purchase, this replaces the store
            // placeholders.
            mDescAdd.text = mAddPropString + propString.ToString();
        }

        private void ShowEquipAdditionUncheckProp()
        {
            // Uses mItemId. A missing config returns without writing anything.
            HeroEquipmentConfig equipConfig = HeroManager.GetInstance().GetEquipmentByType(mItemId);

            if (equipConfig == null) return;
            
            StringBuilder propString = new StringBuilder(string.Empty);
            propString.Append(GuildCommonFunc.GetColorString(GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_addition) + ":\n", "D2C1A6", true));
            
            int extraNum = 0;
            int[] extraEquip = GuildCommonFunc.GetIntArrayFromJson("heroEquipmentStarExtraPropNum", null);
            // Adds up the extra-property counts for each star level, stopping at the end of the
            // array. With 2 stars and counts {1,2,3} this gives 1+2 = 3 placeholder lines.
            for (int i = 0; i < equipConfig.GetStar(); i++)
            {
                if (extraEquip != null && i < extraEquip.Length)
                {
                    extraNum += extraEquip[i];
                }
            }

            for (int i = 0; i < extraNum; i++)
            {
                propString.Append(GuildCommonFunc.GetLanguageString("b_w_mid_starAttributeLabel") + "\n");
            }

            // Appends to the text already in mDescAdd instead of replacing it.
            mDescAdd.text = mDescAdd.text + propString.ToString();
        }
        
        private void OnBuy()
        {
            // The buy title is only still in place on the store path. The confirm title closes the
            // panel.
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
            // Compares the listed price with no discount applied, unlike the base class.
            if (currentDiamondNum < mStoreInfo.GetCurrency())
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
            // Applies the currency change carried in the reply before any listener is told.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            int currencyType = mStoreInfo.GetCurrencyType();
            // Which event is broadcast depends on the currency type. Other types broadcast
            // nothing.
            if (currencyType == 1002 || currencyType == 1001)
                EventNotificationCenter.GetInstance().Broadcast("buy_store_item");
            else if (currencyType == 1003)
                EventNotificationCenter.GetInstance().Broadcast("BUY_GUILD_SHOP_ITEM");

            if (actBuySuccess != null)
                actBuySuccess();

            if (GuildCommonFunc.GetItemTypeFromId(mItemId) == ItemIdType.Equipment)
            {
                // Takes the first entry of addHeroEquipments as the new equipment and shows its
                // rolled extra properties.
                JsonValue jsonEquip = json.Get("addHeroEquipments").Get(0);
                ShowEquipAdditioinProp(jsonEquip.Get("id").GetString());

                // The confirm title makes the next click close the panel instead of buying again.
                // The price area is hidden as well.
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

        private void OnLeftBtnClick()
        {
            // Acts on the current title. Put-into-bag comes from the constructor, and use or
            // get-ways from Refresh. Each sends mItemId to its callback if one is set.
            if (mLeftBtnController.titleKey.Equals(WarehouseString.GetInstance().warehouse_title_putintobag))
            {
                if (actPutInBag != null)
                    actPutInBag(mItemId);
            }
            else if (mLeftBtnController.titleKey.Equals(WarehouseString.GetInstance().warehouse_title_use)) //用
            {
                if (actUseItem != null)
                    actUseItem(mItemId);
            }
            else if (mLeftBtnController.titleKey.Equals(WarehouseString.GetInstance().warehouse_title_getways))   //获取途径
            {
                if (actObtainItem != null)
                    actObtainItem(mItemId);
            }
        }

        private void OnSellClick()
        {
            // Sends the current item id to actSell if it is set.
            if (actSell != null)
                actSell(mItemId);
        }

        public void RefreshOwnNums(int itemId)
        {
            // Every Init path creates the head controller, so after any Create this can reload it
            // for another item, with no equipment id.
            mItemHeadInfoController.Refresh(itemId, null);
        }

        public void OnClose(GameObject go)
        {
            // The GameObject argument is ignored, so internal callers pass null.
            mRoot.End();
        }
    }
}
