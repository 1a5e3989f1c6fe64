/*
 * Shows one store's item list inside a parent panel and keeps it up to date. Create instantiates
 * the prefab under the parent, and Init hands off to Refresh, which sets the title sprites and
 * labels, stops any auto-refresh timer and requests item data. Cached StoreInfo from StoreManager
 * is shown directly unless it is missing, stale or a paid refresh is forced; otherwise a socket
 * command is sent, and its reply is stored in the manager before display. Display builds item rows
 * one per frame, fades the list in and starts a timer that asks again when the store's refresh
 * time runs out. A manual refresh goes through a cost dialog and a currency check.
 */
using UnityEngine;
using System.Collections;
using SystemDelegate;

namespace Base
{
	public class StoreNorContentController : StoreBaseContentController
	{
        private const string GUI_PATH = "store_nor_content_panel";
        /// <summary>
        /// The open-animation parent is moved to this position in the constructor; its original
        /// position is kept in mOpenAniObjOriPos.
        /// </summary>
        private Vector3 outPos = new Vector3(-1300, -49, 0);
        private float moveSpeed = 0.5f;
        private const string OPEN_ANI_OBJ_NAME = "store_open_ani_obj_";
        private GameObject storeRefreshBtn;
        private GameObject storeItemParent;
        private GameObject mPreItem;
        private GameObject RefreshAbelBtn;
        private GameObject mRefreshUnAbelBtn;
        private BJLanguageTextPair magicStoreText;
        private BJLanguageTextPair nextTimeText;
        private BJLanguageTextPair nextTimeValue;
        private BJLanguageTextPair refreshBtnText;
        private BJLanguageTextPair refreshBtnText1;
        private UISprite titleSprite;
        private GameObject mOpenAniParent;
        private GameObject mOpenAniObj;
        private Timer mAutoRefreshTimer;
        private StoreItemController[] mStoreItem;
        private BasicStore mStoreData;
        private int mEidolonGoldNum;
        private int mEidolonGoldBarNum;
        private StoreType storeType_;
        private UISprite mSdSprite;
        private Vector3 mOpenAniObjOriPos;
        private int refreshCount;
        /// <summary>
        /// Each RefreshStoreItem run takes a new value; an older run sees the change after a yield
        /// and stops, so only the newest build finishes.
        /// </summary>
        private int mRefreshVersion;

        public StoreNorContentController(LSharpBehavior behavior)
            : base(behavior)
        {
            mSdSprite = mBehavior.GetSprite("sd_sprite");
            storeRefreshBtn = mBehavior.GetCtrl("store_upper_middle_refresh_btn");
            storeItemParent = mBehavior.GetCtrl("store_item_grid");
            mPreItem = mBehavior.GetCtrl("store_item");
            storeSvPanel = mBehavior.GetPanel("store_item_scrollView");
            storeSv = storeSvPanel.gameObject.GetComponent<UIScrollView>();
            mPreItem.SetActive(false);
            RefreshAbelBtn = mBehavior.GetCtrl("normal_obj");
            mRefreshUnAbelBtn = mBehavior.GetCtrl("dis_obj");
            magicStoreText = mBehavior.GetTextPair("store_title_magicStore_label");
            nextTimeText = mBehavior.GetTextPair("store_upper_middle_NextTime_label");
            nextTimeValue = mBehavior.GetTextPair("store_upper_middle_NextTime_value");
            refreshBtnText = mBehavior.GetTextPair("store_upper_middle_refresh_label");
            refreshBtnText.key = "store_upper_middle_refresh_label";
            // Both refresh labels get the same language key.
            refreshBtnText1 = mBehavior.GetTextPair("store_upper_middle_refresh_label1");
            refreshBtnText1.key = "store_upper_middle_refresh_label";
            titleSprite = mBehavior.GetSprite("store_title_name_bg");
            mOpenAniParent = mBehavior.GetCtrl("openAniObjParent");
            mOpenAniObjOriPos = mOpenAniParent.transform.localPosition;
            mOpenAniParent.transform.localPosition = outPos;

            nextTimeText.Refresh();
            refreshBtnText.Refresh();
            refreshBtnText1.Refresh();

            UIEventListener.Get(storeRefreshBtn).onClick = OnRefresh;
        }

        public static StoreNorContentController Create(GameObject parent, StoreType storeType, BasicStore storeData)
        {
            GameObject csGameObj = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
            GameObject csItemObj = NGUITools.AddChild(parent, csGameObj);
            StoreNorContentController csStoreNorContentController = BaseBehavior.GetControllerObj<StoreNorContentController>(csItemObj);
            csStoreNorContentController.Init(storeType, storeData);
            return csStoreNorContentController;
        }

