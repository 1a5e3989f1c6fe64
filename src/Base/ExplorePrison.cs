/*
 * Counts down a shared detention time and asks the server to end it when the time reaches zero.
 * The constructor attaches a Timer to the time label and starts it ticking into TimeDel. TimeDel
 * subtracts the rounded elapsed seconds from the shared Time, updates the label and calls Send at
 * zero. Send fires only once per Initialize.
 */
using UnityEngine;

namespace Base
{
    public class ExplorePrison : ExploreModel
    {
        private const int TIME = 600;
        private UILabel mExplorePanel_Prison_Label;
        private UILabel mExplorePanel_Prison_Time;
        private Timer mTimer;

        private bool isbool;
        public ExplorePrison(LSharpBehavior behavior)
        {
            mExplorePanel_Prison_Label = behavior.GetLabel("ExplorePanel_Prison_Label");
            mExplorePanel_Prison_Time = behavior.GetLabel("ExplorePanel_Prison_Time");
            mTimer = mExplorePanel_Prison_Time.GetComponent<Timer>();
            if (mTimer == null)
            {
                mTimer = mExplorePanel_Prison_Time.gameObject.AddComponent<Timer>();
            }
            mTimer.StopTimer();
            mTimer.StartTimer(mExplorePanel_Prison_Time.gameObject, TimeDel);
        }

        public void TimeDel(float time)
        {
            if (Time > 0)
            {
                // Example: Time 5 and a tick of 0.6 s round to 1, leaving 4. A tick of 0.4 s
                // rounds to 0 and subtracts nothing.
                Time -= (int)Mathf.Round(time);
            }
            // This also handles a Time that was already zero or negative, so it is clamped to 0
            // before the request is sent.
            if (Time <= 0)
            {
                Time = 0;
                //发送羁押解除
                Send();
            }
            mExplorePanel_Prison_Time.text = Timer.GetFormatTime(Time, false);
        }
        public override void Initialize(ExploreData d)
        {
            isbool = true;
            mTimer.SetTime();
            mExplorePanel_Prison_Label.text = LanguageManager.GetInstance().GetText(d.title);
            // A zero tick changes nothing but refreshes the label, and it sends the request at
            // once if Time is already 0.
            TimeDel(0);
        }
        /// <summary>
        /// 请求解除关押
        /// </summary>
        public void Send()
        {
            // TimeDel keeps calling Send on every tick at zero, so this flag limits it to one
            // request until Initialize sets the flag again.
            if (isbool)
            {
                isbool = false;
                // This constructor takes a single callback, and the reply goes to CallDel.
                SocketNetCommand command = new SocketNetCommand(NetProtocol.EXPLORE_LOAD, CallDel);
                command.AddField("exploreType", ExploreData.exploreType);
                SocketManager.GetInstance().Send(command);
            }
        }
    }
}
