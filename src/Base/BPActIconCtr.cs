/*
 * Shows a countdown to the end of the BP activity. The remaining seconds are BPActEndT minus the
 * current game time. If the activity has already ended at construction, the label shows zeros and
 * no timer starts. Otherwise each timer callback recomputes the remainder from both clocks rather
 * than decrementing it, and shows zeros once it reaches 0.
 */
using UnityEngine;

namespace Base
{
    public class BPActIconCtr
    {
        protected UILabel mTimeLab;
        protected Timer mTimer;
        protected long mEndTime;

        public BPActIconCtr(LSharpBehavior behavior) 
        {
            mTimeLab = behavior.GetLabel("countDownLab");
            mEndTime = ActivityDataManager.instance.BPActEndT - GameManager.GetInstance().GetCurrentTime(); 
            if (mEndTime <= 0) 
            {
                mTimeLab.text = "00:00:00";
            }
            else if (mTimer == null)
            {
                mTimer = Timer.Create(behavior.gameObject, RefreshCountDownView);
                mTimer.StartTimer();
            }
        }

        private void RefreshCountDownView(float time)
        {
            mEndTime = ActivityDataManager.instance.BPActEndT - GameManager.GetInstance().GetCurrentTime(); 
            if (mEndTime > 0)
            {
                mTimeLab.text = Timer.GetFormatTime(mEndTime, false);
            }
            else
            {
                mTimeLab.text = "00:00:00";
            }
        }
    }
}
