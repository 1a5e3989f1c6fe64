/*
 * Creates one reward entry in a list. It adds a copy of the template under the parent, fills the
 * mounted item view with the given item, and opens an item detail panel when the entry is tapped.
 */
using UnityEngine;
using Base;

namespace BattleUI
{
    public class EidolonStoryAwardItemController
    {
        protected GameObject awardMount;

        protected LSharpBehavior behaviour_;

        private KnapsackItem awardItem;

        public EidolonStoryAwardItemController(LSharpBehavior behaviour)
        {
            this.behaviour_ = behaviour;
            this.awardMount = this.behaviour_.GetCtrl("reward_item_mount_obj");

            // A click before Init leaves awardItem null, so no detail panel opens.
            UIEventListener.Get(behaviour_.gameObject).onClick = OnRewardDetail;
        }

        public static EidolonStoryAwardItemController Create(GameObject parent, GameObject preItem,
             KnapsackItem item)
        {
            GameObject childObj = NGUITools.AddChild(parent, preItem);
            childObj.SetActive(true);
            EidolonStoryAwardItemController itemController =
                BaseBehavior.GetControllerObj<EidolonStoryAwardItemController>(childObj);
            itemController.Init(item);

            return itemController;
        }

        private void Init(KnapsackItem item)
        {
            this.awardItem = item;
            // The item view lives on a separate mounted object with its own controller, refreshed
            // with both flags false.
            KnapsackItemController controller =
                BaseBehavior.GetControllerObj<Base.KnapsackItemController>(awardMount);
            controller.Refresh(item, false, false);
        }

        private void OnRewardDetail(GameObject go)
        {
            if (awardItem != null)
            {
                ItemDetailInfoPanelController.Create(awardItem, this.behaviour_.gameObject);
            }
        }
    }
}
