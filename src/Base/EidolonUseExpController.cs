/*
 * Lists all eidolons so the player can spend one kind of experience potion on them, and sends the
 * use requests to the server. A tap sends one potion. Holding an entry starts a repeating timer:
 * each tick applies one potion to the eidolon's local data as a preview, counts it in
 * mPressingNum, takes it from the local stock in mItemNums, and the ticks speed up every ten
 * potions. When the hold ends or must stop, OnItemClick sends the counted potions in one request,
 * and only one request is in flight at a time. The server reply replaces the eidolon's data,
 * subtracts the sent count and sends any potions counted meanwhile.
 */
namespace Base {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class EidolonUseExpController {
        private const string GUI_PATH = "EidolonUseExpPanel";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private BaseStandWindowUiController mWindowUIController;
        private UIMultiEndlessList mMulEndlessList;
        private GameObject mPreItem;
        /// <summary>
        /// Display order for the list: eidolons below max level and exp come first, then the maxed
        /// ones, each group sorted by GuildCommonFunc.SortEidolonByStarLv. realIndex in OnInitItem
        /// indexes into this list.
        /// </summary>
        private List<EidolonInfo> mEidilonInfo;
        private int mItemId;
        private bool mIsPressing;
        private bool mIgnoreDraging;
        private Timer mTimer;
        /// <summary>
        /// Delay before the first timer tick and the interval between ticks. Both shorten during a
        /// hold and return to the two constants below after each server reply.
        /// </summary>
        private float mPressTimes = 0.5f;
        private float mUseExpPotionInterval = 0.3f;
        private EidolonExpItemController mEidolonExpPressItem;
        private int mCurAddExpEidolonId;
        private int mCurAddExpNums;
        private Dictionary<int, EidolonExpPotionConfig> mEidolonExpPotionConfig;
        const float mInitPressTimes = 0.5f;
        const float mInitUseExpPotionInterval = 0.3f;
        /// <summary>
        /// Local potion stock. Init reads it from the knapsack, each hold tick lowers it by one,
        /// and a single-tap reply lowers it by one.
        /// </summary>
        private int mItemNums;
        /// <summary>
        /// True while a use request is in flight. OnItemClick ignores clicks until a reply or a
        /// failure clears it.
        /// </summary>
        private bool mIsRecevingEidolonRes;
        private List<EidolonInfo> mMaxLvEidilonInfo = new List<EidolonInfo>();
        private EidolonExpItemController mCurCheckExpItemController;
        /// <summary>
        /// Potions counted by the hold timer that no reply has accounted for yet.
        /// </summary>
        private int mPressingNum;
        /// <summary>
        /// Count sent in the request now in flight. A value of 0 marks a single-tap request.
        /// </summary>
        private int mSendingNum;
        /// <summary>
        /// Speed-up rule: every 10th counted potion lowers the tick interval by 0.2, never below
        /// 0.1.
        /// </summary>
        const float mDecreaseVal = 0.2f;
        const float mMinVal = 0.1f;
        const int mFixationSpeedVal = 10;
        /// <summary>
        /// Cached for the hold preview. Quality picks the level-exp table, SetNextLvExp refreshes
        /// mCurLv and mNextLvExp, and mAddExpVal is the exp one potion adds.
        /// </summary>
        private int mQuality;
        private int mCurLv;
        private int mNextLvExp;
        private int mAddExpVal;
        /// <summary>
        /// Called with the item id when the root raises its End event.
        /// </summary>
        public System.Action<int> onClose;

        /// <summary>
        /// Hides the list item template that the list cells are built from, and hooks the root's
        /// End event to OnClose, keyed by this object's instance id.
        /// </summary>
        public EidolonUseExpController(LSharpBehavior behavior) {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mPreItem = mBehavior.GetCtrl("EidolonExpItem");
            mPreItem.SetActive(false);
            mWindowUIController = new BaseStandWindowUiController(mBehavior, WarehouseString.GetInstance().warehouse_tip_continuepresseidolon, null);
            mMulEndlessList = new UIMultiEndlessList(mBehavior, 2, "common_standitem");
            mRoot.AddEventListener("End", OnClose, mBehavior.gameObject.GetInstanceID().ToString());
        }

        /// <summary>
        /// Init runs after construction because it needs the item id, which the constructor does
        /// not receive.
        /// </summary>
        public static EidolonUseExpController Create(int itemId) {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            EidolonUseExpController controller = BaseBehavior.GetControllerObj<EidolonUseExpController>(obj);
            controller.Init(itemId);

            return controller;
        }

        /// <summary>
        /// Same close notification, for callers that have no GameObject to pass.
        /// </summary>
        void OnCloseCallBack() {
            OnClose(null);
        }

