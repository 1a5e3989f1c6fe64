/*
 * Shows one reward icon with its count in the summon result list. Create clones a prefab under a
 * parent, activates the clone, fetches the controller bound to it and fills it with a
 * KnapsackItem. The single-summon path scales the tile in, then swaps its background for the
 * normal item effect; the multi-summon path spawns the multi effect at once.
 */
using UnityEngine;

namespace Base
{
    //召唤精灵获得物品组合
    public class SummonRewardItemController
    {
        public GameObject iconParent_;
        public UILabel rewardItemNumLab_;
        public TweenScale tweenScal;
        public GameObject effectBg;
        private LSharpBehavior behavior_;
        public SummonRewardItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }
        private void InitStart()
        {
            iconParent_ = behavior_.GetCtrl("reward_icon_parent_obj");
            rewardItemNumLab_ = behavior_.GetLabel("reward_knapsack_item_num_lab");
            effectBg = behavior_.GetCtrl("reward_effectBg");
            // May be null when the object has no TweenScale; PlaySingleSummonAnim checks for that.
            tweenScal = behavior_.GetComponent<TweenScale>();
        }
        public static SummonRewardItemController Create(GameObject preObj, GameObject parent, KnapsackItem kItem)
        {
            // The clone is activated explicitly, since the prefab itself may be inactive.
            var itemObj = NGUITools.AddChild(parent, preObj);
            itemObj.SetActive(true);
            var ctrl = BaseBehavior.GetControllerObj<SummonRewardItemController>(itemObj);
            ctrl.Init(kItem);
            return ctrl;
        }
        public void Init(KnapsackItem kItem)
        {

            KnapsackItem item = kItem;
            KnapsackItemController.CreateByShop(iconParent_, item);
            // The count label shows the item's GetOffset value.
            rewardItemNumLab_.text = item.GetOffset().ToString();
        }
        public void SetPos(Vector3 pos)
        {
            behavior_.transform.localPosition = pos;
        }
        public void PlaySingleSummonAnim()
        {
            if (tweenScal != null)
            {
                // ShowEffect runs when the scale tween completes, so the effect appears only after
                // the tile has grown in.
                tweenScal.SetOnFinished(ShowEffect);
                tweenScal.PlayForward();
            }
        }
        public void ShowEffect()
        {
            effectBg.SetActive(false);
            SummonEffectFactory.GetInstance().CreateNormalItemEffect(behavior_.gameObject);
        }
        public void PlayMultiEffect()
        {
            SummonEffectFactory.GetInstance().CreateMultiItemEffect(behavior_.gameObject);
            effectBg.SetActive(false);
        }
        public void DestroyMe()
        {
            if (behavior_ != null)
            {
                // The guard keeps this from failing when no behavior was set.
                behavior_.DestroyGameObject(behavior_.gameObject);
            }
        }
    }
}
