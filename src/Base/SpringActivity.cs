/*
 * Reuses LimitSummon's show/hide and countdown logic for a different entry, fed by
 * ActivityDataManager festival data. Whenever mFestivalId is not 1000, the entry is forced closed,
 * and this check runs on start, on each response and inside Open.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 春节活动
    /// </summary>
    public class SpringActivity : LimitSummon
    {
        public SpringActivity(LSharpBehavior behavior)
            : base(behavior)
        {
        }

        /// <summary>
        /// The base constructor runs this override, which replaces the base Init. ResfreshView
        /// therefore never runs, so the icon sprite is not changed here.
        /// </summary>
        protected override void Init()
        {
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT",
                RefreshCountDown);
            if (ActivityDataManager.instance.mFestivalId != 1000)
            {
                RefreshData(0, false);
            }
            else
            {
                RefreshData(
                    ActivityDataManager.instance.mFestivalEndTime,
                    ActivityDataManager.instance.IsActiveOpen());
            }
           
        }

        /// <summary>
        /// The end time comes from eventStoryEndTime. Whether the entry is open comes from
        /// ActivityDataManager, not from a begin time in the response.
        /// </summary>
        protected override void RefreshCountDown(int code, JsonValue json)
        {
            if (ActivityDataManager.instance.mFestivalId != 1000)
            {
                RefreshData(0, false);
                return;
            }
            if (!json.Get("eventStoryEndTime").IsNull())
            {
                RefreshData(json.Get("eventStoryEndTime").GetLong(), ActivityDataManager.instance.IsActiveOpen());
            }
        }

        protected override void Close()
        {
            GameObject temGo = FindObjBJUtility.FindChild(BasePanelController.GetInstance().gameObject, 10092.ToString());
            if (temGo != null)
            {
                temGo.SetActive(false);
            }
            BasePanelController.GetInstance().leftTable.repositionNow = true;
        }
        /// <summary>
        /// 春节活动显示打开
        /// </summary>
        protected override void Open()
        {
            // Passing false to RefreshData leads to Close, so Open cannot show the entry for
            // another festival id.
            if (ActivityDataManager.instance.mFestivalId != 1000)
            {
                RefreshData(0, false);
                return;
            }
            GameObject temGo = FindObjBJUtility.FindChild(BasePanelController.GetInstance().gameObject, 10092.ToString());
            if (temGo != null)
            {
                temGo.SetActive(true);
            }
            BasePanelController.GetInstance().leftTable.repositionNow = true;
        }
        /// <summary>
        /// Hides the base OnDestroy. The delegate removed is the override of RefreshCountDown, the
        /// same one that was added in Init.
        /// </summary>
        public new void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT",
                RefreshCountDown);
        }
    }

}
