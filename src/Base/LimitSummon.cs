/*
 * Keeps a main-screen entry's visibility and countdown in step with an end time. The constructor
 * finds the countdown anchor and icon, then calls the virtual Init. Init subscribes to
 * "RESPONSE_EVENT" and applies the end time held by TimeLimitWarriorManager. RefreshData then
 * decides whether to hide or show the entry and always updates the countdown. OnDestroy must be
 * called to drop the listener. Subclasses override Init, RefreshCountDown, Open and Close to drive
 * other entries.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 限时神将 主城显示控制界面
    /// </summary>
    public class LimitSummon
    {
		/// <summary>
		/// Added to the end time to give the point after which the entry is hidden.
		/// </summary>
		public const long CLOSE_TIME = 86400;
		protected GameObject mCountDownSite = null;
		protected UISprite mIcon;
        protected CountDownView mCountDown;

        protected LSharpBehavior mBehavior;

        public LimitSummon(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            Init();
        }

        #region 初始化

        protected void InitModel()
        {
            mCountDownSite = mBehavior.GetCtrl("countDownSite");    //倒计时节点
            mIcon = mBehavior.GetSprite("icon_sprite");     //显示神将icon
        }

        protected virtual void Init()
        {
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT",
                RefreshCountDown);
            RefreshData(TimeLimitWarriorManager.GetInstance().GetEndTime(), true);
            ResfreshView();
        }

        protected void ResfreshView()
        {
            mIcon.spriteName = TimeLimitWarriorManager.GetInstance().GetRewardType().ToString();
        }
#endregion       
#region 刷新方法

        /// <summary>
        /// Responses without neeEndTime are ignored. Otherwise the entry counts as open once its
        /// begin time is not later than the current time.
        /// </summary>
        protected virtual void RefreshCountDown(int code, JsonValue json)
        {
            if (!json.Get("neeEndTime").IsNull())
            {
                long beginTime = json.Get("neeBeginTime").GetLong();
                RefreshData(json.Get("neeEndTime").GetLong(), beginTime <= GameManager.GetInstance().GetCurrentTime());
            }
        }

        protected void RefreshData(long endTime,bool isOpen)
        {
            if (!isOpen)
            {
                Close();
                return;
            }
            long nowTime = GameManager.GetInstance().GetCurrentTime();
			long closeTime = endTime+CLOSE_TIME; //关闭显示时间
            long diffTime = endTime - nowTime; //距活动结束时间
            long closeDiff = closeTime - nowTime;   //距关闭性时间
            // Between the end time and the end time plus CLOSE_TIME, neither Open nor Close runs,
            // so the entry stays as it was. For example, with endTime 1000 and now 1500, diffTime
            // is -500 and closeDiff is 85900, so only the countdown updates, showing -500.
            if (closeDiff <= 0)
            {
                Close();
            }
            if (diffTime > 0)
            {
                Open();
            }
            RefreshCountDownView(diffTime);
        }

        /// <summary>
        /// 神将将显示关闭
        /// </summary>
        protected virtual void Close()
        {
            // Looks up the entry by a numeric child name under the base panel and hides it if
            // found. The left table is always flagged to re-layout.
            GameObject temGo = FindObjBJUtility.FindChild(BasePanelController.GetInstance().gameObject, 10070.ToString());
            if (temGo != null)
            {
                temGo.SetActive(false);
            }
            BasePanelController.GetInstance().leftTable.repositionNow = true;
        }

        /// <summary>
        /// 神将将显示打开
        /// </summary>
        protected virtual void Open()
        {
            GameObject temGo = FindObjBJUtility.FindChild(BasePanelController.GetInstance().gameObject, 10070.ToString());
            if (temGo != null)
            {
                temGo.SetActive(true);
            }
            BasePanelController.GetInstance().leftTable.repositionNow = true;
        }

        protected void RefreshCountDownView(long diffTime)
        {
            // The countdown view is created on the first refresh and reused after that.
            if (mCountDown == null)
            {
                mCountDown = CountDownView.Create(mCountDownSite);
            }
            mCountDown.RefreshView(diffTime);
        }

        #endregion
        #region 删除方法
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT",
                RefreshCountDown);
        }
        #endregion
    }

}
