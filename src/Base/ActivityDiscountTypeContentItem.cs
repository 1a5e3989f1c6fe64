/*
 * Builds and updates one row of a discount-activity list. Create clones a template under a parent,
 * gets the controller bound to the clone, and stores the event data; Update then fills the labels
 * and shows the row. Refresh writes the numbered title, the description and the discount text,
 * then starts a timer that keeps rewriting a days-plus-time countdown to the event's end time.
 * Once the countdown is more than three seconds past the end, the timer is stopped.
 * ActDiscountItemInfo carries the per-row data that the list controller prepares.
 */
using UnityEngine;

namespace Base
{
    public class ActivityDiscountTypeContentItem
    {
        private LSharpBehavior mBehavior;
        private ActDiscountItemInfo mEventData;
        private UILabel mDiscountLabel;
        private UILabel mActDesLabel;
        private UILabel mActDesValueLabel;
        private UILabel mActTimeDesLabel;
        private UILabel mActTimeLabel;


        /// <summary>
        /// Moment the countdown runs to, in the same units as GameManager's current time. It is
        /// copied from mActivityEventData.endTime in Refresh.
        /// </summary>
        private long mTargetTime;
        private ActivityEventData mActivityEventData;

        public ActivityDiscountTypeContentItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mDiscountLabel = mBehavior.GetLabel("activityContentItemTitleLabel");
            mActDesLabel = mBehavior.GetLabel("activityContentItemDesLabel");
            mActDesValueLabel = mBehavior.GetLabel("activityContentItemDesValueLabel");
            mActTimeDesLabel = mBehavior.GetLabel("activityContentItemTimeDesLabel");
            mActTimeLabel = mBehavior.GetLabel("activityContentItemTimeLabel");
        }
        public static ActivityDiscountTypeContentItem Create(ActDiscountItemInfo data, GameObject parent, GameObject preGo)
        {
            var go = NGUITools.AddChild(parent, preGo);
            ActivityDiscountTypeContentItem ctrObj = BaseBehavior.GetControllerObj<ActivityDiscountTypeContentItem>(go);
            // This must be set before Update runs, because Refresh reads
            // mActivityEventData.endTime.
            ctrObj.mActivityEventData = data.mEventData;
            ctrObj.Update(data);
            return ctrObj;
        }

        private void Update(ActDiscountItemInfo data)
        {
            mActTimeDesLabel.text = LanguageManager.GetInstance().GetText(
                "activityContentItemTimeDesLabel") + "：";
            Refresh(data);
            mBehavior.gameObject.SetActive(true);
        }


        /// <summary>
        /// 为数据源准备已处理好的数据
        /// 并且刷新UI显示
        /// </summary>
        private void Refresh(ActDiscountItemInfo data)
        {
            if(data == null)
            {
                return;
            }
            mEventData = data;

            mDiscountLabel.text = LanguageManager.GetInstance().GetText("activityContentItemTitleLabel") 
                + " " + mEventData.index + "：";
            mActDesLabel.text = LanguageManager.GetInstance().GetText(mEventData.desString);
            mActDesValueLabel.text= DisCountActivityFactory.GetDiscountStr(mEventData.mEventData.eventId);
            // The timer is created only once, so calling Refresh again does not stack timers on
            // the same GameObject.
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, NormalTimeDel, 1, 1);
                mTimer.StartTimer();
            }
            mTargetTime = mActivityEventData.endTime;
            // Calling the tick handler directly fills the countdown at once, without waiting for
            // the first timer tick. The argument is ignored because NormalTimeDel reads
            // GetLeftTime.
            NormalTimeDel(mTargetTime);
        }

        /// <summary>
        /// 刷新时间显示
        /// </summary>
        /// <param name="time"></param>
        private void NormalTimeDel(float time)
        {
            long leftTime = GetLeftTime();
            // Example: leftTime 90061 gives 1 whole day and a remainder of 3661, which
            // Timer.GetFormatTime formats.
            int remainder = (int)(leftTime / DAY_TIME);
            remainder = remainder >= 0 ? remainder : 0;
            long nextTimeStamp = leftTime % DAY_TIME;

            // The label keeps updating up to three seconds past the end. It reads 0 days once the
            // left time goes negative.
            if (leftTime < -END_ACTIVITY_DELAY)
            {
                NormalActTimeEndHanler();
            }
            else
            {
                mActTimeLabel.text = remainder
                    + LanguageManager.GetInstance().GetText("activity_title_time_day") +
                    " " + Timer.GetFormatTime(nextTimeStamp);
            }

        }

        /// <summary>
        /// Number of seconds in a day, 86400. Dividing leftTime by it treats the countdown as
        /// seconds.
        /// </summary>
        protected const int DAY_TIME = 24 * 60 * 60;
        protected const int END_ACTIVITY_DELAY = 3;

        protected bool IsEndTimerContinute = false;
        protected Timer mTimer;

        private void NormalActTimeEndHanler()
        {
            // IsEndTimerContinute starts false, so on the first end the else branch runs and stops
            // the timer.
            if (IsEndTimerContinute)
            {
                mTargetTime = mActivityEventData.endTime;
                IsEndTimerContinute = false;
                mActTimeLabel.text = LanguageManager.GetInstance().GetText("activity_title_timer_des_end");
            }
            else
            {
                if (mTimer != null)
                {
                    mTimer.StopTimer();
                }
            }

        }

        private bool IsActEventEnd()
        {
            // This compares against BJUtility's timestamp, not the GameManager clock that
            // GetLeftTime uses.
            return mActivityEventData.endTime < BJUtility.GetCurrentTimeStamp();
        }
        public long GetLeftTime()
        {
            long cur = GameManager.GetInstance().GetCurrentTime();
            // The result is negative after the target time, which NormalTimeDel checks against
            // END_ACTIVITY_DELAY.
            long left = mTargetTime - cur;
            return left;
        }
    }

    /// <summary>
    /// Refresh reads index, desString and mEventData. The shown discount text comes from
    /// DisCountActivityFactory, not from valueString.
    /// </summary>
    public class ActDiscountItemInfo
    {
        public int index;
        public string desString;
        public string valueString;
        public string timeString;
        public ActivityEventData mEventData;
    }
}
