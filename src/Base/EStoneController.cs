/*
 * Runs a refreshable shop panel in one of two modes chosen by shopType, 1 or 2, which pick the
 * prefab, the config keys and the tip text. Create or CreateArtifact set the mode and call Init,
 * which reads refresh rules from global config, binds labels, hooks the refresh button and asks
 * the server for the items. Each server reply, from the first request or from a refresh, goes
 * through OnGetData, which rebuilds the item rows and restarts the free-refresh countdown. The
 * isClickRefresh flag blocks new refresh requests while one is pending and, while the panel is
 * active, for one second after the rows are redrawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EStoneController
    {
        public const string SHOP_EQUIP_PATH = "ShopEStonePanel";
        public const string SHOP_PATH = "ShopArtifactPanel";

        public LSharpBehavior mBehavior;
        public GameObject mStoreItem;
        public GameObject mStoreItemGrid;
        public UIPanel storeP;
        public StoreItemInfo[] mConfigData;
        public StoreItemController[] itemCs;
        /// <summary>
        /// Ticks RefreshTime to count down to the next free refresh. It is created once and
        /// restarted on every reply.
        /// </summary>
        private Timer mTimer;
        /// <summary>
        /// Free refreshes left. RefreshTime raises it by one per elapsed cooldown, up to
        /// mFreeCountMax.
        /// </summary>
        public int mRemainFreeCount;
        public int mFreeCountMax;
        /// <summary>
        /// Refreshes the server has already counted against the ESCanBuyCount limit; the buy-count
        /// label shows the difference.
        /// </summary>
        public int mRefreshStoreCount;
        /// <summary>
        /// Time of the last free-refresh gain, compared with GameManager's current time. The gap is
        /// turned into a countdown with TimeSpan.FromSeconds, so it is treated as seconds.
        /// </summary>
        public long mLastFreeRecTime;
        public int mFreeCountRecCd;
        public KnapsackItem[] mRefreshCostItems;
        public UILabel mBuyCountLab;
        public UILabel mBuyCountValue;
        public UILabel mFreeCountLab;
        public UILabel mFreeCountValue;
        public UILabel mBuyCountTip;
        public UILabel mRefreshMaterialLab;
        public UILabel mRefreshMaterialValue;
        public UILabel mRefreshBtnLab;
        public GameObject mRefreshBtn;
        /// <summary>
        /// Starts true, so refresh clicks are ignored until Show, a redraw or a failed request
        /// clears it.
        /// </summary>
        private bool isClickRefresh = true;
        public int shopType = 1;//1 eiStone 2 artifact

        public EStoneController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public void Init()
        {
            // ProcessData must come before InitModel, which reads mRefreshCostItems for the tip
            // text. InitModel must come before ListenerEvent and Request, whose handlers use the
            // labels and button it looks up.
            ProcessData();
            InitModel();
            ListenerEvent();
            Request();
        }

        public void Request()
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_STONE_SHOP_ITEM,
                new SystemDelegate.NetDelegate(OnGetData));
            command.AddField("shopType", shopType);
            SocketManager.GetInstance().Send(command);
        }

        public void OnGetData(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            // The item array is replaced on every reply, so its length decides how many rows
            // RefreshView shows.
            mConfigData = new StoreItemInfo[json.Get("data").GetLength()];
            for (int i = 0; i < json.Get("data").GetLength(); i++)
            {
                mConfigData[i] = new StoreItemInfo(json.Get("data").Get(i));
            }
            mRefreshStoreCount = json.Get("refreshStoreCount").GetInt();
            // Shows the refreshes still available under the limit; for example, a limit of 10 with
            // 3 used shows 7.
            mBuyCountValue.text = (PlayerInfo.GetInstance().ESCanBuyCount - mRefreshStoreCount).ToString();
            mRemainFreeCount = json.Get("remainFreeRefreshCount").GetInt();
            mLastFreeRecTime = json.Get("lastFreeRecvTime").GetLong();
            // Shows how many of item 3035 the player holds. While this count is above zero,
            // SendRefreshStore lets a refresh through without checking the cost items.
            mRefreshMaterialValue.text = KnapsackManager.GetInstance().GetItemNum(3035).ToString();

            RefreshView();
            // Restarts the countdown even if it was stopped at the free-refresh cap, so
            // RefreshTime re-evaluates the new server values.
            InitTimre();
        }

        /// <summary>
        /// Both modes read the same three settings under different keys: the cooldown, the cost
        /// list (parsed from a JS-style string) and the free-refresh cap.
        /// </summary>
        public virtual void ProcessData()
        {
            if (shopType == 1)
            {
                mFreeCountRecCd = GlobalConfig.GetInstance().GetGameIntByKey("shopSoulCrystalFreeRefreshCdTime", 0);
                JsonValue jsonCost = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("shopSoulCrystalRefreshCostInfo"));
                mFreeCountMax = GlobalConfig.GetInstance().GetGameIntByKey("shopSoulCrystalFreeRefreshMaxCount", 0);
                mRefreshCostItems = new KnapsackItem[jsonCost.GetLength()];
                for (int i = 0; i < jsonCost.GetLength(); i++)
                {
                    // The entry's "num" value is passed as both count arguments.
                    mRefreshCostItems[i] = KnapsackItem.Create(jsonCost.Get(i).Get("type").GetInt(), jsonCost.Get(i).Get("num").GetInt(), jsonCost.Get(i).Get("num").GetInt());
                }
            }
            else
            {
                mFreeCountRecCd = GlobalConfig.GetInstance().GetGameIntByKey("shopSoulArtifactCrystalFreeRefreshCdTime", 0);
                JsonValue jsonCost = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("shopSoulArtifactCrystalRefreshCostInfo"));
                mFreeCountMax = GlobalConfig.GetInstance().GetGameIntByKey("shopSoulArtifactCrystalFreeRefreshMaxCount", 0);
                mRefreshCostItems = new KnapsackItem[jsonCost.GetLength()];
                for (int i = 0; i < jsonCost.GetLength(); i++)
                {
                    mRefreshCostItems[i] = KnapsackItem.Create(jsonCost.Get(i).Get("type").GetInt(), jsonCost.Get(i).Get("num").GetInt(), jsonCost.Get(i).Get("num").GetInt());
                }
            }
            
        }

        void InitModel()
        {
            storeP = mBehavior.GetPanel("store_item_scrollView");
            mStoreItemGrid = mBehavior.GetCtrl("store_item_grid");
            mStoreItem = mBehavior.GetCtrl("store_item");
            mBuyCountLab = mBehavior.GetLabel("BuyCountLab");
            mBuyCountLab.text = LanguageManager.GetInstance().GetText("E_S_remain_count");
            mBuyCountValue = mBehavior.GetLabel("BuyCountValue");
            mFreeCountLab = mBehavior.GetLabel("FreeCountLab");
            mFreeCountLab.text = LanguageManager.GetInstance().GetText("E_S_free_refresh_count");
            mFreeCountValue = mBehavior.GetLabel("FreeCountValue");
            mBuyCountTip = mBehavior.GetLabel("RefreshCountTipLabel");
            if (shopType == 1)
            {
                // The tip shows GetOffset of the first cost item, or 0 when the cost list is
                // empty.
                mBuyCountTip.text = string.Format(LanguageManager.GetInstance().GetText("E_S_buy_refresh_tip"), mRefreshCostItems.Length > 0 ? mRefreshCostItems[0].GetOffset() : 0);
            }
            else
            {
                mBuyCountTip.text = string.Format(LanguageManager.GetInstance().GetText("Artifact_buy_refresh_tip"), mRefreshCostItems.Length > 0 ? mRefreshCostItems[0].GetOffset() : 0);
            }
            mRefreshMaterialLab = mBehavior.GetLabel("RefreshMaterialLab");
            mRefreshMaterialLab.text = LanguageManager.GetInstance().GetText("E_S_refresh_material");
            mRefreshMaterialValue = mBehavior.GetLabel("RefreshMaterialValue");
            mRefreshBtnLab = mBehavior.GetLabel("RefreshBtnLabel");
            mRefreshBtnLab.text = LanguageManager.GetInstance().GetText("store_upper_middle_refresh_label");
            mRefreshBtn = mBehavior.GetCtrl("RefreshBtn");
        }

        void ListenerEvent()
        {
            UIEventListener.Get(mRefreshBtn).onClick = OnRefreshStore;
        }

        public static EStoneController Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(SHOP_EQUIP_PATH);
            NGUIUtility.SetParent(go, parent);
            EStoneController controller = BaseBehavior.GetControllerObj<EStoneController>(go);
            // The mode is set before Init because ProcessData and InitModel branch on it.
            controller.shopType = 1;
            controller.Init();
            return controller;
        }

        public static EStoneController CreateArtifact(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(SHOP_PATH);
            NGUIUtility.SetParent(go, parent);
            EStoneController controller = BaseBehavior.GetControllerObj<EStoneController>(go);
            controller.shopType = 2;
            controller.Init();
            return controller;
        }

        public void Hide()
        {
            mBehavior.gameObject.SetActive(false);
        }

        public void Show()
        {
            mBehavior.gameObject.SetActive(true);
            // Showing the panel always re-enables refresh clicks, even while a request is still
            // pending.
            isClickRefresh = false;
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        /// <summary>
        /// Controllers are created as replies need them and reused afterwards; rows past a reply's
        /// items are hidden until a later reply reuses them.
        /// </summary>
        void RefreshView()
        {
            // The scroll panel is hidden here and faded back in over 0.4 seconds once the rows are
            // set.
            storeP.alpha = 0;

            // The controller array only grows; a shorter reply keeps the extra controllers.
            if (itemCs == null)
            {
                itemCs = new StoreItemController[mConfigData.Length];
            }
            else if (itemCs.Length < mConfigData.Length)
            {
                Array.Resize(ref itemCs, mConfigData.Length);
            }
            // Rows are hidden by grid child index, so the grid's children must be in the same
            // order as itemCs.
            for (int i = mConfigData.Length; i < itemCs.Length; i++)
            {
                mStoreItemGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            mStoreItem.SetActive(false);
            mStoreItemGrid.GetComponent<UIGrid>().repositionNow = true;
            for (int i = 0; i < mConfigData.Length; i++)
            {
                if (itemCs[i] == null)
                {
                    itemCs[i] = StoreItemController.Create(mStoreItem, mStoreItemGrid, mConfigData[i]);
                }
                else
                {
                    itemCs[i].Refresh(mConfigData[i]);
                }
                // These values are reassigned on every pass, so reused rows also get the current
                // mode and buy callback.
                itemCs[i].isEStone = true;
                itemCs[i].shopType = shopType;
                itemCs[i].actBuySuccess = OnBuySuccess;
            }

            TweenAlpha ta = BJUtility.AddComponentIfNull<TweenAlpha>(storeP.gameObject);
            ta.duration = 0.4f;
            ta.from = 0f;
            ta.to = 1f;
            ta.PlayForward();
            // Unity cannot start a coroutine on an inactive object. When the panel is hidden, the
            // lock is therefore cleared at once instead of after the one-second wait.
            if (mBehavior.gameObject.activeSelf)
            {
                mBehavior.StartCoroutine(WaitForRefresh());
            }
            else
            {
                isClickRefresh = false;
            }
        }

        void OnBuySuccess()
        {
            RefreshAllItemCostInfo();
        }

        /// <summary>
        /// After any purchase, every existing row recomputes its cost display, including rows
        /// hidden by a shorter reply.
        /// </summary>
        void RefreshAllItemCostInfo()
        {
            for (int i = 0; i < itemCs.Length; i++)
            {
                if (itemCs[i] != null)
                {
                    itemCs[i].RefreshCostInfo();
                }
            }
        }


        void InitTimre()
        {
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, RefreshTime);
                mTimer.StartTimer();
            }
            else
            {
                mTimer.StartTimer();
            }
        }

        /// <summary>
        /// The time argument is unused; each tick computes the countdown from the current server
        /// time.
        /// </summary>
        void RefreshTime(float time)
        {
            // The label is blanked first, so it stays empty on any tick that counts a gain instead
            // of showing a countdown.
            mFreeCountValue.text = string.Empty;
            if (GameManager.GetInstance().GetCurrentTime() - mLastFreeRecTime < mFreeCountRecCd)
            {
                // Example: a 3600-second cooldown with 600 seconds elapsed leaves 3000 seconds,
                // shown as the count followed by (00:50:00).
                long countTime = mFreeCountRecCd - (GameManager.GetInstance().GetCurrentTime() - mLastFreeRecTime);
                TimeSpan t = TimeSpan.FromSeconds(countTime);
                mFreeCountValue.text = mRemainFreeCount + string.Format("({0:D2}:{1:D2}:{2:D2})", t.Hours, t.Minutes, t.Seconds);
            }
            else
            {
                // A gain advances the reference time by exactly one cooldown rather than jumping
                // to now, so several overdue cooldowns are credited one per tick.
                mRemainFreeCount++;
                mLastFreeRecTime += mFreeCountRecCd;
                // At the cap, the count is clamped and the timer stops; the next reply starts it
                // again.
                if (mRemainFreeCount >= mFreeCountMax)
                {
                    mRemainFreeCount = mFreeCountMax;
                    mTimer.StopTimer();
                }
            }
        }

        void OnRefreshStore(GameObject go)
        {
            // If IsNeedTip flags any current item, the refresh goes through a confirm dialog
            // first; otherwise it is sent at once.
            if (IsNeedTip()) {
                TalraTo.ConfirmDlg.CreateConfirm(SendRefreshStore, null, LanguageManager.GetInstance().GetText("E_S_Embattle_tip"));
            } else {
                SendRefreshStore (go);
            }
        }

        /// <summary>
        /// Checks run only when no free refresh is left. First the refresh limit is checked. Then,
        /// if the player holds none of item 3035, every cost item is checked, stopping at the first
        /// one that is short. Each early exit clears the lock so the button works again.
        /// </summary>
        public virtual void SendRefreshStore(GameObject go)
        {
            if (isClickRefresh)
                return;
            isClickRefresh = true;
            if (mRemainFreeCount == 0)
            {
                if (mRefreshStoreCount >= PlayerInfo.GetInstance().ESCanBuyCount)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("E_S_not_count"), true);
                    isClickRefresh = false;
                    return;
                }
                if (KnapsackManager.GetInstance().GetItemNum(3035) == 0)
                {
                    for (int i = 0; i < mRefreshCostItems.Length; i++)
                    {
                        if (!KnapsackManager.GetInstance().IsItemEnough(mRefreshCostItems[i]))
                        {
                            Currency.CreateNoEnoughCurrencyTip(mRefreshCostItems[i].GetItemType());
                            isClickRefresh = false;
                            return;
                        }
                    }
                }
            }
            // Success reuses OnGetData, so a refresh reply must carry the same fields as the
            // initial load.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_REFRESH_STONE_SHOP_ITEM, 
                new SystemDelegate.NetDelegate(OnGetData), 
                new SystemDelegate.NetDelegate(OnReFreshFaill));
            command.AddField("shopType", shopType);
            SocketManager.GetInstance().Send(command);
        }

        public System.Collections.IEnumerator WaitForRefresh()
        {
            // The lock stays on for one second after the redraw, which spaces out repeated refresh
            // clicks.
            yield return new WaitForSeconds(1);
            isClickRefresh = false;
        }

        public void OnReFreshFaill(JsonValue json)
        {
            // 刷新商店总数达上限
            isClickRefresh = false;
            // Every failure clears the lock. Only status 4603 shows the out-of-count tip; any
            // other failure shows nothing here.
            if (json.Get("sc").GetInt() == 4603)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("E_S_not_count"), true);
            }
        }

        /// <summary>
        /// Returns true when any offered item meets all three conditions: its id is from 7001 to
        /// 7999, GetEidolonIdByStone maps it to a member of the default attack team, and its
        /// GetIsBuy() is 0. Otherwise it returns false.
        /// </summary>
        private bool IsNeedTip()
        {
            int teamIndex = EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam();
            List<int> team = EmbattleManager.GetInstance().GetEmbattleInfo().GetEmbattleTeam(0, teamIndex);

            for (int i = 0; i < mConfigData.Length; i++) {
                // add judge by eidolon id (7001 - 7999)
                if (mConfigData [i].GetItemId () >= 7001 && mConfigData [i].GetItemId () <= 7999
                    && team.Contains (EidolonManager.GetInstance ().GetEidolonIdByStone (mConfigData [i].GetItemId ()))
                    && mConfigData [i].GetIsBuy () == 0) {
                    return true;
                }
            }

            return false;
        }
    }
}
