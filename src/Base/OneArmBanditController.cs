/*
 * Runs the slot machine panel. Create loads the panel and asks the server for the event, and
 * RefreshUI fills the labels and shows the spin button only while free or paid spins remain.
 * OnPlay sends a spin, GetRewardSuccess locks the panel and starts the three wheels, and each
 * wheel reports back through IsAnimFinish. RefreshAll then stops the roll sound, pays the reward
 * and unlocks the panel. Through the whole cycle the mIsTurning, mIsEnd and mWaitTime flags set
 * how the border lamps blink in HorceRaceLamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class OneArmBanditController
    {
        private const string GUI_PATH = "SummerOneArmBanditPanel";
        private LSharpBehavior mBehavior;
        private OneArmBanditInfo mInfo;
        private UILabel SummerDayChargeActTimeTip;
		private UILabel mActiveCutOffValLab;
        private UILabel SummerDayChargetTimeBon;
        private UILabel SummerDayChargeTimeBonLabel;
        private UILabel SummerDayChargeTimeBonMinLabel;
        private UILabel SummerOneArRuleUpFour;
        private UILabel SummerOneArRuleUpOne;
        private UILabel SummerOneArRuleUpTwo;
        private UILabel SummerOneArRuleUpFive;
        private UILabel SummerOneArRuleDownOne;
        private UILabel SummerOneArRuleDownCountLabel;
        private UILabel SummerOneArRuleDownTwo;
        private UILabel SummerOneArRuleUpTwoLabel;
        private UILabel SummerOneArmBGLabel;
        private UILabel SummerOneArmBtnLabel;
        private UILabel SummerOneArmBtnGryLabel;
        private GameObject SummerOneArRuleDownCountBtn;
        private GameObject SummerOneArmBtn;
        private GameObject SummerOneArmBtnGray;
        private GameObject normalUIBgRightUp;
        private GameObject normalUIBgRightDown;
        private RewardInfo reward;
        private GameObject spriteLightZi;
        private GameObject spriteLightHuang;
        private GameObject lockCollider;

        /// <summary>
        /// Filled in the constructor with exactly three wheels; GetRewardSuccess indexes mNums by
        /// this list's positions.
        /// </summary>
        private List<WheelController> wheelControllers = new List<WheelController>();

        /// <summary>
        /// mIsTurning and mIsEnd are read by HorceRaceLamp: lamps go dark while turning and
        /// alternate colours only when both show an ended, idle state.
        /// </summary>
        public bool mIsTurning = false;
        public bool mIsEnd = true;
        public int mEventId = 0;
        /// <summary>
        /// Delay between lamp frames; RefreshAll sets it to 0.1 s for a fast flash after a spin and
        /// restores 0.6 s when the panel unlocks.
        /// </summary>
        private float mWaitTime = 0.6f;
        private long mPartEndTime;
        /// <summary>
        /// Result symbols of the last spin, one per wheel, in wheel order.
        /// </summary>
        private List<int> mNums = new List<int>();
        private bool mIsShowReward;

        private SystemDelegate.BoolIntDelegate mDelete;
        private GameObject[] mSpriteYellow = new GameObject[13];
        private GameObject[] mSpritePurple = new GameObject[13];

        /// <summary>
        /// Set true by RefreshAll; PlaySound polls it to stop the looping roll sound.
        /// </summary>
        private bool isRollFinish;

        /// <summary>
        /// Looks up the 13 yellow and 13 purple lamp sprites by numbered names, so the prefab must
        /// hold SpriteHuang1 to SpriteHuang13 and SpriteZi1 to SpriteZi13 or the lamp coroutine
        /// will hit null objects.
        /// </summary>
        public OneArmBanditController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mSpriteYellow[0] = mBehavior.GetCtrl("SpriteHuang1");
            mSpriteYellow[1] = mBehavior.GetCtrl("SpriteHuang2");
            mSpriteYellow[2] = mBehavior.GetCtrl("SpriteHuang3");
            mSpriteYellow[3] = mBehavior.GetCtrl("SpriteHuang4");
            mSpriteYellow[4] = mBehavior.GetCtrl("SpriteHuang5");
            mSpriteYellow[5] = mBehavior.GetCtrl("SpriteHuang6");
            mSpriteYellow[6] = mBehavior.GetCtrl("SpriteHuang7");
            mSpriteYellow[7] = mBehavior.GetCtrl("SpriteHuang8");
            mSpriteYellow[8] = mBehavior.GetCtrl("SpriteHuang9");
            mSpriteYellow[9] = mBehavior.GetCtrl("SpriteHuang10");
            mSpriteYellow[10] = mBehavior.GetCtrl("SpriteHuang11");
            mSpriteYellow[11] = mBehavior.GetCtrl("SpriteHuang12");
            mSpriteYellow[12] = mBehavior.GetCtrl("SpriteHuang13");
            mSpritePurple[0] = mBehavior.GetCtrl("SpriteZi1");
            mSpritePurple[1] = mBehavior.GetCtrl("SpriteZi2");
            mSpritePurple[2] = mBehavior.GetCtrl("SpriteZi3");
            mSpritePurple[3] = mBehavior.GetCtrl("SpriteZi4");
            mSpritePurple[4] = mBehavior.GetCtrl("SpriteZi5");
            mSpritePurple[5] = mBehavior.GetCtrl("SpriteZi6");
            mSpritePurple[6] = mBehavior.GetCtrl("SpriteZi7");
            mSpritePurple[7] = mBehavior.GetCtrl("SpriteZi8");
            mSpritePurple[8] = mBehavior.GetCtrl("SpriteZi9");
            mSpritePurple[9] = mBehavior.GetCtrl("SpriteZi10");
            mSpritePurple[10] = mBehavior.GetCtrl("SpriteZi11");
            mSpritePurple[11] = mBehavior.GetCtrl("SpriteZi12");
            mSpritePurple[12] = mBehavior.GetCtrl("SpriteZi13");

            spriteLightZi = mBehavior.GetCtrl("spriteLightZi");
            spriteLightHuang = mBehavior.GetCtrl("spriteLightHuang");

            SummerDayChargeActTimeTip = mBehavior.GetLabel("SummerDayChargeActTimeTip");
			mActiveCutOffValLab = mBehavior.GetLabel("SummerDayChargeActTimeLabelTip");
			SummerDayChargetTimeBon = mBehavior.GetLabel("SummerDayChargetTimeBon");
            SummerDayChargetTimeBon.text = LanguageManager.GetInstance().GetText("activity_title_timer_des");
            SummerDayChargeTimeBonLabel = mBehavior.GetLabel("SummerDayChargeTimeBonLabel");
            SummerDayChargeTimeBonMinLabel = mBehavior.GetLabel("SummerDayChargeTimeBonMinLabel");
            SummerOneArRuleUpFour = mBehavior.GetLabel("SummerOneArRuleUpFour");
            SummerOneArRuleUpOne = mBehavior.GetLabel("SummerOneArRuleUpOne");
            SummerOneArRuleUpTwo = mBehavior.GetLabel("SummerOneArRuleUpTwo");
            SummerOneArRuleUpFive = mBehavior.GetLabel("SummerOneArRuleUpFive");
            SummerOneArRuleDownOne = mBehavior.GetLabel("SummerOneArRuleDownOne");
            SummerOneArRuleDownCountLabel = mBehavior.GetLabel("SummerOneArRuleDownCountLabel");
            SummerOneArRuleDownTwo = mBehavior.GetLabel("SummerOneArRuleDownTwo");
            SummerOneArRuleUpTwoLabel = mBehavior.GetLabel("SummerOneArRuleUpTwoLabel");
            SummerOneArmBGLabel = mBehavior.GetLabel("SummerOneArmBGLabel");
            SummerOneArmBtnLabel = mBehavior.GetLabel("SummerOneArmBtnLabel");
            SummerOneArmBtnGryLabel = mBehavior.GetLabel("SummerOneArmBtnGryLabel");
            normalUIBgRightUp = mBehavior.GetCtrl("normalUIBgRightUp");
            // Starts with the upper background shown and the lower hidden; GetRewardSuccess and
            // RefreshAll swap them for the spin and back.
            normalUIBgRightUp.SetActive(true);
            normalUIBgRightDown = mBehavior.GetCtrl("normalUIBgRightDown");
            normalUIBgRightDown.SetActive(false);
            
            lockCollider = mBehavior.GetCtrl("lock_collider");
            // The lock collider stays hidden until a spin succeeds; it is shown during the spin
            // and hidden again 2.6 s after the wheels stop.
            lockCollider.SetActive(false);

            SummerOneArRuleDownCountBtn = mBehavior.GetCtrl("SummerOneArRuleDownCountBtn");
            UIEventListener.Get(SummerOneArRuleDownCountBtn).onClick = OnClickSummerOneArRuleDownCountBtn;

            SummerOneArmBtnGray = mBehavior.GetCtrl("SummerOneArmBtnGray");
            SummerOneArmBtnGray.SetActive(false);
            SummerOneArmBtn = mBehavior.GetCtrl("SummerOneArmBtn");
            SummerOneArmBtn.SetActive(true);
            UIEventListener.Get(SummerOneArmBtn).onClick = OnPlay;

            // Every wheel calls IsAnimFinish when it reports back, so the end-of-spin logic runs
            // once per wheel callback.
            wheelControllers.Add(BaseBehavior.GetControllerObj<WheelController>(mBehavior.GetCtrl("Wheel_1")));
            wheelControllers.Add(BaseBehavior.GetControllerObj<WheelController>(mBehavior.GetCtrl("Wheel_2")));
            wheelControllers.Add(BaseBehavior.GetControllerObj<WheelController>(mBehavior.GetCtrl("Wheel_3")));
            foreach (WheelController wheelController in wheelControllers)
            {
                wheelController.SetDelegate(IsAnimFinish);
            }
            // The lamp coroutine runs for the life of the behaviour and loops forever; it only
            // stops when the behaviour's object is destroyed.
            mBehavior.StartCoroutine(HorceRaceLamp(0.5f));
        }

        public static OneArmBanditController Create(GameObject parent, SystemDelegate.BoolIntDelegate delete)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(obj, parent);
            OneArmBanditController controller = BaseBehavior.GetControllerObj<OneArmBanditController>(obj);
            // Sent as the initial event id; RequestActDataSuccess replaces mEventId with the id
            // the server returns.
            int activeType = 11;
            controller.RequestActivityData(activeType);
            controller.mDelete = delete;
            return controller;
        }

        private void RequestActivityData(int eventId)
        {
            mEventId = eventId;
            // Both callbacks come from the socket layer; success builds mInfo, which OnPlay and
            // RefreshUI need before they can run.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, RequestActDataSuccess, RequestActDataFail);
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", mEventId);
            SocketManager.GetInstance().Send(cmd);
        }

        private void RequestActDataSuccess(JsonValue json)
        {
            // The event data sits under the "eventJo" key of the reply.
            mInfo = new OneArmBanditInfo(json.Get("eventJo"));
            mEventId = mInfo.GetEventId();
            mPartEndTime = mInfo.GetEndTime();
            RefreshUI();
        }

        private void RequestActDataFail(JsonValue json)
        {
            // On failure the spin button is greyed out and the parent is told the event is not
            // available.
            SummerOneArmBtnGray.SetActive(true);
            SummerOneArmBtn.SetActive(false);
            if (mDelete != null)
            {
                mDelete(false, mEventId);
            }
        }

        private void RefreshUI()
        {
            SummerOneArRuleUpFour.text = LanguageManager.GetInstance().GetText("SummerOneArRuleUpFour");
            SummerOneArRuleUpOne.text = string.Format(LanguageManager.GetInstance().GetText("SummerOneArRuleUpOne"), mInfo.GetPrice(), mInfo.GetRewardRatio(), mInfo.GetCount());
            SummerOneArRuleDownOne.text = LanguageManager.GetInstance().GetText("SummerOneArRuleDownOne");

            // Remaining spins are paid slot spins plus free spins; for example 2 + 1 gives 3,
            // which the counter label shows.
            int totalCount = mInfo.GetSlotAvailableCount() + mInfo.GetHasFreeCount();
            // Tells the parent whether any spin remains, with the server's event id; mDelete must
            // already be set when this runs.
            mDelete(totalCount != 0, mInfo.GetEventId());

            if (totalCount > 0)
            {
                SummerOneArmBtnGray.SetActive(false);
                SummerOneArmBtn.SetActive(true);
            }
            else
            {
                SummerOneArmBtnGray.SetActive(true);
                SummerOneArmBtn.SetActive(false);
            }

            SummerOneArRuleDownCountLabel.text = totalCount.ToString();
            SummerOneArRuleDownTwo.text = LanguageManager.GetInstance().GetText("SummerOneArRuleDownTwoLabel");
            SummerOneArRuleUpTwoLabel.text = mInfo.GetSlotCount().ToString();

            SummerOneArmBGLabel.text = string.Format(LanguageManager.GetInstance().GetText("SummerOneArmBGLabel"), mInfo.GetPrice(), mInfo.GetCount());
            SummerOneArmBtnLabel.text = LanguageManager.GetInstance().GetText("SummerOneArmBtnLabel");
            SummerOneArmBtnGryLabel.text = LanguageManager.GetInstance().GetText("SummerOneArmBtnLabel");
			// 时间
			string startTime = BJUtility.ConvertLongDateTime(mInfo.GetStartTime()).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));
			string endTime = BJUtility.ConvertLongDateTime(mInfo.GetEndTime()).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));
			mActiveCutOffValLab.text = string.Format("{0}-{1}", startTime, endTime);
            SummerDayChargeActTimeTip.text = LanguageManager.GetInstance().GetText("SummerDayChargeActTimeTip");
            // 计时器
            Timer.Create(mBehavior.gameObject, RefreshTime).StartTimer();
        }

        private void RefreshTime(float noUse)
        {
            string fomater = LanguageManager.GetInstance().GetText("remain_days_format");
            // Both times are treated as seconds by TimeSpan.FromSeconds below.
            if (mPartEndTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                // A remaining span of 90061 seconds shows as 1 day on the first label and 01:01:01
                // on the second.
                TimeSpan partDaySpan = TimeSpan.FromSeconds((mPartEndTime - GameManager.GetInstance().GetCurrentTime()));
                SummerDayChargeTimeBonLabel.text = string.Format(fomater, partDaySpan.Days);
                SummerDayChargeTimeBonMinLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", partDaySpan.Hours, partDaySpan.Minutes, partDaySpan.Seconds);
            }
            else
            {
                // Once the end time is reached, the day label is cleared and the clock shows
                // zeros.
                SummerDayChargeTimeBonLabel.text = string.Empty;
                SummerDayChargeTimeBonMinLabel.text = "00:00:00";
            }
        }

        private void OnPlay(GameObject go)
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ACTIVITY_SUMMER_ONE_ARM, GetRewardSuccess, GetRewardFail);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", mInfo.GetEventId());
            // useFree carries the current free-spin count, not a flag.
            cmd.AddField("useFree", mInfo.GetHasFreeCount());
            SocketManager.GetInstance().Send(cmd);
        }

        private void GetRewardSuccess(JsonValue json)
        {
            // Blocks input on the panel until RefreshAll hides the collider again.
            lockCollider.SetActive(true);
            isRollFinish = false;
            reward = new RewardInfo(json);
            spriteLightZi.SetActive(false);
            spriteLightHuang.SetActive(false);
            mIsTurning = true;
            mIsEnd = false;
            normalUIBgRightUp.SetActive(false);
            normalUIBgRightDown.SetActive(true);
            SummerOneArmBtnGray.SetActive(true);
            SummerOneArmBtn.SetActive(false);
            // The reply carries the new spin counts, so mInfo is updated here and RefreshUI shows
            // them after the spin.
            mInfo.SetSlotAvailableCount(json.Get("slotAvailableCount").GetInt());
            mInfo.SetHasFreeCount(json.Get("hasFreeCount").GetInt());
            mNums.Clear();
            mIsShowReward = false;

            mBehavior.StartCoroutine(PlaySound());

            // Any symbol above 0 marks the spin as a win; if every value is 0 or less, RefreshAll
            // shows the no-reward tip.
            for (int i = 0; i < json.Get("nums").GetLength(); ++i)
            {
                mNums.Add(json.Get("nums").Get(i).GetInt());
                if (json.Get("nums").Get(i).GetInt() > 0)
                {
                    mIsShowReward = true;
                }
            }
            // nums must hold at least one value per wheel, or mNums[i] throws.
            for (int i = 0; i < wheelControllers.Count; ++i)
            {
                wheelControllers[i].TurnWheel(mNums[i], i);
            }
        }

        private IEnumerator PlaySound()
        {
            // Waits 0.12 s, then loops the roll sound while checking isRollFinish each frame.
            yield return new WaitForSeconds(0.12f);
            AudioSource rollSource = AudioManager.GetInstance().PlayMusic("one_arm_roll", true, ".mp3");
            while (true)
            {
                if (isRollFinish)
                {
                    // The roll AudioSource component is stopped and destroyed, and one frame
                    // passes before the stop sound plays.
                    rollSource.Stop();
                    MonoBehaviour.Destroy(rollSource);
                    yield return 0;
                    AudioManager.GetInstance().PlayMusic("one_arm_stop", false, ".mp3");
                    break;
                }
                yield return 0;
            }
        }

        private void GetRewardFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            // Only these three status codes show a tip, with the text key "activity_" plus the
            // code; other failures show nothing.
            if (sc == NetStatusCode.EVENT_NO_EXISTED || sc == NetStatusCode.EVENT_FETCHED_ERROR || sc == NetStatusCode.EVENT_NO_RANK)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("activity_" + sc), true);
            }
        }

        private void CallPlay()
        {
            SocketNetCommand cmd = new SocketNetCommand(23007, CallOver, CallFail);
            SocketManager.GetInstance().Send(cmd);
        }

        private void CallOver(JsonValue json)
        {

        }

        private void CallFail(JsonValue json)
        {

        }

        public void OnClickSummerOneArRuleDownCountBtn(GameObject obj)
        {
            // Loads the "VipPanel" object when the count button is clicked.
            GameObject Vip = AssetBundleLoad.Instance.CreateGameObject("VipPanel");
        }

        private void IsAnimFinish()
        {
            bool isFinish = false;
            foreach (WheelController wheelController in wheelControllers)
            {
                // Each pass overwrites isFinish, so after the loop it holds the GetIsTurn result
                // of the last wheel in the list.
                isFinish = wheelController.GetIsTurn();
            }
            // When that value is false, RefreshAll starts; a second start is possible if another
            // wheel callback also sees false.
            if (!isFinish)
            {
                mBehavior.StartCoroutine(RefreshAll());
            }
        }

        private IEnumerator RefreshAll()
        {
            // mWaitTime 0.1 and mIsEnd true with mIsTurning false make the lamps flash fast while
            // the result is shown.
            mWaitTime = 0.1f;
            mIsEnd = true;
            mIsTurning = false;
            spriteLightZi.SetActive(true);
            spriteLightHuang.SetActive(true);
            isRollFinish = true;
            // The 1 s wait lets the stop sound and lamps play before the counts refresh and the
            // reward is paid.
            yield return new WaitForSeconds(1f);
            RefreshUI();
            // Pays the reward parsed from the spin reply in GetRewardSuccess.
            RewardManager.GetInstance().ProcessCurrency(reward, true, false);
            normalUIBgRightUp.SetActive(true);
            normalUIBgRightDown.SetActive(false);
            if (!mIsShowReward)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("arm_has_no_reward"), true);
            }
            // After another 1.6 s, input is unlocked and the lamps return to the 0.6 s blink.
            yield return new WaitForSeconds(1.6f);
            lockCollider.SetActive(false);
            mWaitTime = 0.6f;
        }

        public void Close()
        {
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                // Deactivates the panel first, then destroys its object, which also ends its
                // coroutines.
                mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }

        public GameObject GetGameObject()
        {
            if (mBehavior != null)
            {
                // Returns null when no behaviour is attached.
                return mBehavior.gameObject;
            }
            return null;
        }

        private IEnumerator HorceRaceLamp(float time)
        {
            bool isAlpha = true;
            while (true)
            {
                // While the wheels turn every lamp is hidden; if neither branch applies, the lamps
                // keep their last alpha.
                if (mIsTurning)
                {
                    for (int i = 0; i < mSpriteYellow.Length; ++i)
                    {
                        mSpriteYellow[i].GetComponent<UISprite>().alpha = 0.0f;
                    }
                    for (int i = 0; i < mSpritePurple.Length; ++i)
                    {
                        mSpritePurple[i].GetComponent<UISprite>().alpha = 0.0f;
                    }
                }
                else if (!mIsTurning && mIsEnd)
                {
                    // Alternates each frame: yellow on and purple off, then the reverse.
                    if (isAlpha)
                    {
                        for (int i = 0; i < mSpriteYellow.Length; ++i)
                        {
                            mSpriteYellow[i].GetComponent<UISprite>().alpha = 1.0f;
                        }
                        for (int i = 0; i < mSpritePurple.Length; ++i)
                        {
                            mSpritePurple[i].GetComponent<UISprite>().alpha = 0.0f;
                        }
                        isAlpha = false;
                    }
                    else
                    {
                        for (int i = 0; i < mSpriteYellow.Length; ++i)
                        {
                            mSpriteYellow[i].GetComponent<UISprite>().alpha = 0.0f;
                        }
                        for (int i = 0; i < mSpritePurple.Length; ++i)
                        {
                            mSpritePurple[i].GetComponent<UISprite>().alpha = 1.0f;
                        }
                        isAlpha = true;
                    }
                }
                // mWaitTime is read on every pass, so a change from RefreshAll takes effect on the
                // next blink.
                yield return new WaitForSeconds(mWaitTime);
            }
        }
    }
}
