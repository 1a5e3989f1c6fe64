/*
 * Shows a popup listing the rewards of a daily activity box. One Create overload takes a box id
 * and reads the target score and reward list from DailyTaskManager's active config. The other
 * takes a ready reward list and message text, and can attach the panel to a parent. Both load the
 * prefab and fetch its controller, whose constructor has already cached the child widgets in
 * InitModel. Both end in OpenDailyActiveBox, which clones one reward cell per item and lays the
 * cells out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class DailyTaskActiveUIController
    {
        LSharpBehavior mBehavior;

        GameObject mActiveGoodsParent;
        GameObject mActiveGoodsItem;

        GameObject mTargetScoreMessage;
        GameObject mActiveGoodsClose;
        BJLanguageTextPair mBlankLabel;
        protected const string PANEL_NAME = "dailyActiveItemPanel";

        /// <summary>
        /// Holds the box id passed to Init(int); it stays -1 when the panel was opened from a
        /// reward list, and is set back to -1 on close.
        /// </summary>
        private int mBoxId = -1;

        public DailyTaskActiveUIController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        public static DailyTaskActiveUIController Create(GameObject parent, int id)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            // Moves the panel 20 units up from its prefab's local position and sets z to 0.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 20, 0);
            DailyTaskActiveUIController controller = BaseBehavior.GetControllerObj<DailyTaskActiveUIController>(obj);
            controller.Init(id);
            return controller;
        }

        public static DailyTaskActiveUIController Create(List<KnapsackItem> rewardInfo, string str, GameObject parent = null)
        {
            
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            if (parent != null)
            {
                obj.transform.SetParent(parent.transform);
                // Position and scale are reset after reparenting so the panel sits at the parent's
                // origin at unit scale.
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
            }
           
            DailyTaskActiveUIController controller = BaseBehavior.GetControllerObj<DailyTaskActiveUIController>(obj);
            controller.Init(rewardInfo, str);
            return controller;
        }

        public void Init(List<KnapsackItem> rewardinfo, string str) 
        {
            mTargetScoreMessage.GetComponent<UILabel>().text = str;
            OpenDailyActiveBox(rewardinfo);
        }

        public void InitModel()
        {
            mActiveGoodsParent = mBehavior.GetCtrl("task_active_award_item_parent");
            mActiveGoodsItem = mBehavior.GetCtrl("task_active_award_item");
            mTargetScoreMessage = mBehavior.GetCtrl("Messsage");
            mActiveGoodsClose = mBehavior.GetCtrl("exit_btn");
            mBlankLabel = mBehavior.GetTextPair("task_active_blank_label");
            mBlankLabel.Refresh();

            UIEventListener.Get(mActiveGoodsClose).onClick = CloseBoxPanel;
        }

        public void Init(int id)
        {
            mBoxId = id;
            string str = LanguageManager.GetInstance().GetText("dailyTask_item_active_get_label");
            // The localized text is a format string whose {0} receives the box's active score.
            mTargetScoreMessage.GetComponent<UILabel>().text = string.Format(str, DailyTaskManager.GetInstance().GetDailyTaskActiveMapConfig(mBoxId).GetActiveScore());

            List<KnapsackItem> rewardinfo = DailyTaskManager.GetInstance().GetDailyTaskActiveMapConfig(mBoxId).GetRewardInfo().GetItems();
            OpenDailyActiveBox(rewardinfo);
        }

        void OpenDailyActiveBox(List<KnapsackItem> rewardinfo)
        {
            //奖品展示
            for(int i = 0; i < rewardinfo.Count; i++)
            {
                KnapsackItem item = rewardinfo[i];
                DailyTaskActiveItemController.Create(mActiveGoodsParent, mActiveGoodsItem, item);
            }
            // Each clone was activated by its own Create, so hiding the template afterwards leaves
            // the clones visible. Reposition then lays the clones out in the grid.
            mActiveGoodsItem.SetActive(false);
            mActiveGoodsParent.GetComponent<UIGrid>().Reposition();
        }

        void CloseBoxPanel(GameObject go)
        {
            mBoxId = -1;
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
