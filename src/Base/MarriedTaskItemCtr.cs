/*
 * Binds one married-task row. Init finds the row's name label, progress label and go button among
 * its children, Refresh shows the name and progress, and the button opens the screen for the task.
 * mTaskId must be set before Refresh, isComplete or a click, and must exist in DailyTaskManager's
 * marriage task map.
 */
using UnityEngine;

namespace Base
{
    public class MarriedTaskItemCtr
    {
        private const int MARRIED_TASK_GIFT_TO_MARRIED = 501;
        private const int MARRIED_TASK_GIFT_TO_SINGLE = 502;
        private const int MARRIED_TASK_NIGHTMARE = 503;

        public MarriedTaskItemCtr()
        {
        }
        public int mTaskId;
        public GameObject mGoBtn;
        public UILabel mTaskName;
        public UILabel mTaskVal;

        public void Init(GameObject item)
        {
            // Only direct children are searched, by exact name. A missing child leaves its field
            // null, and the click handler is attached only when the button was found.
            for(int i = 0; i < item.transform.childCount; i++){
                if(item.transform.GetChild(i).name=="task_name"){  
                    mTaskName = item.transform.GetChild(i).GetComponent<UILabel>();
                }
                else if (item.transform.GetChild(i).name=="taskVale")
                {
                    mTaskVal = item.transform.GetChild(i).GetComponent<UILabel>();
                }
                else if (item.transform.GetChild(i).name == "goToBtn")
                {
                    mGoBtn = item.transform.GetChild(i).gameObject;
                }
            }
            if (mGoBtn)
            {
                UIEventListener.Get(mGoBtn).onClick = OnClick;
            }
        }
        public void Refresh()
        {
            mTaskName.text = LanguageManager.GetInstance().GetText("married_task_item_name_"+mTaskId);
            // Progress is the current value over the target; for example, 3 of 5 formats as
            // "(3/5)".
            mTaskVal.text = string.Format( "({0}/{1})", DailyTaskManager.GetInstance().GetDailyTaskInfo(mTaskId).GetDtv(), DailyTaskManager.GetInstance().GetMarriageTaskMap()[mTaskId].GetTargetValue());
        }
        public bool isComplete()
        {
            // Complete once the current value reaches the target; for example, 5 against 5 is
            // true.
            return DailyTaskManager.GetInstance().GetDailyTaskInfo(mTaskId).GetDtv() >= DailyTaskManager.GetInstance().GetMarriageTaskMap()[mTaskId].GetTargetValue();
        }

        private void OnClick(GameObject go) {
            // Both gift tasks open the same zone panel with the couple value as text; unknown ids
            // do nothing.
            switch (mTaskId)
            {
                case MARRIED_TASK_GIFT_TO_MARRIED:
                case MARRIED_TASK_GIFT_TO_SINGLE:
                    MainZonePanelCtr.Create(MarriageManager.GetInstance().mCouple.ToString());
                    break;
                case MARRIED_TASK_NIGHTMARE:
                    NightmareCtrl.Create();
                    break;
                default:
                    break;
            }
        }
    }
}
