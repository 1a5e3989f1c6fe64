/*
 * Drives the monthly daily sign-in panel. It reads the player's sign-in record from SignInManager,
 * lays out one cell per day of the current month, fills a three-stage progress bar with milestone
 * chests, and runs a countdown. Init is the single refresh entry point: it runs after creation,
 * after each successful sign-in or repair, and when the countdown expires and fresh data is
 * fetched. On the first pass the cells are built three per frame; later passes reset them in
 * place. The shared fields config_ and state_ are scratch values written for each day just before
 * its cell is built or reset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Base
{
    public class DailySignInController
    {
        /// <summary>
        /// Format for the countdown clock; a remainder of 3725 seconds renders as 01:02:05.
        /// </summary>
        private const string DATEFORMATE = "HH:mm:ss";

        long mTempTime;
        /// <summary>
        /// Seconds left in the countdown, recomputed every frame by RefreshTimeShow.
        /// </summary>
        float mTime;
        /// <summary>
        /// Handle of the running countdown, kept so SetSignInUiLabel can stop it before starting
        /// another.
        /// </summary>
        UnityEngine.Coroutine mTimeCoroutine;
        float mTestTime;

        public UnityEngine.GameObject signItem_;
        public UnityEngine.GameObject normalItemParent_;
        UnityEngine.GameObject[] mActiveBoxButton;
        /// <summary>
        /// Prefix of the chest object names; a chest's name is this prefix plus 1, 2 or 3, and
        /// OpenDailyActiveBox reads the id back from the last character.
        /// </summary>
        private const string BOXNAME = "ObjectBox";

        UILabel acvativeScoreLabel_;
        UnityEngine.GameObject mActiveScoreBar;
        UnityEngine.GameObject activeScoreLabel_;
        UnityEngine.GameObject mActiveBoxParent;

        UnityEngine.GameObject mActiveBox;
        UnityEngine.GameObject mObjectBox1;
        UnityEngine.GameObject mObjectBox2;
        UnityEngine.GameObject mObjectBox3;

        UILabel mBoxScore1;
        UILabel mBoxScore2;
        UILabel mBoxScore3;

        UnityEngine.GameObject mTopLabel;
        UILabel mTopValLabel;

        UILabel mRepairCount;
        UILabel mRepairCountVal;

        SignInInfo infoData_;
        int monthlyNormalItemCount_;
        int currentPlayerVipLevel_;
        int todayItemAtCount = 0;
        protected UIScrollView scrollView_;
        private UIMoveToItemAction uIMoveToItemAction_;
        SignInConfig config_;
        SignInState state_;
        /// <summary>
        /// Id of the last clicked chest; GetBoxSuccess marks this id as claimed, so it must still
        /// match the request in flight.
        /// </summary>
        int mBoxId = -1;

        /// <summary>
        /// Index i holds the cell for day i + 1; LoadSignInItem fills it once and RefreshItems
        /// reuses it.
        /// </summary>
        List<SignInItemIconController> itemList = new List<SignInItemIconController>();

        /// <summary>
        /// True until the cells have been created; InitSignInInfo uses it to choose between
        /// building and resetting them.
        /// </summary>
        bool isFirst = true;

        LSharpBehavior behavior_;

        class Param
        {
            public const string signItem = "signIn_item";
            public const string normalItemParent = "signIn_item_grid";
        }

        public float waitTime_ = 0.4f;

        /// <summary>
        /// Called with (false, 10010) after today's sign-in succeeds; it may be null.
        /// </summary>
        public SystemDelegate.BoolIntDelegate notifyDel;

        /// <summary>
        /// Records whether the pending sign-in request is for today or a repair, because the
        /// success callback receives no such flag.
        /// </summary>
        bool isToday_ = true;

        public DailySignInController(LSharpBehavior behavior)
        {
            behavior_ = behavior;

            signItem_ = behavior_.GetCtrl(Param.signItem);
            normalItemParent_ = behavior_.GetCtrl(Param.normalItemParent);

            mObjectBox1 = behavior_.GetCtrl("ObjectBox1");
            mObjectBox2 = behavior_.GetCtrl("ObjectBox2");
            mObjectBox3 = behavior_.GetCtrl("ObjectBox3");

            mBoxScore2 = behavior_.GetLabel("box_score_2");
            mBoxScore1 = behavior_.GetLabel("box_score_1");
            mBoxScore3 = behavior_.GetLabel("box_score_3");

            // The chest captions use the fixed day counts 5, 15 and 25 written here, not the
            // counts read from the reward config.
            mBoxScore1.text = string.Format(LanguageManager.GetInstance().GetText("remain_days_format"), 5.ToString());
            mBoxScore2.text = string.Format(LanguageManager.GetInstance().GetText("remain_days_format"), 15.ToString());
            mBoxScore3.text = string.Format(LanguageManager.GetInstance().GetText("remain_days_format"), 25.ToString());

            mActiveScoreBar = behavior_.GetCtrl("ActiveScoreBar");
            mActiveBox = behavior_.GetCtrl(BOXNAME);
            acvativeScoreLabel_ = behavior_.GetLabel("ActiveScoreShow");
            mActiveBoxParent = behavior_.GetCtrl("activeTask_box");
            activeScoreLabel_ = behavior_.GetCtrl("active_score");
            activeScoreLabel_.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("signIn_top_accumulative_label");

            mTopLabel = behavior_.GetCtrl("signIn_top_label");
            mTopLabel.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("signIn_top_label");
            mTopValLabel = behavior_.GetLabel("signIn_top_val_label");

            mRepairCount = behavior_.GetLabel("signIn_repair_count");
            mRepairCountVal = behavior_.GetLabel("signIn_repair_count_val");

            scrollView_ = behavior_.GetCtrl("signIn_item_scrollView").GetComponent<UIScrollView>();
            uIMoveToItemAction_ = scrollView_.GetComponent<UIMoveToItemAction>();
        }

        /// <summary>
        /// Loads the panel prefab, attaches it under parent, fetches the controller bound to the
        /// new object and runs Init before returning it.
        /// </summary>
        public static DailySignInController Create(UnityEngine.GameObject parent, string goName)
        {
            var obj = AssetBundleLoad.Instance.LoadObject<UnityEngine.GameObject>(goName, ".prefab");
            var resultGo = NGUITools.AddChild(parent, obj);
            var controller = BaseBehavior.GetControllerObj<DailySignInController>(resultGo);

            controller.Init();

            return controller;
        }

        public UnityEngine.GameObject GetGameObject() {
            return behavior_.gameObject;
        }

        private void LoadNetNotif()
        {
            // Re-fetches the sign-in record without a blocking mask; the reply goes to
            // InitNetNotif, which stores it and runs Init again.
            var mCommand = new SocketNetCommand(NetProtocol.ON_GET_SIGNIN_INFO, new SystemDelegate.NetDelegate(InitNetNotif));

            mCommand.SetBlockType(BlockType.no_mask);
            SocketManager.GetInstance().Send(mCommand);
        }

        public void InitNetNotif(JsonValue json)
        {
            SignInManager.GetInstance().InitNotif(json);
            Init();
        }

        // 初始化
        public void Init()
        {
            // Order matters: SetSignInUiLabel sets monthlyNormalItemCount_, and the cell coroutine
            // started two frames later loops over that count.
            infoData_ = SignInManager.GetInstance().GetSignInInfo();
            SetSignInUiLabel();
            RefreshActiveScore();
            behavior_.StartCoroutine(NextFrame());
        }

        public void RefreshActiveScore()
        {
            // Rebuilt on each call; the click handler is attached to all three chests, whether
            // they are reached or not.
            mActiveBoxButton = new UnityEngine.GameObject[3];
            mActiveBoxButton[0] = mObjectBox1;
            mActiveBoxButton[1] = mObjectBox2;
            mActiveBoxButton[2] = mObjectBox3;

            float point = SignInManager.GetInstance().GetSignInCountRewardConfig(
                infoData_.GetMonth(), (int)ActiveScoreType.third).GetCount() / 1.0f;

            int fristCountPoint = SignInManager.GetInstance().GetSignInCountRewardConfig(
                infoData_.GetMonth(), (int)ActiveScoreType.frist).GetCount();

            int secondCountPoint = SignInManager.GetInstance().GetSignInCountRewardConfig(
                infoData_.GetMonth(), (int)ActiveScoreType.second).GetCount();

            int thirdCountPoint = SignInManager.GetInstance().GetSignInCountRewardConfig(
                infoData_.GetMonth(), (int)ActiveScoreType.third).GetCount();

            // Number of days signed this month; it drives both the bar and the chests.
            int countMonth = infoData_.GetCountMonth();

            float slider = 0f;

            // Each of the three stages gets 0.3 of the bar, linear within the stage. With
            // thresholds 5, 15 and 25, a count of 10 gives 0.3 + 0.3 / 10 * 5 = 0.45 and a count
            // of 25 gives 0.9. Only a count above 25 jumps to 1.0, with the label capped at 25. A
            // count of 0 leaves the bar empty.
            float sliderInterval = 0.3f;

            int displayNumber = countMonth;

            if (countMonth >= 1 && countMonth <= fristCountPoint)
            {
                slider = sliderInterval / fristCountPoint * countMonth;
            }
            else if (countMonth >= fristCountPoint + 1 && countMonth <= secondCountPoint)
            {
                slider = sliderInterval + sliderInterval / (secondCountPoint - fristCountPoint) * (countMonth - fristCountPoint);
            }
            else if (countMonth >= secondCountPoint + 1 && countMonth <= thirdCountPoint)
            {
                slider = sliderInterval * 2 + sliderInterval / (thirdCountPoint - secondCountPoint) * (countMonth - secondCountPoint);
            }
            else if (countMonth >= thirdCountPoint)
            {
                slider = 1.0f;
                displayNumber = thirdCountPoint;
            }

            mActiveScoreBar.GetComponent<UISlider>().value = slider;

            acvativeScoreLabel_.text = displayNumber.ToString();

            for (int i = 0; i < mActiveBoxButton.Length; i++)
            {
                UIEventListener.Get(mActiveBoxButton[i]).onClick = OpenDailyActiveBox;
            }

            var recvCountRewardIdList = infoData_.GetRecvCountRewardIdList();

            // Chests whose threshold is not reached are left as they are. A reached, unclaimed
            // chest gets its collider, the lit visuals and its animation; a claimed one loses its
            // collider and shows the opened state.
            for (int i = 0; i < 3; ++i)
            {
                var id = i + 1;
                var currentCount = SignInManager.GetInstance().GetSignInCountRewardConfig(infoData_.GetMonth(), id).GetCount();
                var targetName = BOXNAME + id.ToString();

                if (countMonth < currentCount)
                {
                    continue;
                }

                BJDebug.LogCG("targetName = " + targetName);

                // The chest is looked up by name under the progress bar.
                var box = mActiveScoreBar.transform.Find(targetName).gameObject;

                if (!recvCountRewardIdList.Contains(id)) {
                    box.GetComponent<BoxCollider>().enabled = true;
                    box.transform.Find("bg_unachieve").gameObject.SetActive(false);
                    box.transform.Find("baoxiang_unachieve").gameObject.SetActive(false);

                    box.transform.Find("bg_achieve").gameObject.SetActive(true);
                    box.transform.Find("baoxiang_achieve").gameObject.SetActive(true);

                    box.transform.Find("baoxiang_achieve").gameObject.GetComponent<Animation>().Play();
                }
                else {
                    box.GetComponent<BoxCollider>().enabled = false;
                    box.transform.Find("baoxiang_unachieve").gameObject.SetActive(false);
                    box.transform.Find("baoxiang_achieve").gameObject.SetActive(false);
                    box.transform.Find("baoxiang_achieved").gameObject.SetActive(true);
                }
            }
        }

        void OpenDailyActiveBox(UnityEngine.GameObject go)
        {
            var name = go.name;
            // The chest id comes from the last character of the object name, so ObjectBox2 gives
            // 2; this works only for single-digit ids.
            var lastLetter = name.Substring(name.Length - 1);
            mBoxId = int.Parse(lastLetter);

            var countMonth = infoData_.GetCountMonth();

            // Below the threshold, the click only opens a preview of the chest's rewards with the
            // required count. At or above it, a claim is sent.
            if (countMonth < SignInManager.GetInstance().GetSignInCountRewardConfig(infoData_.GetMonth(), mBoxId).GetCount())
            {
                var str = LanguageManager.GetInstance().GetText("dailyTask_item_active_get_label");
                var value = string.Format(str, SignInManager.GetInstance().GetSignInCountRewardConfig(infoData_.GetMonth(), mBoxId).GetCount());
                DailyTaskActiveUIController.Create(SignInManager.GetInstance().GetSignInCountRewardConfig(infoData_.GetMonth(), mBoxId).GetRewardInfo(), value, mActiveBoxParent);
            }
            else
            {
                SendGetBoxGoods(mBoxId);
            }
        }

        /// <summary>
        /// The parameter shadows the field of the same name; -1 means no chest was chosen.
        /// </summary>
        void SendGetBoxGoods(int mBoxId)
        {
            if (mBoxId == -1)
            {
                return;
            }

            var mCommand = new SocketNetCommand(NetProtocol.ON_GET_SIGNIN_GIFT, GetBoxSuccess);

            mCommand.AddField("id", mBoxId);
            SocketManager.GetInstance().Send(mCommand);
        }

        void GetBoxSuccess(JsonValue json)
        {
            // After the rewards are applied, the chest is marked claimed locally and the bar is
            // redrawn, so it switches to the opened state without another fetch.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            infoData_.AddRecvCountRewardIdList(mBoxId);
            RefreshActiveScore();
        }

        IEnumerator NextFrame()
        {
            // Waits two frames before the cells are built or refreshed.
            yield return 1;
            yield return 1;
            InitSignInInfo();
        }

        void InitSignInInfo()
        {
            if (isFirst)
            {
                behavior_.StartCoroutine(LoadSignInItem());
                isFirst = false;
            }
            else
            {
                behavior_.StartCoroutine(RefreshItems());
            }
        }

        IEnumerator RefreshItems()//刷新UI
        {
            int index = 0;

            // Resets the existing cells three per frame, each with the config and state for its
            // day; it assumes itemList already holds one cell per day.
            for (int i = 0; i < monthlyNormalItemCount_; i++)
            {
                config_ = SignInManager.GetInstance().GetSignInConfig(infoData_.GetMonth(), i + 1);
                SetSignInState(i + 1);

                itemList[i].ResetInit(config_, state_);

                index++;
                if (index == 3)
                {
                    index = 0;
                    yield return 0;
                }
            }
        }

        // 生成一共N个签到Item
        IEnumerator LoadSignInItem()
        {
            // The scroll view stays invisible while cells are added three per frame, and
            // SetScrollViewTableVec fades it in at the end. The template is hidden so only the
            // clones show.
            scrollView_.panel.alpha = 0;
            signItem_.SetActive(false);

            int index = 0;

            for (int i = 0; i < monthlyNormalItemCount_; i++)
            {
                config_ = SignInManager.GetInstance().GetSignInConfig(infoData_.GetMonth(), i + 1);

                SetSignInState(i + 1);

                CreateItem(normalItemParent_, config_, state_);

                index++;
                if (index == 3)
                {
                    index = 0;
                    yield return 0;
                }
            }

            SetScrollViewTableVec();
        }

        void CreateItem(UnityEngine.GameObject parent, SignInConfig config, SignInState state)
        {
            // Clones the template under the grid. The new cell gets this controller, so its clicks
            // come back to OnClickSignInGetButton.
            var item = NGUITools.AddChild(parent, signItem_);
            item.SetActive(true);
            var ctrl = BaseBehavior.GetControllerObj<SignInItemIconController>(item);
            ctrl.Init(item, config, state, this);
            itemList.Add(ctrl);
        }

        // 设置物品状态
        void SetSignInState(int index)
        {
            // Sets state_ for a 1-based day index from the signed count. Not signed today with a
            // count of 7: days 1 to 7 are already signed, day 8 is today's slot, and the rest are
            // pending. Signed today with a count of 7: days 1 to 6 are past and day 7 is today's
            // signed slot. Day 8 can be repaired only if the current day is at least 8 and the
            // repairs used stay under the limit.
            if (infoData_.GetSignStatus())
            {
                if (index < infoData_.GetCountMonth())
                {
                    state_ = SignInState.normal_already_signIn;
                }
                else if (index == infoData_.GetCountMonth())
                {
                    state_ = SignInState.normal_today_already_signIn;
                }
                else if (index == (infoData_.GetCountMonth() + 1))
                {
                    // Only the slot right after the last signed day is ever offered for repair,
                    // and only once today is signed.
                    if (infoData_.GetDay() >= (infoData_.GetCountMonth() + 1))
                    {
                        if (infoData_.GetRepairCount() < GlobalConfig.GetInstance().signInRepairLimitCount)
                        {
                            state_ = SignInState.normal_not_can_signIn;
                        }
                        else
                        {
                            state_ = SignInState.normal_not_signIn;
                        }
                    }
                    else
                    {
                        state_ = SignInState.normal_not_signIn;
                    }
                }
                else
                {
                    state_ = SignInState.normal_not_signIn;
                }
            }
            else
            {
                if (index < infoData_.GetCountMonth() + 1)
                {
                    state_ = SignInState.normal_already_signIn;
                }
                else if (index == (infoData_.GetCountMonth() + 1))
                {
                    state_ = SignInState.normal_today_not_signIn;
                }
                else
                {
                    state_ = SignInState.normal_not_signIn;
                }
            }
        }

        void SetScrollViewTableVec()
        {
            var grid = normalItemParent_.GetComponent<UIGrid>();

            grid.repositionNow = true;

            // Row of the last signed cell, 0-based. With 7 per row, a count of 14 gives 14 / 7 =
            // 2, then 1 because it divides evenly, which is the second row; a count of 15 gives 2.
            // A count of 0 gives -1, so MoveToIndex gets 0.
            var floatId = infoData_.GetCountMonth() / grid.maxPerLine;
            if (infoData_.GetCountMonth() % grid.maxPerLine == 0)
            {
                floatId -= 1;
            }

            uIMoveToItemAction_.SetInitOffest(-(grid.cellWidth - grid.cellHeight) * 2);
            uIMoveToItemAction_.MoveToIndex(floatId + 1, false, 1);

            // setTweenAlpha
            var tweenAlpha = BJUtility.AddComponentIfNull<TweenAlpha>(scrollView_.gameObject);

            // Reverses the zero alpha set in LoadSignInItem over 0.3 seconds.
            tweenAlpha.from = 0;
            tweenAlpha.to = 1;
            tweenAlpha.duration = 0.3f;
            tweenAlpha.PlayForward();
        }

        public void OnClickSignInGetButton(bool isToday)
        {
            // Stored for GetSignInSucceed, which updates either today's status or the repair
            // count.
            isToday_ = isToday;

            if (isToday)
            {
                SendSignInRequest(null);
            }
            else
            {
                // A repair is refused until today has been signed.
                if (!infoData_.GetSignStatus())
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("sign_in_today_frist"), true);
                    return;
                }

                int index = 0;

                // The cost list is indexed by the repairs used so far, clamped to the list count;
                // with 3 entries and 5 repairs used, the index is 3.
                if (infoData_.GetRepairCount() > GlobalConfig.GetInstance().GetSignInRepairCostMoneyListCount())
                {
                    index = GlobalConfig.GetInstance().GetSignInRepairCostMoneyListCount();
                }
                else
                {
                    index = infoData_.GetRepairCount();
                }

                // If the player has too few diamonds, a shortage tip is shown. Otherwise a confirm
                // dialog calls SendSignInRequest on accept and closes itself.
                if (GlobalConfig.GetInstance().GetSignInRepairCostMoneyList(index) >
                    KnapsackManager.GetInstance().GetDiamond())
                {
                    Currency.CreateNoEnoughCurrencyTip(1002);
                }
                else
                {
                    CostDialogController.Create(
                        LanguageManager.GetInstance().GetText("is_repair_signIn"),
                        GlobalConfig.GetInstance().GetSignInRepairCostMoneyList(index),
                        SendSignInRequest,
                        1002)
                        .SetAutoClose(true);
                }
            }
        }

        public void SendSignInRequest(UnityEngine.GameObject go)
        {
            // Today's sign-in and a repair send the same request. The argument is ignored, which
            // lets this method serve as the dialog callback.
            var mCommand = new SocketNetCommand(NetProtocol.ON_GET_SIGNIN, GetSignInSucceed, GetSignFail);

            SocketManager.GetInstance().Send(mCommand);
        }

        void GetSignFail(JsonValue json)
        {
            // Only the cannot-sign status shows a tip; other failure codes are not handled here.
            if (json.Get("sc").GetInt() == (int)SocketStatusType.SIGN_IN_SIGN_IN_ERROR_CANT_NOT_SIGN)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("repair_count_zero_tip"), true);
            }
        }

        // 签到成功，刷新页面
        public void GetSignInSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            // Local counters are updated in place before Init redraws from them.
            infoData_.AddSignInCount();

            if (isToday_)
            {
                infoData_.SetSignStatus(true);

                if (notifyDel != null)
                {
                    notifyDel(false, 10010);
                }
            }
            else
            {
                infoData_.AddRepairCount();

                // Remaining repairs are shown as the limit minus the repairs used.
                mRepairCountVal.text = (GlobalConfig.GetInstance().signInRepairLimitCount - infoData_.GetRepairCount()).ToString();
            }

            // Init runs the whole refresh again, including a new countdown coroutine that replaces
            // the earlier one.
            Init();
        }

        // 填充每日签到页面上的UI显示
        void SetSignInUiLabel()
        {
            DateTime time = ActivityDataManager.instance.GetNetTimeDate();

            // The day count comes from network time, so a 31-day month yields 31 cells.
            monthlyNormalItemCount_ = DateTime.DaysInMonth(time.Year, time.Month); //获取当月所有天数;

            // Stopping the old coroutine keeps a single countdown running across repeated Init
            // calls.
            if (mTimeCoroutine != null)
            {
                behavior_.StopCoroutine(mTimeCoroutine);
            }
            mTimeCoroutine = behavior_.StartCoroutine(RefreshTimeShow(DailyTaskManager.GetInstance().GetUnixTimestamp(24f)));

            mRepairCount.text = LanguageManager.GetInstance().GetText("rest_sign_in_repair_count");
            mRepairCountVal.text = (GlobalConfig.GetInstance().signInRepairLimitCount - infoData_.GetRepairCount()).ToString();
        }

        IEnumerator RefreshTimeShow(long time)
        {
            while (true)
            {
                // Remaining seconds to the target timestamp, recomputed each frame.
                mTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());

                // When time runs out, it waits 0.2 seconds, re-fetches the record and ends; the
                // re-fetch reaches Init, which starts a fresh countdown.
                if (mTime <= 0f)
                {
                    yield return new WaitForSeconds(0.2f);
                    LoadNetNotif();
                    yield break;
                }

                // Adding the seconds to the zero DateTime lets the HH:mm:ss format print the
                // remaining time, though only the part within a single day.
                DateTime dateTime = new DateTime(0);
                dateTime = dateTime.AddSeconds(mTime);
                string strTime = string.Empty;
                strTime = string.Format(dateTime.ToString(DATEFORMATE), new object[0]);

                var dtNow = ActivityDataManager.instance.GetNetTimeDate();
                // Whole days left after today; on the 20th of a 31-day month this is 31 - 20 = 11.
                int day = monthlyNormalItemCount_ - dtNow.Day;

                mTopValLabel.text = day.ToString() + LanguageManager.GetInstance().GetText("signin_day") + " " + strTime;
                GlobalConfig.GetInstance().DecTime(Time.deltaTime, mTime);

                yield return null;
            }
        }

        void SetSignInUIButton()
        {

        }

        public void Close()
        {
            // Hides the panel before destroying it; does nothing if the behavior or its object is
            // gone.
            if (behavior_ != null && behavior_.gameObject != null)
            {
                behavior_.gameObject.SetActive(false);
                GameObject.Destroy(behavior_.gameObject);
            }
        }
    }
}
