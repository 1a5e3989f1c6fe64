/*
 * Holds the HeroKnapsackEquipBLL handed to Create. Create gets the controller attached to the
 * object and calls Init, which only stores the BLL.
 */
using UnityEngine;
namespace Base
{
	public class HeroKnapsackEquipListController
	{
		private HeroKnapsackEquipBLL mKnapsackEquipBLL;
		private LSharpBehavior mBehavior;
		public HeroKnapsackEquipListController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            
		}
		public static HeroKnapsackEquipListController Create(UnityEngine.GameObject go, HeroKnapsackEquipBLL knapsackEquipBLL)
		{
            HeroKnapsackEquipListController ctrl = BaseBehavior.GetControllerObj<HeroKnapsackEquipListController>(go);ctrl.Init(knapsackEquipBLL);return ctrl;
		}
		private void Init(HeroKnapsackEquipBLL knapsackEquipBLL)
		{
            mKnapsackEquipBLL = knapsackEquipBLL;
		}
	}
}
