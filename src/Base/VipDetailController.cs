/*
 * Shows the VIP detail page for one selected level, starting at the player's current VIP level.
 * The previous and next buttons move mSelectedLevel between 0 and VipManager's maximum, and each
 * move calls RefreshRight. RefreshRight rebuilds the privilege list, the gift icons, the new and
 * old price grids, the optional eidolon model, the required-exp text and the buy button state. The
 * spawned objects are tracked in lists so the next refresh can clear their grids first. Buying
 * checks the level, the earlier purchase and the cost items, in that order, before sending the
 * request. A successful purchase records the level in PlayerInfo's bought list, which IsBuy and
 * the button state read from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Base
{
    public class VipDetailController
    {
        /// <summary>
        /// Sprite name used for the buy button whenever the gift can still be bought; the other two
        /// states use the gray sprite.
        /// </summary>
        private const string BUY_BTN_ICON = "btn_huang_1";
        public BJLanguageTextPair titleLabel;
        public GameObject vipInfoItem;
        public UIMoveToItemAction moveAction;

        public UITable rightOneUIGrid;
        public UIGrid rightTwoUIGrid;
        public GameObject vipListSubItemPre;
        public GameObject rightBtn;
        public GameObject upside;
        public BJLanguageTextPair firTitleLabel;
        public BJLanguageTextPair secTitleLabel;
        private BJLanguageTextPair mTrdTitleLabel;
        List<VIPListSubItemController> listSubItems_ = new List<VIPListSubItemController>();
        List<GameObject> giftItems_ = new List<GameObject>();
        private UIComponent root_;
        private LSharpBehavior behavior_;
        private GameObject preVipBtn;
        private GameObject nextVipBtn;
        private UILabel preVipLabel;
        private UILabel nextVipLabel;
        /// <summary>
        /// Level whose details are on screen; it starts at the player's VIP level and only changes
        /// through the previous and next handlers.
        /// </summary>
        private int mSelectedLevel;
        private GameObject preIconParent;
        private GameObject preIconSprite;
        private GameObject eidolonModelParent;
        private UILabel eidolonInfoName;
        private UILabel eidolonInfoStar;
        private GameObject eidolonParent;
        private GameObject buyGiftBtn;
        private UILabel buyBtnLabel;
        private GameObject turnPageBtn;
        private UIMoveToItemAction mMoveAction;
        /// <summary>
        /// Page size used by OnTurnPage when it jumps through the scroll view.
        /// </summary>
        private const int pageItemCount = 6;
        private int realEidolonNum_;
        private GameObject preGiftPriceObj;
        private UIGrid oldGiftPriceGrid;
        private UIGrid newGiftPriceGrid;
        /// <summary>
        /// Extra red-line width added for each old-price icon, on top of the line's initial width.
        /// </summary>
        private const int oldObjWidth = 120;
        private UISprite redLine;
        private int redLineLength;
        List<GameObject> oldObjs = new List<GameObject>();
        List<GameObject> newObjs = new List<GameObject>();
        private GameObject rightObj;
        private BJLanguageTextPair needText;
        private UILabel needNum;
        private UIScrollView prerogativeScrollView;
        private Camera mCamera;
        private GameObject mExitBtn;
        private GameObject mExitBg;

        public VipDetailController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            mCamera = UIManager.GetInstance().camera3D;
            moveAction = behavior_.gameObject.GetComponent<UIMoveToItemAction>();
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            vipInfoItem = behavior_.GetCtrl("vip_detail_info_item");
            rightOneUIGrid = behavior_.GetTabel("right_one_grid");
            rightTwoUIGrid = behavior_.GetGrid("right_two_grid");
            vipListSubItemPre = behavior_.GetCtrl("vip_list_sub_item");
            rightBtn = behavior_.GetCtrl("vip_own_info_right_btn");
            upside = behavior_.GetCtrl("detail_upside_obj");
            titleLabel = behavior_.GetTextPair("vip_detail_title");
            firTitleLabel = behavior_.GetTextPair("vip_detail_prerogative_title");
            secTitleLabel = behavior_.GetTextPair("vip_detail_gift_title");
            mTrdTitleLabel = behavior_.GetTextPair("vip_detail_act_title");
            preVipBtn = behavior_.GetCtrl("pre_vip_level");
            nextVipBtn = behavior_.GetCtrl("next_vip_level");
            preVipLabel = behavior_.GetLabel("pre_vip_label");
            nextVipLabel = behavior_.GetLabel("next_vip_label");
            preIconParent = behavior_.GetCtrl("icon_parent");
            preIconSprite = behavior_.GetCtrl("icon_sprite");
            eidolonModelParent = behavior_.GetCtrl("eidolon_model_parent");
            eidolonInfoName = behavior_.GetLabel("eidolon_info_name");
            eidolonInfoStar = behavior_.GetLabel("eidolon_info_star");
            eidolonParent = behavior_.GetCtrl("eidolon_model");
            buyGiftBtn = behavior_.GetCtrl("buy_gift_btn");
            buyBtnLabel = behavior_.GetLabel("buy_gift_btn_label");
            turnPageBtn = behavior_.GetCtrl("turn_page");
            mMoveAction = behavior_.GetCtrl("prerogative_scrollview").GetComponent<UIMoveToItemAction>();
            oldGiftPriceGrid = behavior_.GetGrid("old_grid");
            newGiftPriceGrid = behavior_.GetGrid("new_grid");
            preGiftPriceObj = behavior_.GetCtrl("price_parent");
            rightObj = behavior_.GetCtrl("Rightside");
            redLine = behavior_.GetSprite("red_line");
            // The initial sprite width is captured once as the base length, so repeated refreshes
            // do not keep growing the line.
            if (redLine != null)
            {
                redLineLength = redLine.width;
            }
            needText = behavior_.GetTextPair("vip_need_text");
            needNum = behavior_.GetLabel("vip_need_num");
            prerogativeScrollView = behavior_.GetCtrl("prerogative_scrollview").GetComponent<UIScrollView>();
            mExitBtn = behavior_.GetCtrl("ReturnButton");
            mExitBg = behavior_.GetCtrl("exit_bg");

            UIEventListener.Get(rightBtn).onClick = OnShowVip;
            UIEventListener.Get(preVipBtn).onClick = OnPreBtn;
            UIEventListener.Get(nextVipBtn).onClick = OnNextBtn;
            UIEventListener.Get(buyGiftBtn).onClick = OnBuyGift;
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;

            // The header is built once here, while the right side is rebuilt for every level
            // change.
            RefreshUppre();
            int lv = VipManager.GetInstance().GetVipLevel();
            mSelectedLevel = lv;
            RefreshRight(mSelectedLevel);
        }

        private void CreateVipView()
        {
            VipInfoView vipInfoView = BaseBehavior.GetControllerObj<VipInfoView>(vipInfoItem);
            vipInfoView.Init(false);
        }

        private void RefreshUppre()
        {
            titleLabel.Refresh();
            CreateVipView();
        }

        public void RefreshRight(int vipLv)
        {
            // The right side is hidden by the previous and next handlers before they call this,
            // and it is made visible again here.
            rightObj.SetActive(true);
            this.firTitleLabel.Refresh(vipLv.ToString());
            this.secTitleLabel.Refresh();
            this.mTrdTitleLabel.Refresh();
            RefreshRightPrerogative(vipLv);
            RefreshRightGift(vipLv);
            SetPreNextBtnState(vipLv);
            RefreshNeedText(vipLv);
        }

        private void RefreshNeedText(int vipLv)
        {
            needText.Refresh();
            // The number shown is the starting exp of the selected level's config.
            needNum.text = VipManager.GetInstance().GetVipConfigByLv(vipLv).GetStartExp().ToString();
        }

        private void RefreshRightPrerogative(int vipLv)
        {
            // Privilege rows are numbered from 1 in config order.
            int index = 1;
            ClearSubItems();
            foreach (VipItemConfig item in VipManager.GetInstance().GetVipItemConfigs(vipLv))
            {
                GameObject subItemObj = NGUITools.AddChild(rightOneUIGrid.gameObject, vipListSubItemPre);
                subItemObj.SetActive(true);
                VIPListSubItemController subItem = BaseBehavior.GetControllerObj<VIPListSubItemController>(subItemObj);
                subItem.Init(item, index);
                listSubItems_.Add(subItem);
                index++;
            }
            // Sets repositionNow, so the table lays out its rows on its next update instead of
            // right away.
            rightOneUIGrid.repositionNow = true;
        }

        private void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
            int itemType = item.GetItemType();
            // Only equipment items get stars. Their star count comes from the hero equipment
            // config, and the child named "num_parent" is hidden.
            if (GlobalConfig.GetInstance().IsEquipmentById(itemType))
            {
                HeroEquipmentConfig equip = HeroManager.GetInstance().GetEquipmentByType(itemType);
                controller.RefreshEquipmentStar(equip.GetStar(), "xx|");
                itemObj.transform.Find("num_parent").gameObject.SetActive(false);
            }
        }

        private void RefreshRightGift(int vipLv)
        {
            ClearGiftItems();
            int eiId = 0;
            //礼包里是否包含伙伴
            eiId = VipManager.GetInstance().GetVipConfigByLv(vipLv).GetGiftEidolonId();
            // Gift icons are built from the level's reward items; each one gets equipment stars
            // and the icon-frame state for its group id.
            foreach (KnapsackItem item in VipManager.GetInstance().GetVipConfigByLv(vipLv).GetRewardInfo().GetItems())
            {
                GameObject iconView = KnapsackItemController.Create(preIconParent, rightTwoUIGrid.gameObject, item, false, false);
                RefreshEquipStar(item, iconView);
                SetGiftIcon(iconView);
                giftItems_.Add(iconView);
            }
            // A price grid is shown only when its cost list is non-empty, so a level with no
            // normal cost hides the old-price row.
            if (VipManager.GetInstance().GetVipConfigByLv(vipLv).GetCostInfo().GetVipGiftCostItems().Count == 0)
            {
                newGiftPriceGrid.gameObject.SetActive(false);
            }
            else
            {
                newGiftPriceGrid.gameObject.SetActive(true);
            }
            if (VipManager.GetInstance().GetVipConfigByLv(vipLv).GetNormalCostInfo().GetVipGiftNormalCostItems().Count == 0)
            {
                oldGiftPriceGrid.gameObject.SetActive(false);
            }
            else
            {
                oldGiftPriceGrid.gameObject.SetActive(true);
            }
            foreach(KnapsackItem item in VipManager.GetInstance().GetVipConfigByLv(vipLv).GetCostInfo().GetVipGiftCostItems())
            {
                GameObject iconView = KnapsackItemController.Create(preGiftPriceObj, newGiftPriceGrid.gameObject, item, false, false);
                KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(iconView);
                controller.RefreshSmallAtlas();
                // Cost icons with an offset of 0 or less are created but hidden, and they are
                // still tracked so the next clear removes them.
                if (controller.GetItem().GetOffset() <= 0)
                {
                    iconView.SetActive(false);
                }
                newObjs.Add(iconView);
            }
            foreach(KnapsackItem item in VipManager.GetInstance().GetVipConfigByLv(vipLv).GetNormalCostInfo().GetVipGiftNormalCostItems())
            {
                GameObject iconView = KnapsackItemController.Create(preGiftPriceObj, oldGiftPriceGrid.gameObject, item, false, false);
                KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(iconView);
                // The quantity label of each old-price icon is found by child name and turned
                // white.
                foreach (Transform tr in iconView.transform)
                {
                    if (tr.name == "knapsack_item_num_lab")
                    {
                        tr.gameObject.GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
                    }
                }
                controller.RefreshSmallAtlas();
                if (controller.GetItem().GetOffset() <= 0)
                {
                    iconView.SetActive(false);
                }
                oldObjs.Add(iconView);
            }
            // Example: with a base width of 50 and two old-price icons, the line becomes 50 + 120
            // * 2 = 290.
            redLine.width = redLineLength + oldObjWidth * oldObjs.Count;
            // The three grids are flagged for layout on their next update after all their children
            // have been added.
            rightTwoUIGrid.repositionNow = true;
            newGiftPriceGrid.repositionNow = true;
            oldGiftPriceGrid.repositionNow = true;
            //展示模型
            ShowEidolonModel(eiId);
            RefreshBuyBtnState();
        }

        private void SetGiftIcon(GameObject iconView)
        {
            KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(iconView);
            if (controller.GetItem().GetGroupId() == 7001)  //vip金币
            {
                controller.SetIconKuangAndNumState(false, true);
            }
            else if (controller.GetItem().GetGroupId() == 70001)//钻石
            {
                controller.SetIconKuangAndNumState(false, false);
            }
            else if (controller.GetItem().GetGroupId() == 800001)//体力
            {
                controller.SetIconKuangAndNumState(false, true);
            }
        }

        private void ShowEidolonModel(int id)
        {
            // An id of 0 means the gift has no eidolon, so the model area is hidden and nothing is
            // loaded.
            if (id == 0)
            {
                eidolonParent.SetActive(false);
                return;
            }
            // Old models are destroyed before the new one loads. Destroy takes effect at the end
            // of the frame, so the child count does not shrink while this loop runs.
            for (int i = 0; i < eidolonModelParent.transform.childCount; i++)
            {
                Object.Destroy(eidolonModelParent.transform.GetChild(i).gameObject);
            }
            // The model loads asynchronously on GameManager's coroutine runner, and the callback
            // fits it for UI display once it exists.
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(id, eidolonModelParent,
                delegate (GameObject chGo)
                {
                    CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
                    
                }));
            EidolonConfig tempEidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(id);
            // The star text is always built for a quality of 1, whatever the eidolon is.
            eidolonInfoStar.text = BJUtility.CreateQualityStar(1);
            eidolonInfoName.text = tempEidolonConfig.GetEidolonTitle();
            eidolonParent.SetActive(true);
        }

        private void MoveToCurrentVIP()
        {
            // At VIP level 0 nothing moves; otherwise the list moves to index level + 1.
            if (VipManager.GetInstance().GetVipLevel() > 0)
            {
                moveAction.MoveToIndex(VipManager.GetInstance().GetVipLevel() + 1, false, 1);
            }
        }

        public void OnPay()
        {
            // Only writes a log line.
            Debug.Log("[OnPay]");
        }

        private void ClearSubItems()
        {
            // The grid's children are destroyed only when tracked rows exist.
            if (listSubItems_.Count == 0)
            {
                return;
            }
            BJUtility.ClearChild(rightOneUIGrid.gameObject);
            listSubItems_.Clear();
        }

        private void ClearGiftItems()
        {
            // All three grids are cleared only when gift icons or price items exist.
            if (giftItems_.Count == 0 && oldObjs.Count == 0 && newObjs.Count == 0)
            {
                return;
            }
            BJUtility.ClearChild(rightTwoUIGrid.gameObject);
            BJUtility.ClearChild(newGiftPriceGrid.gameObject);
            BJUtility.ClearChild(oldGiftPriceGrid.gameObject);
            giftItems_.Clear();
            oldObjs.Clear();
            newObjs.Clear();
        }

        public void OnShowVip(GameObject go)
        {
            // Mirrors the handler on the VIP page: close this panel now, then create the VIP panel
            // one frame later from a coroutine hosted on GameManager.
            root_.CloseImmediately(false);
            GameManager.GetInstance().StartCoroutine(WaitCreat());
        }

        private IEnumerator WaitCreat()
        {
            yield return 0;
            GameObject vipPanel = AssetBundleLoad.Instance.CreateGameObject("VipPanel");
        }

        private void OnPreBtn(GameObject go)
        {
            // The right side is hidden before the bound check; when the level changes,
            // RefreshRight shows it again.
            rightObj.SetActive(false);
            if(mSelectedLevel == 0)
            {
                return;
            }
            // The level never drops below 0 because of the check above; the scroll view is reset
            // after the rebuild so the new list starts at the top.
            mSelectedLevel--;
            RefreshRight(mSelectedLevel);
            prerogativeScrollView.ResetPosition();
        }

        private void OnNextBtn(GameObject go)
        {
            rightObj.SetActive(false);
            // The upper bound is VipManager's maximum level, and GetMaxLevel is checked again on
            // each click.
            if(mSelectedLevel == VipManager.GetInstance().GetMaxLevel())
            {
                return;
            }
            mSelectedLevel++;
            RefreshRight(mSelectedLevel);
            prerogativeScrollView.ResetPosition();
        }

        private void SetPreNextBtnState(int selectedLevel)
        {
            int maxLevel = VipManager.GetInstance().GetMaxLevel();
            // Example: at level 3 the previous label is formatted with 2 and the next label reads
            // "VIP.4".
            preVipLabel.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"),selectedLevel - 1);
            nextVipLabel.text = "VIP." + (selectedLevel + 1).ToString();
            // At level 0 only the previous button is hidden, and the method returns before any
            // button is switched back on.
            if (selectedLevel == 0)
            {
                preVipBtn.SetActive(false);
                return;
            }
            // At the maximum level only the next button is hidden, and the method returns before
            // any button is switched back on.
            if (selectedLevel == maxLevel)
            {
                nextVipBtn.SetActive(false);
                return;
            }

            preVipBtn.SetActive(true);
            nextVipBtn.SetActive(true);
        }

        private void OnBuyGift(GameObject go)
        {
            // The checks run in this order: VIP level too low, gift already bought, not enough
            // cost items. Each failure shows a weak tip and stops there.
            if (VipManager.GetInstance().GetVipLevel() < mSelectedLevel)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("vip_gift_no_enough_level"), true);
                return;
            }
            if (IsBuy(mSelectedLevel))
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("vip_gift_has_buy"), true);
                return;
            }
            // Only the new-price cost items are checked here, through GetNotEnoughItems.
            if (!IsEnoughCostItem(mSelectedLevel))
            {
                string notEnoughName = string.Empty;
                bool first = true;
                foreach (KnapsackItem item in GetNotEnoughItems(mSelectedLevel))
                {
                    if (first)
                    {
                        notEnoughName += KnapsackManager.GetInstance().GetItemName(item.GetItemType());
                        first = false;
                    }
                    else
                    {
                        // Missing item names are joined with "、" before the first name and between
                        // later ones, then inserted into the localized message.
                        notEnoughName += "、" + KnapsackManager.GetInstance().GetItemName(item.GetItemType());
                    }
                }
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("vip_gift_no_enough_money"), notEnoughName), true);
                return;
            }
            // The request carries the player's gp id and the selected level, and the reply goes to
            // BuySucceed or BuyFaile.
            SocketNetCommand net = new SocketNetCommand(NetProtocol.ON_BUY_VIP_GIFT, BuySucceed, BuyFaile);
            net.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            net.AddField("buyVipLevel", mSelectedLevel);
            SocketManager.GetInstance().Send(net);
        }

        private void RefreshBuyBtnState()
        {
            // There are three states: a level not yet reached gives a gray button with the "no
            // buy" text, an already-bought gift gives a gray button with the "has buy" text, and
            // otherwise the active sprite is used with an orange outline and white text.
            if (VipManager.GetInstance().GetVipLevel() < mSelectedLevel)
            {
                buyGiftBtn.GetComponent<UISprite>().spriteName = "btn_gray";
                buyBtnLabel.effectColor = new Color(146f / 255f, 142f / 255f, 133f / 255f, 1f);
                buyBtnLabel.color = new Color(70f / 255f, 67f / 255f, 60f / 255f, 1f);
                // UIButton restores normalSprite when its hover or press state changes, so it is
                // set along with the sprite to keep the gray look.
                buyGiftBtn.GetComponent<UIButton>().normalSprite = "btn_gray";
                buyBtnLabel.text = LanguageManager.GetInstance().GetText("vip_gift_btn_no_buy");
                return;
            }
            if (IsBuy(mSelectedLevel))
            {
                buyGiftBtn.GetComponent<UISprite>().spriteName = "btn_gray";
                buyBtnLabel.effectColor = new Color(146f / 255f, 142f / 255f, 133f / 255f, 1f);
                buyBtnLabel.color = new Color(70f / 255f, 67f / 255f, 60f / 255f, 1f);
                buyGiftBtn.GetComponent<UIButton>().normalSprite = "btn_gray";
                buyBtnLabel.text = LanguageManager.GetInstance().GetText("vip_gift_btn_has_buy");
            }
            else
            {
                buyGiftBtn.GetComponent<UISprite>().spriteName = BUY_BTN_ICON;
                buyBtnLabel.effectColor = new Color(195f / 255f, 97f / 255f, 0f, 1f);
                buyBtnLabel.color = Color.white;
                buyGiftBtn.GetComponent<UIButton>().normalSprite = BUY_BTN_ICON;
                buyBtnLabel.text = LanguageManager.GetInstance().GetText("vip_gift_btn_no_buy");
            }
        }

        private void BuySucceed(JsonValue json)
        {
            BJDebug.Log("buy vip gift succeed");
            // Currency changes in the reply are applied first. The level is then added to the
            // bought list, so the button refresh that follows sees the gift as bought.
            RewardManager.GetInstance().ProcessCurrency(json, true);
            PlayerInfo.GetInstance().SetBuyGiftList(mSelectedLevel);
            RefreshBuyBtnState();
        }

        private void BuyFaile(JsonValue json)
        {
            // The failure reply is expected to carry an "er" field, which is only logged.
            BJDebug.Log("buy vip gift faile:" + json.Get("er").GetString());
        }

        private bool IsBuy(int lv)
        {
            // A level counts as bought when it appears in PlayerInfo's bought-gift list.
            return PlayerInfo.GetInstance().GetBuyGiftList().Contains(lv);
        }

        private bool IsEnoughCostItem(int lv)
        {
            bool isEnough = true;
            // A level with no cost items yields an empty list and therefore counts as affordable.
            if (GetNotEnoughItems(lv).Count > 0)
            {
                isEnough = false;
            }
            return isEnough;
        }

        private List<KnapsackItem> GetNotEnoughItems(int lv)
        {
            List<KnapsackItem> items = new List<KnapsackItem>();
            // Each new-price cost item is checked against the knapsack, and only the items that
            // fall short are returned.
            foreach (KnapsackItem item in VipManager.GetInstance().GetVipConfigByLv(lv).GetCostInfo().GetVipGiftCostItems())
            {
                if (!KnapsackManager.GetInstance().IsItemEnough(item))
                {
                    items.Add(item);
                }
            }
            return items;
        }

        private void OnTurnPage(GameObject go)
        {
            int eiNum = realEidolonNum_;
            int pos = 1;
            // The page index starts at 1. It is derived from the scroll offset only when itemSize
            // is non-zero, which avoids a division by zero.
            if (mMoveAction.itemSize != 0)
            {
                // Example: at y = 300 with itemSize 100, pos is 4.
                pos = (int)(mMoveAction.transform.localPosition.y / mMoveAction.itemSize) + 1;
            }
            int targetPos = pos + pageItemCount;
            // The target is clamped so the last page stays full. With 20 entries, pos 4 gives a
            // target of 10, while pos 9 would give 15, which is at least 14, so the target becomes
            // 20 - 6 + 1 = 15.
            if ((pos + pageItemCount) >= (eiNum - pageItemCount))
            {
                targetPos = eiNum - pageItemCount + 1;
            }
            mMoveAction.MoveToIndex(targetPos, false, 1);
        }

        private void OnExit(GameObject go)
        {
            // Ends the panel through the UIComponent found on the behaviour's object; root_ is
            // read from the same object in InitStart.
            behavior_.GetComponent<UIComponent>().End();
        }
    }
}