        private void Init(int itemId) {
            mIsRecevingEidolonRes = false;
            mItemId = itemId;
            mItemNums = KnapsackManager.GetInstance().GetItemNum(mItemId);
            mEidilonInfo = new List<EidolonInfo>();
            mEidolonExpPotionConfig = new Dictionary<int, EidolonExpPotionConfig>();
            // Potion configs keyed by their type. If a type repeats, the last entry wins.
            JsonValue expTypeJs = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("eidolonExpTypeInfo"));
            for (int i = 0; i < expTypeJs.GetLength(); i++) {
                mEidolonExpPotionConfig[expTypeJs.Get(i).Get("type").GetInt()] = new EidolonExpPotionConfig(expTypeJs.Get(i));
            }

            // Splitting on GuildCommonFunc.IsEidolonMaxLvAndExp lets the maxed eidolons be sorted
            // separately and appended after the rest.
            foreach (var eidolonInfo in EidolonManager.GetInstance().GetEidolonInfoMap().Values) {
                if (GuildCommonFunc.IsEidolonMaxLvAndExp(eidolonInfo)) {
                    mMaxLvEidilonInfo.Add(eidolonInfo);
                } else {
                    mEidilonInfo.Add(eidolonInfo);
                }
            }
            mEidilonInfo.Sort(GuildCommonFunc.SortEidolonByStarLv);
            mMaxLvEidilonInfo.Sort(GuildCommonFunc.SortEidolonByStarLv);

            foreach (var eidolonInfo in mMaxLvEidilonInfo) {
                mEidilonInfo.Add(eidolonInfo);
            }

            // GuidePause stays not ready until DelayReady marks it, after the list has been built.
            mBehavior.gameObject.AddComponent<GuidePause>();
            mMulEndlessList.Init(OnInitItem, mEidilonInfo.Count, mPreItem);
            mBehavior.StartCoroutine(this.DelayReady());
        }

        IEnumerator DelayReady() {
            // Waits one frame so the list exists before its transform is recorded.
            yield return 1;
            mBehavior.RecordUI(mMulEndlessList.endlessList.transform, true);
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// Binds a recycled list cell to the eidolon at realIndex and routes the cell's click and
        /// press to this controller.
        /// </summary>
        private void OnInitItem(GameObject go, int realIndex) {
            EidolonExpItemController ctrl = BaseBehavior.GetControllerObj<EidolonExpItemController>(go);
            ctrl.Refresh(mEidilonInfo[realIndex], false);
            ctrl.actClick = OnItemClick;
            ctrl.actPress = OnItemPress;
        }

        /// <summary>
        /// Sends either one potion for a tap or the whole held count once a hold ends. With nothing
        /// held and no stock it only shows a warning. For a maxed eidolon with nothing held, it
        /// shows a tip and switches the item to its max-level state. Example: a hold that counted
        /// 12 sets mSendingNum to 12 and sends num 12.
        /// </summary>
        private void OnItemClick(EidolonExpItemController itemController) {
            if (mPressingNum == 0 && mItemNums <= 0) {
                GuildCommonFunc.CreateWeakTipFromKey(WarehouseString.GetInstance().warehouse_tip_exppotion_notenough);
                return;
            }

            // Only one request runs at a time. Potions counted meanwhile stay in mPressingNum, and
            // UseExpPotion sends them later.
            if (mIsRecevingEidolonRes) {
                return;
            }

            var eidolonInfo = itemController.eidolonInfo;
            if (mPressingNum > 0 || !GuildCommonFunc.IsEidolonMaxLvAndExp(eidolonInfo)) {
                mCurCheckExpItemController = itemController;
                mCurAddExpEidolonId = eidolonInfo.GetEidolonID();
                mIsRecevingEidolonRes = true;
                mSendingNum = mPressingNum;
                if (mPressingNum > 0) {
                    BJDebug.LogCG("xxxxx");
                    this.SendUseExpPotionCommand(mPressingNum, mCurAddExpEidolonId);
                } else {
                    this.SendUseExpPotionCommand(1, mCurAddExpEidolonId);
                }
            } else {
                if (mPressingNum == 0) {
                    GuildCommonFunc.CreateWeakTipFromKey(WarehouseString.GetInstance().warehouse_tip_eidolon_max_lvexp);
                    itemController.OnMaxLv(true);
                }
            }
        }

        /// <summary>
        /// Derives a level from the eidolon's exp and caps it at the hero's level. It scans the
        /// levels above the current one for the first whose exp value exceeds the eidolon's exp;
        /// the level before that is the target. Example: current level 4 and exp 120, with level 5
        /// at 100 and level 6 at 150, gives target 5. With hero level 3, the level becomes 3 and
        /// exp is set one below level 4's value. Returns true when the level was capped, or when no
        /// level exceeds the exp and max level is set.
        /// </summary>
        private bool SetEidolonLevel(EidolonInfo eidolonInfo) {
            EidolonLevelExpConfig levelExpConfig = null;
            for (int i = eidolonInfo.GetLevel() + 1; i <= GlobalConfig.GetInstance().GetEidolonMaxLevel(); i++) {
                levelExpConfig = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolonInfo.GetQuality(), i);
                if (levelExpConfig.GetExp() > eidolonInfo.GetExp()) {
                    int idolonLvl = levelExpConfig.GetLevel() - 1;
                    if (idolonLvl <= HeroManager.GetInstance().GetLevel()) {
                        EidolonManager.GetInstance().SetEidolonLevel(eidolonInfo.GetEidolonID(), levelExpConfig.GetLevel() - 1);
                        return false;
                    } else {
                        EidolonManager.GetInstance().SetEidolonLevel(eidolonInfo.GetEidolonID(), HeroManager.GetInstance().GetLevel());
                        eidolonInfo.SetExp(EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(eidolonInfo.GetQuality(), HeroManager.GetInstance().GetLevel() + 1).GetExp() - 1);
                        return true;
                    }
                }
            }

            EidolonManager.GetInstance().SetEidolonLevel(eidolonInfo.GetEidolonID(), GlobalConfig.GetInstance().GetEidolonMaxLevel());
            return true;
        }

