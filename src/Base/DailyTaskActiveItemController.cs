/*
 * Builds one reward cell in the daily activity reward popup. Create clones a template under a
 * parent, activates the clone and hands the reward to Init, which draws it through the
 * KnapsackItemController on the mount object. Clicking the cell's root opens an item detail panel
 * for that reward.
 */
using UnityEngine;

namespace Base
{
    public class DailyTaskActiveItemController
    {
        protected GameObject awardMount;
        protected LSharpBehavior behaviour_;

        KnapsackItem awardItem;

        public DailyTaskActiveItemController(LSharpBehavior behaviour)
        {
            behaviour_ = behaviour;

            awardMount = behaviour_.GetCtrl("reward_item_mount_obj");

            // The handler is bound in the constructor, before Init runs, so a click that arrives
            // before Init finds awardItem null and does nothing.
            UIEventListener.Get(behaviour_.gameObject).onClick = OnRewardDetail;
        }

        public static DailyTaskActiveItemController Create(GameObject parent, GameObject preItem, KnapsackItem item)
        {
            GameObject obj = NGUITools.AddChild(parent, preItem);
            obj.SetActive(true);

            DailyTaskActiveItemController controller = BaseBehavior.GetControllerObj<DailyTaskActiveItemController>(obj);
            controller.Init(item);
            return controller;
        }

        private void Init(KnapsackItem item)
        {
            awardItem = item;
            KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(awardMount);
            controller.Refresh(item, false, false);
        }

        void OnRewardDetail(GameObject go)
        {
            if (awardItem != null)
            {
                ItemDetailInfoPanelController.Create(awardItem, behaviour_.gameObject);
            }
        }
    }
}