        void Init(StoreType storeType, BasicStore storeData)
        {
            Refresh(storeType, storeData);
        }

        public void Refresh(StoreType storeType, BasicStore storeData)
        {
            mStoreType = storeType;
            mStoreData = storeData;
            // The sprite name is "sd_" plus the store type's integer value, for example "sd_3" for
            // a type with value 3.
            mSdSprite.spriteName = "sd_" + (int)mStoreType;
            titleSprite.spriteName = mStoreData.titleBgName;

            RefreshLanguageLabel();

            // The old timer is stopped so only one auto-refresh timer exists; a new one is started
            // when data has been shown.
            if (mAutoRefreshTimer != null)
            {
                mAutoRefreshTimer.StopTimer();
                mAutoRefreshTimer = null;
            }

            SendGetStoreItemInfoCommand(NetProtocol.ON_GET_STORE_ITEM_INFO);

            mBehavior.gameObject.SetActive(true);
        }

        void SendGetStoreItemInfoCommand(short netCode)
        {
            StoreInfo storeInfo = StoreManager.GetInstance().GetStoreInfo(mStoreData.storeType);
            // The server is asked only for a forced refresh, when no info is cached, or when the
            // cache is flagged shouldRefresh; otherwise cached items are shown at once without a
            // request.
            if (netCode == NetProtocol.ON_REFRESH_STORE_ITEM || storeInfo == null || storeInfo.shouldRefresh)
            {
                SocketNetCommand command = new SocketNetCommand(mBehavior, netCode, GetStoreItemInfo, GetStoreItemInfoFail);
                command.AddField("shopType", mStoreData.storeServerId);
                SocketManager.GetInstance().Send(command);
            }
            else
            {
                OnGetStoreItemDataSuccess();
            }
        }

        void OnRefresh(GameObject go)
        {
            StoreInfo storeInfo = StoreManager.GetInstance().GetStoreInfo(mStoreData.storeType);
            refreshCount = VipManager.GetInstance().GetVipItemNowCount(5) - storeInfo.refreshedCount;
            int maxNum = GlobalConfig.GetInstance().GetGameIntByKey("numShopRefresh", 0);

            // Remaining refreshes are maxNum minus refreshedCount: with a max of 5 and 5 used,
            // only the tip is shown; with 2 used, the dialog text is formatted with 3 and 5.
            if ((maxNum - storeInfo.refreshedCount) <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("refresh_count_finish"), true);
                return;
            }
            
            int refreshCost = mStoreData.GetRefreshNeedCurrencyNumByCount(storeInfo.refreshedCount);
            string res = LanguageManager.GetInstance().GetText("p_r_cen_refresh_store_label");
            res = string.Format(res, (maxNum - storeInfo.refreshedCount), maxNum);          
            CostDialogController.Create(res, refreshCost, OnRefreshStoreItem, mStoreData.refreshNeedCurrencyType((int)(mStoreData.storeType))).SetAutoClose(true);
        }

        /// <summary>
        /// Confirm callback of the cost dialog: cost and balance are read again at this point, and
        /// the paid refresh is sent only if the balance covers the cost.
        /// </summary>
        public void OnRefreshStoreItem(GameObject go)
        {
            StoreInfo storeInfo = StoreManager.GetInstance().GetStoreInfo(mStoreData.storeType);
            int refreshCost = mStoreData.GetRefreshNeedCurrencyNumByCount(storeInfo.refreshedCount);
            int curNum = Currency.GetCurCurrencyNumFromType(mStoreData.refreshNeedCurrencyType((int)mStoreData.storeType));
            if (curNum < refreshCost)
            {
                Currency.CreateNoEnoughCurrencyTip(mStoreData.refreshNeedCurrencyType((int)mStoreData.storeType));
            }
            else
            {
                SendGetStoreItemInfoCommand(NetProtocol.ON_REFRESH_STORE_ITEM);
            }
        }

        void GetStoreItemInfo(JsonCSTool.JsonValue json)
        {
			// The reply can arrive after the panel has been destroyed; in that case it is ignored.
			if (mBehavior == null || mBehavior.gameObject == null)
			{
				return;
			}
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
            StoreType storeType = (StoreType)json.Get("shopType").GetInt();        
            // The reply's shopType is one higher than the StoreType index, so 1 is subtracted: a
            // reply of 3 stores into StoreType 2.
            StoreManager.GetInstance().SetStoreInfo(storeType-1, json);
			// Replies for another store type are only cached and not shown.
			if (storeType-1 == mStoreType)
			{
				OnGetStoreItemDataSuccess();
			}
		}	