        /// <summary>
        /// A press starts a fresh timer for the item. A release only clears mIsPressing, which the
        /// next tick reads to stop and flush the count.
        /// </summary>
        private void OnItemPress(EidolonExpItemController itemController, bool state) {
            mIsPressing = state;
            if (state == true) {
                mIgnoreDraging = false;
                mEidolonExpPressItem = itemController;
                mQuality = EidolonManager.GetInstance().GetEidolonConfig(mEidolonExpPressItem.eidolonInfo.GetEidolonID()).GetQuality();
                RewardInfo configInfo = GlobalConfig.GetInstance().GetEidolonExpTypeInfo();
                // Exp per potion comes from the entry whose item type equals mItemId. With no
                // match, mAddExpVal keeps its earlier value.
                foreach (KnapsackItem item in configInfo.GetItems()) {
                    if (item.GetItemType() == mItemId) {
                        mAddExpVal = item.GetExp();
                        break;
                    }
                }

                // Stops a timer left over from an earlier press, so only one timer drives
                // OnTimerUp.
                if (mTimer != null) {
                    mTimer.StopTimer();
                }
                mTimer = Timer.Create(mBehavior.gameObject, OnTimerUp, mPressTimes, mUseExpPotionInterval);
                mTimer.StartTimer();
            }
        }

        /// <summary>
        /// One tick of a hold: either stop and flush, or count and preview one more potion.
        /// </summary>
        private void OnTimerUp(float times) {
            bool shouldStop = false;
            if (mItemNums <= 0) {
                shouldStop = true;
            } else if (mIsPressing == false) {
                shouldStop = true;
            } else if (mMulEndlessList.endlessList.scrollView.isDragging && mIgnoreDraging == false) {
                shouldStop = true;
            } else if (mEidolonExpPressItem == null) {
                shouldStop = true;
            } else if (GuildCommonFunc.IsEidolonMaxLvAndExp(mEidolonExpPressItem.eidolonInfo)) {
                shouldStop = true;
            }

            if (shouldStop) {
                mTimer.StopTimer();
                mEidolonExpPressItem.SetAddNumObjState(false);
                // Flushes the held count as one request through OnItemClick.
                if (mPressingNum > 0) {
                    OnItemClick(mEidolonExpPressItem);
                }

                if (mItemNums <= 0) {
                    GuildCommonFunc.CreateWeakTipFromKey(WarehouseString.GetInstance().warehouse_tip_exppotion_notenough);
                }
                return;
            }

            mIgnoreDraging = true;
            mPressingNum ++;
            mItemNums --;

            // Example: at the 10th potion the interval drops from 0.3 by 0.2, and the timer is
            // rebuilt with a 0.1 delay. Once the interval sits at the 0.1 floor, no further drops
            // happen.
            if (mUseExpPotionInterval > mMinVal) {
                if (mPressingNum % mFixationSpeedVal == 0) {
                    mTimer.StopTimer();
                    mUseExpPotionInterval = mUseExpPotionInterval - mDecreaseVal;
                    if (mUseExpPotionInterval <= mMinVal) {
                        mUseExpPotionInterval = mMinVal;
                    }

                    mPressTimes = mMinVal;
                    mTimer = Timer.Create(mBehavior.gameObject, OnTimerUp, mPressTimes, mUseExpPotionInterval);
                    mTimer.StartTimer();
                }
            }

            // Local preview only. The exp is added to the cached eidolon data, and the level rises
            // while the exp reaches the next level's value. UseExpPotion later replaces this data
            // with the server's.
            int curLv = mEidolonExpPressItem.eidolonInfo.GetLevel();
            mEidolonExpPressItem.eidolonInfo.Addexp(mAddExpVal);
            SetNextLvExp();

            // Each pass sets the level through the manager and rereads it in SetNextLvExp, so the
            // loop ends only once GetLevel reflects that change.
            while (mEidolonExpPressItem.eidolonInfo.GetExp() >= mNextLvExp
                && !GuildCommonFunc.IsEidolonMaxLvAndExp(mEidolonExpPressItem.eidolonInfo)) {
                EidolonManager.GetInstance().SetEidolonLevel(mEidolonExpPressItem.eidolonInfo.GetEidolonID(), mCurLv + 1);
                SetNextLvExp();
            }

            // The level-up effect plays only if this tick crossed at least one level.
            bool showUpFx = (mCurLv - curLv) > 0 ? true : false;
            mEidolonExpPressItem.Refresh(null, showUpFx);
            mEidolonExpPressItem.SetAddNumObjState(true);
            mEidolonExpPressItem.SetAddNum(mPressingNum);
        }

