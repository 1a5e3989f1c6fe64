/*
 * Builds the equipment shop page. StoreManager supplies ShopEquipmentConfig entries, and the
 * controller adds one ShopEquipmentItem row for each entry whose level range holds the hero's
 * level. Rows are created one per frame in a coroutine, and the list then fades in. The coroutine
 * is started from the constructor and kept in a field, so Show can resume it if hiding the panel
 * stopped it midway.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ShopEquipmentConfig
    {
        private int mId;
        private int mKnapsackType;
        private int mNum;
        private RewardInfo mCostInfo;
        private int mLevelStart;
        private int mLevelEnd;


        /// <summary>
        /// RewardInfo reads the cost details from the whole entry rather than a nested field.
        /// levelStart and levelEnd bound an inclusive hero-level range.
        /// </summary>
        public ShopEquipmentConfig(JsonValue json)
        {
            mId = json.Get("id").GetInt();
            mKnapsackType = json.Get("knapsackType").GetInt();
            mNum = json.Get("num").GetInt();
            mCostInfo = new RewardInfo(json);

            mLevelStart = json.Get("levelStart").GetInt();
            mLevelEnd = json.Get("levelEnd").GetInt();
        }

        public int GetId()
        {
            return mId;
        }

        public int GetKnapsackType()
        {
            return mKnapsackType;
        }

        public int GetNum()
        {
            return mNum;
        }

        public RewardInfo GetCostInfo()
        {
            return mCostInfo;
        }

        public int GetLevelStart()
        {
            return mLevelStart;
        }

        public int GetLevelEnd()
        {
            return mLevelEnd;
        }
    }

    public class ShopEquipmentController
    {
        public const string SHOP_EQUIP_PATH = "ShopEquipmentPanel";

        /// <summary>
        /// Replaced by StoreManager's dictionary when the view is built; the empty dictionary is
        /// only present until then.
        /// </summary>
        private Dictionary<int, ShopEquipmentConfig> mConfigData = new Dictionary<int, ShopEquipmentConfig>();

        private LSharpBehavior mBehavior;
        private GameObject mStoreItem;
        private GameObject mStoreItemGrid;
        UIPanel storeP;
        private IEnumerator mRefreshRoutine;
        private bool mRefreshDone;

        public ShopEquipmentController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        void InitModel()
        {
            storeP = mBehavior.GetPanel("store_item_scrollView");
            mStoreItemGrid = mBehavior.GetCtrl("store_item_grid");
            mStoreItem = mBehavior.GetCtrl("store_item");
            // The object is activated first because Unity cannot start a coroutine on an inactive
            // GameObject.
            if (!mBehavior.gameObject.activeSelf)
            {
                mBehavior.gameObject.SetActive(true);
            }
            // The iterator is stored so Show can continue the same run instead of starting a new
            // one.
            mRefreshRoutine = RefreshView();
            mBehavior.StartCoroutine(mRefreshRoutine);
        }

        void ListenerEvent()
        {

        }

        public static ShopEquipmentController Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(SHOP_EQUIP_PATH);
            NGUIUtility.SetParent(go, parent);
            return BaseBehavior.GetControllerObj<ShopEquipmentController>(go);
        }

        public void Hide()
        {
            mBehavior.gameObject.SetActive(false);
        }

        public void Show()
        {
            // Deactivating the object stops its coroutines. A build cut short by Hide is therefore
            // resumed on the next Show from its last yield, and mRefreshDone keeps a finished
            // build from being restarted.
            bool wasHidden = !mBehavior.gameObject.activeSelf;
            mBehavior.gameObject.SetActive(true);
            if (wasHidden && !mRefreshDone && mRefreshRoutine != null)
            {
                mBehavior.StartCoroutine(mRefreshRoutine);
            }
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        IEnumerator RefreshView()
        {
            storeP.alpha = 0;

            mConfigData = StoreManager.GetInstance().GetShopEquipData();
                int Level = HeroManager.GetInstance().GetLevel();

                foreach(KeyValuePair<int,ShopEquipmentConfig> config in mConfigData) {
                    
                        // Both bounds are inclusive. At hero level 30, a range of 20 to 30 is
                        // shown and a range of 31 to 40 is not.
                        if(Level >= config.Value.GetLevelStart() && Level <= config.Value.GetLevelEnd()) {
                        ShopEquipmentItem.Create(mStoreItem, mStoreItemGrid, config.Value);
                        // Yielding after each row spreads row creation over several frames.
                        yield return 0;
                    }
                }
            mStoreItem.SetActive(false);
            mStoreItemGrid.GetComponent<UIGrid>().repositionNow = true;
            // One frame is waited after requesting the reposition, so the grid lays the rows out
            // before the fade starts.
            yield return 0;
            TweenAlpha ta = BJUtility.AddComponentIfNull<TweenAlpha>(storeP.gameObject);
            ta.duration = 0.4f;
            ta.from = 0f;
            ta.to = 1f;
            ta.PlayForward();
            // Set only after the fade starts, so a Hide before this point lets Show resume the
            // build.
            mRefreshDone = true;
        }
    }

    public class ShopEquipmentCostItem
    {
        private KnapsackIconView mIconView;
        private LSharpBehavior mBehavior;

        public ShopEquipmentCostItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public static ShopEquipmentCostItem Create(GameObject obj, GameObject parent)
        {
            GameObject go = NGUITools.AddChild(parent, obj);
            go.SetActive(true);
            return BaseBehavior.GetControllerObj<ShopEquipmentCostItem>(go);
        }

        public void Refresh(KnapsackItem item)
        {
        }

        void RefreshView()
        {
        }
    }
}