        void OnGetStoreItemDataSuccess()
        {
            SetBtnState();

            if (!mBehavior.gameObject.activeSelf)
			{
				mBehavior.gameObject.SetActive(true);
			}
			
			mBehavior.StartCoroutine(RefreshStoreItem());             

            // A timer is created only if none exists; it runs for the remaining refresh time plus
            // the store's delay, for example 120 plus 2 gives 122.
            if (mAutoRefreshTimer == null)
            {
                mAutoRefreshTimer = Timer.Create(mBehavior.gameObject, AutoRefreshTimeUp,
                    StoreManager.GetInstance().GetStoreInfo(mStoreData.storeType).refreshRemainTime + mStoreData.refreshDelay, 0);
                mAutoRefreshTimer.StartTimer();
            }
        }

        void GetStoreItemInfoFail(JsonCSTool.JsonValue json)
        {
			if (mBehavior == null || mBehavior.gameObject == null)
			{
				return;
			}
			
			// Only the missing-guild status is handled, with a tip and a broadcast; any other
			// failure status leaves the panel as it is.
			if (json.Get("sc").GetInt() == NetStatusCode.GUILD_ID_NOT_EXIST)
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_not_in_any_guild"), true);
				EventNotificationCenter.GetInstance().Broadcast<string>("leave_guild_recovery_3d_ui", string.Empty);
			}
        }

        /// <summary>
        /// Hides the list (alpha 0), removes the old rows and builds one row per item, yielding a
        /// frame after each row. The array is new on every run, so each row is created here, and
        /// each row gets the buy-success callback.
        /// </summary>
        IEnumerator RefreshStoreItem()
        {
            int version = ++mRefreshVersion;
            storeSvPanel.alpha = 0;
            StoreInfo storeInfo = StoreManager.GetInstance().GetStoreInfo(mStoreData.storeType);
            BJUtility.PurgeChildren(storeItemParent);
            mStoreItem = new StoreItemController[storeInfo.storeItemInfos.Count];
            for (int i = 0; i < storeInfo.storeItemInfos.Count; i++)
            {
                if (storeInfo.storeItemInfos.Count > i)
                {
                    if (mStoreItem[i] == null)
                        mStoreItem[i] = StoreItemController.Create(mPreItem, storeItemParent, storeInfo.storeItemInfos[i]);
                    else
                        mStoreItem[i].Refresh(storeInfo.storeItemInfos[i]);

                    mStoreItem[i].actBuySuccess = OnBuySuccess;
                    yield return 0;
                    if (version != mRefreshVersion)
                        yield break;
                }
            }

            // An active panel repositions the grid one frame later; an inactive one only sets the
            // flag.
            if (mBehavior.gameObject.activeSelf)
                mBehavior.StartCoroutine(DelayRefresh());  
            else
                storeItemParent.GetComponent<UIGrid>().repositionNow = true;


			// After two more frames the list fades from 0 to 1 over 0.4, unless a newer run has
			// started in the meantime.
			TweenAlpha ta = BJUtility.AddComponentIfNull<TweenAlpha>(storeSvPanel.gameObject);
			yield return 0;
			yield return 0;
			if (version != mRefreshVersion)
				yield break;
			ta.duration = 0.4f;
			ta.from = 0f;
			ta.to = 1f;
			ta.PlayForward();
        }

        IEnumerator DelayRefresh()
        {
            yield return 1;
            storeItemParent.GetComponent<UIGrid>().repositionNow = true;  
        }

        void OnBuySuccess()
        {
            // After any purchase, every built row refreshes its cost; null slots from a build that
            // was cut short are skipped.
            RefreshAllItemCostInfo();
        }

        void RefreshAllItemCostInfo()
        {
            for (int i = 0; i < mStoreItem.Length ; i++)
            {
                if (mStoreItem[i] != null)
                    mStoreItem[i].RefreshCostInfo();
            }
        }

        /// <summary>
        /// The timer fires once: it is stopped and cleared before the request, so
        /// OnGetStoreItemDataSuccess can start a new one.
        /// </summary>
        void AutoRefreshTimeUp(float time)
        {
            mAutoRefreshTimer.StopTimer();
            mAutoRefreshTimer = null;            
            SendGetStoreItemInfoCommand(NetProtocol.ON_GET_STORE_ITEM_INFO);
        }

        void SetBtnState()
        {
            StoreInfo storeInfo = StoreManager.GetInstance().GetStoreInfo(mStoreData.storeType);
            // With no cached info, the buttons are left as they are; otherwise the enabled refresh
            // button is always shown and the disabled one hidden.
            if (storeInfo == null)
                return;
            RefreshAbelBtn.SetActive(true);
            mRefreshUnAbelBtn.SetActive(false); 
        }

        void RefreshLanguageLabel()
        {
            magicStoreText.label.text = mStoreData.storeName;
            nextTimeValue.label.text = mStoreData.nextRefreshTimeContent;
        }
	}
}
