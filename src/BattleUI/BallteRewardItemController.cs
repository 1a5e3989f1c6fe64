/*
 * Builds one reward cell for a battle result screen. Each Create overload clones a prefab under a
 * parent and fetches the controller bound to the clone. The overload that takes an item id also
 * fills a KnapsackItemController for that item and sets or hides the star label. The constructor
 * resolves the named child controls once, and Refresh, SetStarNum and Init then work on those
 * cached references.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Base;

namespace BattleUI
{
    public class BallteRewardItemController
    {
        protected LSharpBehavior mBehavior;
        protected GameObject rewardIcon;
        protected KnapsackIconView view;
        protected GameObject iconParent;
        protected UILabel mStarLabel;
        protected KnapsackItemController mKnaItemCont;
        protected GameObject mKnaItemObj;

        /// <summary>
        /// Looks up the child controls by name through the behaviour. Init depends on mKnaItemObj
        /// and mStarLabel being found here.
        /// </summary>
        public BallteRewardItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            rewardIcon = mBehavior.GetCtrl("reward_icon_sprite");
            iconParent = mBehavior.GetCtrl("reward_icon_parent");
            mStarLabel = mBehavior.GetLabel("knapsack_item_star_lab");
            mKnaItemObj = mBehavior.GetCtrl("hero_battle_reward_item_");
        }

        public static BallteRewardItemController Create(GameObject preItem, GameObject parent)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            var controller = BaseBehavior.GetControllerObj<BallteRewardItemController>(itemObj);

            return controller;
        }

        /// <summary>
        /// Does the same cloning steps as the first overload, then calls Init with the id, count
        /// and equipment flag, so the returned cell is already filled.
        /// </summary>
        public static BallteRewardItemController Create(GameObject preItem, GameObject parent,int id,int num,bool isEqui)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            var controller = BaseBehavior.GetControllerObj<BallteRewardItemController>(itemObj);
            controller.Init(id,num,isEqui);
            return controller;
        }

        public void Refresh(int id)
        {
            rewardIcon.SetActive(true);

            // view is fetched from iconParent on every call and is not taken from the constructor.
            view = iconParent.GetComponent<KnapsackIconView>();
            view.Refresh(id,false);
        }

        public void SetStarNum(int num)
        {
            mStarLabel.text = Base.GuildCommonFunc.GetStarString(num);
        }

        void Init(int id,int num,bool isEqui)
        {
            KnapsackItem item = new KnapsackItem();
            item.SetItemType(id);
            item.SetOffset(num);
            mKnaItemCont = BaseBehavior.GetControllerObj<KnapsackItemController>(mKnaItemObj);
            mKnaItemCont.Refresh(item,false,false);
            // Equipment shows star text built from the HeroEquipmentConfig star value. Every other
            // item hides the label, so no earlier star text stays visible.
            if (isEqui)
            {
                HeroEquipmentConfig equip = HeroManager.GetInstance().GetEquipmentByType(id);
                mStarLabel.text = BJUtility.CreateQualityStarMini(equip.GetStar());
                mStarLabel.gameObject.SetActive(true);
            }
            else
                mStarLabel.gameObject.SetActive(false);
            // Ids from 870000 through 879999 inclusive resize the inner icon to 154 by 154. This
            // runs after KnapsackItemController.Refresh, so this size is the one left in place.
            if(id >= 870000 && id <= 879999)
            {
                view = mKnaItemObj.GetComponentInChildren<KnapsackIconView>();
                view.RefreshSize(154, 154);
            }
        }

        public GameObject gameObject
        {
            get
            {
                return mBehavior.gameObject;
            }
        }
    }
}