        /// <summary>
        /// At max level and exp, mNextLvExp keeps its last value; the caller's loop checks the max
        /// state itself.
        /// </summary>
        void SetNextLvExp() {
            mCurLv = mEidolonExpPressItem.eidolonInfo.GetLevel();
            if (!GuildCommonFunc.IsEidolonMaxLvAndExp(mEidolonExpPressItem.eidolonInfo)) {
                mNextLvExp = EidolonManager.GetInstance().GetEidolonLevelExpMapByKey(mQuality, mCurLv + 1).GetExp();
            }
        }

        /// <summary>
        /// The reply goes to UseExpPotion and a failure goes to UseExpPotionFail.
        /// </summary>
        private void SendUseExpPotionCommand(int num, int eidolonId) {
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.WAREHOUSE_USE_EXPPOTION, UseExpPotion, UseExpPotionFail);
            cmd.AddField("materialType", mItemId);
            cmd.AddField("num", num);
            cmd.AddField("eidolonId", eidolonId);
            SocketManager.GetInstance().Send(cmd);
        }

        private void UseExpPotion(JsonValue jsonValue) {
            // A tap's potion was never taken from the local stock, so it is taken here. Hold
            // potions were already taken one per tick.
            if (mSendingNum == 0) {
                mItemNums--;
            }
            // Subtracting only the sent count keeps any potions counted while the request was in
            // flight. Example: 12 sent with 3 more counted meanwhile leaves 3.
            mPressingNum -= mSendingNum;
            mSendingNum = 0;
            // Resets the hold speed for the next press.
            mPressTimes = mInitPressTimes;
            mUseExpPotionInterval = mInitUseExpPotionInterval;

            RewardManager.GetInstance().ProcessCurrency(jsonValue, false, false);
            int curLv = mCurCheckExpItemController.eidolonInfo.GetLevel();
            // The server's eidolon data replaces the local preview.
            mCurCheckExpItemController.eidolonInfo.Init(jsonValue.Get("eidolon"));
            int newLv = mCurCheckExpItemController.eidolonInfo.GetLevel();
            bool showUpFx = (newLv - curLv) > 0 ? true : false;
            mIsRecevingEidolonRes = false;

            if (mCurCheckExpItemController.eidolonInfo.GetEidolonID() == mCurAddExpEidolonId) {
                mCurCheckExpItemController.Refresh(null, showUpFx);
            }

            // Sends the potions counted during the request, once the hold has ended.
            if (mPressingNum > 0 && !mIsPressing && mEidolonExpPressItem != null) {
                OnItemClick(mEidolonExpPressItem);
            }
        }

        /// <summary>
        /// Clears the in-flight flag so clicks are accepted again.
        /// </summary>
        private void UseExpPotionFail(JsonValue jsonValue) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("warehouse_tip_useexppotionfail"), true);
            mIsRecevingEidolonRes = false;
        }


        /// <summary>
        /// Reports the item id to the onClose subscriber. Runs from the root's End event.
        /// </summary>
        private void OnClose(GameObject go) {
            if (onClose != null) { onClose(mItemId); }
        }
    }
}
