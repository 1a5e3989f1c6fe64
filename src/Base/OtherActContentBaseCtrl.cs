/*
 * Base for the pages shown inside the themed activity panel. It keeps the behavior, the theme
 * type, the event id that subclasses send as "eventId", and an optional badge callback. OnClose
 * destroys the page's object. GetTimeStr turns second timestamps into local date strings.
 */
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Base
{
    public abstract class OtherActContentBaseCtrl
    {
        protected LSharpBehavior mBehavior;
        protected ActThemeType_ mOActType;
        protected int aom;

        protected const string CHINESE_TIME_FORMAT = "yyyy年MM月dd日";
        protected const string OTHER_TIME_FORMAT = "MM/dd/yyyy";

        protected SystemDelegate.BoolIntDelegate mRefreshCallBack;


        public OtherActContentBaseCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        public virtual void OnClose()
        {
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }

        /// <summary>
        /// 根据UTC时间戳获取时间字符串
        /// </summary>
        protected string GetTimeStr(long time, string format)
        {
            // The timestamp is in seconds and is multiplied by 1000 for BJUtility.ToDataTime, so 1
            // becomes 1000. The result is converted to local time before formatting.
            return BJUtility.ToDataTime(time*1000).ToLocalTime().ToString(format);
        }

        public void OnDestroy()
        {
        }
    }
}
