/*
 * Shows the server clock in a label that ticks locally. The start time is read from
 * ActivityDataManager once, and each timer callback adds its elapsed seconds and prints the result
 * as 24-hour HH:mm:ss.
 */
using System;

namespace Base
{
    public class ActivityNetTime
    {
        public UILabel actNetTemeLab;
        public UILabel actNetTimeValue;
        private DateTime netTime;
        private Timer mTimer;

        public ActivityNetTime(LSharpBehavior behavior) 
        {
            actNetTemeLab = behavior.GetLabel("netTime");
            actNetTemeLab.text = LanguageManager.GetInstance().GetText("netTime");

            actNetTimeValue = behavior.GetLabel("netTimeValue");
            netTime = ActivityDataManager.instance.GetNetTimeDate();
            if (mTimer == null)
            {
                mTimer = Timer.Create(behavior.gameObject, RefreshTime);
                mTimer.StartTimer();
            }
        }

        private void RefreshTime(float time)
        {
            netTime = netTime.AddSeconds(time);
            actNetTimeValue.text = netTime.ToString("HH:mm:ss");
        }
    }
}
