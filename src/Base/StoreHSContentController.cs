/*
 * Shows one store panel with a bottom tab per shop type and a scrolling grid of item rows. Refresh
 * rebuilds the tabs from StoreManager's config: a shop type gets a tab when at least one of its
 * items fits the hero's level range. It then starts a coroutine that fills the grid for the
 * selected type. Clicking a tab changes the type and restarts that coroutine, which cancels any
 * build still running. Every row created is cached, and a purchase on any row refreshes the cost
 * display of all cached rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base {
    //鸿烁商店
    public class StoreHSContentController : StoreBaseContentController
    {
        private const string GUI_PATH = "store_hstory_content_panel";

        GameObject storeItemParent;
        BJLanguageTextPair magicStoreText;
        private GameObject mPreItem;
        UISprite titleSprite;

        private GameObject mOpenAniParent;
        private GameObject mOpenAniObj;

        private Timer mAutoRefreshTimer;

        /// <summary>
        /// Rows built by the current coroutine. It is cleared each time the grid is purged.
        /// </summary>
        private List<HSstoreItemController> mStoreItemCatch;
        private Coroutine mRefreshItemCoroutine;
        private BasicStore mStoreData;
        private int mEidolonGoldNum;
        private int mEidolonGoldBarNum;

        private StoreType storeType_;
        private HSshopType mHSstoreType;
        /// <summary>
        /// Shop type to (key to item info), loaded once in the constructor, so later config changes
        /// aren't picked up by this instance.
        /// </summary>
        private Dictionary<HSshopType, Dictionary<int, HSstoreItemInfo>> mHSstoreConfig;

        private const string OPEN_ANI_OBJ_NAME = "store_open_ani_obj_";
        private const string Bottom_TAB_NAME = "hsstory_bottom_btn_";
        private Vector3 outPos = new Vector3(-1300f, -49.0f, 0.0f);
        private Vector3 mOpenAniObjOriPos;

        private float moveSpeed = 0.5f;

        private int refreshCount;

        private GameObject preTabItem;
        private Dictionary<int, CommonTabControlInfo> mOpenTabInfo;

        UIGrid mBottomBtnGrid;
        private Dictionary<int, UIToggle> mBottomTabToggles;
        /// <summary>
        /// Both row and tab prefabs are hidden here, since they serve only as templates for
        /// cloning.
        /// </summary>
        public StoreHSContentController(LSharpBehavior behavior):base(behavior) {
            storeItemParent = mBehavior.GetCtrl("store_item_grid");
            mPreItem = mBehavior.GetCtrl("store_item");
            mPreItem.SetActive(false);
            storeSvPanel = mBehavior.GetPanel("store_item_scrollView");
            storeSv = storeSvPanel.gameObject.GetComponent<UIScrollView>();
            magicStoreText = mBehavior.GetTextPair("store_title_magicStore_label");
            titleSprite = mBehavior.GetSprite("store_title_name_bg");

            mOpenAniParent = mBehavior.GetCtrl("openAniObjParent");
            // The original position is saved before the parent is moved off screen to outPos.
            mOpenAniObjOriPos = mOpenAniParent.transform.localPosition; mOpenAniParent.transform.localPosition = outPos;



            mHSstoreConfig = StoreManager.GetInstance().GetHSstoreConfig();

            mOpenTabInfo = new Dictionary<int, CommonTabControlInfo>();
            mBottomTabToggles = new Dictionary<int, UIToggle>();
            mBottomBtnGrid = mBehavior.GetGrid("store_bottom_btn_grid");
            preTabItem = mBehavior.GetCtrl("store_btn_item");
            preTabItem.SetActive(false);

            mStoreItemCatch = new List<HSstoreItemController>();
        }

        public static StoreHSContentController Create(GameObject parent, StoreType storeType, BasicStore storeData,
            HSshopType shopType = HSshopType.wo_liu) {
            GameObject preGui = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
            var item = NGUITools.AddChild(parent, preGui);
            var controller = BaseBehavior.GetControllerObj<StoreHSContentController>(item);
            controller.Init(storeType, storeData, shopType);
            return controller;
        }


        private void Init(StoreType storeType, BasicStore storeData,
            HSshopType shopType = HSshopType.wo_liu) {
            Refresh(storeType, storeData, shopType);
        }

        /// <summary>
        /// Sets the store type, data and selected shop type before the tabs are rebuilt. The panel
        /// is activated before the coroutine starts, because Unity can't start a coroutine on an
        /// inactive object.
        /// </summary>
        public void Refresh(StoreType storeType, BasicStore storeData,
            HSshopType shopType = HSshopType.wo_liu) {
            mStoreType = storeType;
            mStoreData = storeData;
            mHSstoreType = shopType;
            titleSprite.spriteName = mStoreData.titleBgName;
            RefreshLanguageLabel();
            RefreshBottomBtns();
            if (!mBehavior.gameObject.activeSelf) {
                mBehavior.gameObject.SetActive(true);
            }
            StartRefreshStoreItem();

            mBehavior.gameObject.SetActive(true);
        }
        /// <summary>
        /// Only shop-type ids 500 to 520 become tabs, and they are created in ascending id order.
        /// The tab for mHSstoreType is selected when it exists; otherwise the first entry the
        /// enumeration yields is selected, and with no tabs nothing is selected. Start is called
        /// before Set so each new toggle is initialised before its state changes.
        /// </summary>
        void RefreshBottomBtns() {
            BJUtility.PurgeChildren(mBottomBtnGrid.gameObject, true, true);
            mBottomTabToggles.Clear();
            GetOpenTabInfo();
            for (int i = 500; i <= 520; i++) {

                if (mOpenTabInfo.ContainsKey(i)) {
                    CommonTabControl commonTab = CommonTabControl.Create(mOpenTabInfo[i], preTabItem,
                    mBottomBtnGrid.gameObject, OnClickBottomTab);
                    mBottomTabToggles[i] = commonTab.GetGameObject().GetComponent<UIToggle>();
                }
                
            }
            if (mBottomTabToggles.ContainsKey((int)mHSstoreType)) {
                mBottomTabToggles[(int)mHSstoreType].Start();
                mBottomTabToggles[(int)mHSstoreType].Set(true);
            } else {
                foreach (var toggle in mBottomTabToggles) {
                    toggle.Value.Start();
                    toggle.Value.Set(true);
                    break;
                }
            }

            mBottomBtnGrid.repositionNow = true;
        }

        /// <summary>
        /// The tab id is the shop type's integer as a string, so int.Parse turns it back into the
        /// type. A non-numeric id would throw.
        /// </summary>
        public void OnClickBottomTab(string tabId) {
            mHSstoreType = (HSshopType)int.Parse(tabId);
            if (!mBehavior.gameObject.activeSelf) {
                mBehavior.gameObject.SetActive(true);
            }
            StartRefreshStoreItem();
        }

        /// <summary>
        /// A shop type opens as soon as its first item in the hero's level range is found, so one
        /// eligible item is enough for a tab. The tab key and label id come from the type's
        /// integer.
        /// </summary>
        void GetOpenTabInfo() {
            foreach (var tabData in mHSstoreConfig) {
                foreach (var item in tabData.Value) {
                    if (IsInEanbleLevel(item.Value.GetLevelStart(), item.Value.GetLevelEnd())) {
                        mOpenTabInfo[(int)tabData.Key] = new CommonTabControlInfo(Bottom_TAB_NAME+((int)tabData.Key), ((int)tabData.Key).ToString(), false);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the previous build first, so two coroutines never fill the grid at once.
        /// </summary>
        void StartRefreshStoreItem() {
            if (mRefreshItemCoroutine != null) {
                mBehavior.StopCoroutine(mRefreshItemCoroutine);
            }
            mRefreshItemCoroutine = mBehavior.StartCoroutine(RefreshStoreItem(mHSstoreType));
        }

        /// <summary>
        /// Hides the list, builds the entries one per frame, repositions the grid, then fades the
        /// list in over 0.4 s. A new call cancels the one still running, and each one clears the grid.
        /// </summary>
        IEnumerator RefreshStoreItem(HSshopType shopType) {
            storeSvPanel.alpha = 0.0f;

            // The indexer throws KeyNotFoundException if the selected shop type has no config
            // entry.
            Dictionary<int, HSstoreItemInfo> shopMap = mHSstoreConfig[shopType];

            HSstoreItemInfo[] shopMap_ = new HSstoreItemInfo[shopMap.Count];
            shopMap.Values.CopyTo(shopMap_, 0);
            //冒泡
            for (int i = 0; i < shopMap_.Length; i++) {
                for (int j = 0; j < shopMap_.Length - 1; j++) {
                    if (shopMap_[j].GetItemIndex() > shopMap_[j + 1].GetItemIndex()) {
                        var tmp = shopMap_[j];
                        shopMap_[j] = shopMap_[j + 1];
                        shopMap_[j + 1] = tmp;
                    }
                }
            }

                // Old rows are destroyed before new ones are added, so switching tabs never mixes
                // items from two shop types.
                BJUtility.PurgeChildren(storeItemParent, true, true);
                mStoreItemCatch.Clear();

                // Only items in the hero's level range get a row. Each yield waits one frame, so a
                // long list is spread over several frames.
                foreach (var item in shopMap_) {
                    if (IsShow(item)) {
                        var con = HSstoreItemController.Create(mPreItem, storeItemParent, item);
                        con.actBuySuccess = OnBuySuccess;
                        mStoreItemCatch.Add(con);
                        yield return 0;
                    }
                }


                // The grid is repositioned after every row exists, and one more frame passes
                // before the fade-in starts.
                storeItemParent.GetComponent<UIGrid>().repositionNow = true;
                yield return 0;

            // 动画
            TweenAlpha ta = BJUtility.AddComponentIfNull<TweenAlpha>(storeSvPanel.gameObject);
            ta.duration = 0.4f;
            ta.from = 0.0f;
            ta.to = 1.0f;
            ta.PlayForward();
        }

        bool IsShow(HSstoreItemInfo item) {
            return IsInEanbleLevel(item.GetLevelStart(), item.GetLevelEnd());
        }

        /// <summary>
        /// Both ends are inclusive: with a range of 10 to 20, levels 10 and 20 pass and level 21
        /// fails. A range whose start is above its end never passes.
        /// </summary>
        private bool IsInEanbleLevel(int startL, int endL) {
            int curLevel = HeroManager.GetInstance().GetLevel();
            return curLevel >= startL && curLevel <= endL;
        }
        
        void OnBuySuccess() {
            RefreshAllItemCostInfo();
        }

       
        /// <summary>
        /// Entries are checked for null before RefreshCostInfo is called on each row.
        /// </summary>
        void RefreshAllItemCostInfo() {
            for (int i = 0; i < mStoreItemCatch.Count; i++) {
                if (mStoreItemCatch[i] != null) {
                    mStoreItemCatch[i].RefreshCostInfo();
                }
            }
        }

        /// <summary>
        /// The title label takes the store name from the BasicStore given to Refresh.
        /// </summary>
        private void RefreshLanguageLabel() {
            magicStoreText.label.text = mStoreData.storeName;
        }
    }
}
