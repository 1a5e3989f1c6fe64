/*
 * Shows a countdown label that drops by one on each timer tick and hides itself at zero, then
 * calls an optional reach callback. RefreshView sets the remaining count and restarts a timer. The
 * timer is created once on the label's GameObject and reused.
 */
using UnityEngine;

namespace Base
{
    public class CountDownData
    {
        public CountDownData()
        {
        }

        public void RefreshData(long diffTime)
        {
        }
    }

    public class CountDownView
    {
        public const string COUNTDOWN_VIEW_PATH = "CountDownView";

        private UILabel mTimeVal;
        private LSharpBehavior mBehavior;
        
        private long mDiffTime;
        private SystemDelegate.VoidDelegate mReachCallBack;

        Timer timer;
        public CountDownView(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
        }

        private void InitModel()
        {
            mTimeVal = mBehavior.GetLabel("countDownLab");
        }

        public static CountDownView Create(UnityEngine.GameObject parent)
        {
            UnityEngine.GameObject obj = AssetBundleLoad.Instance.CreateGameObject(COUNTDOWN_VIEW_PATH);
            NGUIUtility.SetParent(obj, parent);
            CountDownView controller = BaseBehavior.GetControllerObj<CountDownView>(obj);

            return controller;
        }

        /// <summary>
        /// Shows the view only for a positive count. A zero or negative count still restarts the
        /// timer, and its first tick then hides the view and fires the callback. Stopping before
        /// starting makes every call restart the timer.
        /// </summary>
        public void RefreshView(long diffTime)
        {
            mDiffTime = diffTime;

            if (mDiffTime > 0)
            {
                mBehavior.gameObject.SetActive(true);
            }
            if (timer == null)
            {
                timer = Timer.Create(mTimeVal.gameObject, CallBackRefresh);
            }
            timer.StopTimer();
            timer.StartTimer();
        }

        public void SetReachCallBack(SystemDelegate.VoidDelegate callBack)
        {
            mReachCallBack = callBack;
        }

        /// <summary>
        /// Subtracts one per tick whatever passTime is, so the count is in ticks. Example: starting
        /// at 3, the label shows 2 and then 1, and the next tick hides the view. The label is not
        /// updated on the final tick.
        /// </summary>
        private void CallBackRefresh(float passTime)
        {
            mDiffTime--;
            if (mDiffTime <= 0)
            {
                mBehavior.gameObject.SetActive(false);
                timer.StopTimer();
                if (mReachCallBack != null)
                {
                    mReachCallBack();
                }
            }
            else
            {
                mTimeVal.text = Timer.GetFormatTime(mDiffTime);
            }
        }
    }
}
