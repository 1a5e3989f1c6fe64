/*
 * Shows one row of four knapsack equipment slots for a category. Init purges the row object's
 * children and creates one item per slot from the knapsackItemObj template. Refresh reuses those
 * items in place, so Init must run first, and the row keeps the slot count it got in Init.
 */
using System;
namespace Base
{
	public class HeroEquipmentRowController
	{
		public UnityEngine.GameObject knapsackItemObj;
		private HeroKnapsackEquipBLL mEquipBLL;
		private Int32 mRowIndex;
		private LSharpBehavior mBehavior;
		private HeroKnapsackItemController[] mItems;
		private Int32 mCategory;
		private String[] mEquips;
		public HeroEquipmentRowController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            
            this.InitModel();
		}
		private void InitModel()
		{
            knapsackItemObj = mBehavior.GetCtrl("HeroInfo_KnaspackEquipmentItem_Obj");
		}
		public static HeroEquipmentRowController Create(UnityEngine.GameObject go)
		{
            HeroEquipmentRowController ctrl = BaseBehavior.GetControllerObj<HeroEquipmentRowController>(go);return ctrl;
		}
		public  void Init( Int32 rowIndex, HeroKnapsackEquipBLL equipBLL, Int32 category)
		{
            mEquipBLL = equipBLL;mRowIndex = rowIndex;mCategory = category;
            
            this.InitRowItems();
		}
		private void InitRowItems()
		{
            // The BLL always returns four ids for a row, with String.Empty for slots past the
            // category's end, so mItems holds four controllers.
            mEquips = mEquipBLL.GetCategoryEquipsByRowIndex(mRowIndex, mCategory);mItems = new HeroKnapsackItemController[mEquips.Length];
            BJUtility.PurgeChildren(mBehavior.gameObject, false, false);for (Int32 modelIndex = 0; modelIndex < mEquips.Length; modelIndex++){
            // borderIndex is the slot's index across the whole list: row 2, column 1 gives 9.
            HeroKnapsackItemController ctrller = HeroKnapsackItemController.Create(knapsackItemObj, mBehavior.gameObject);int borderIndex = mEquipBLL.EquipIndex(mRowIndex, modelIndex);
            ctrller.Refresh(mEquips[modelIndex], mEquipBLL, borderIndex);mItems[modelIndex] = ctrller;	
            }mBehavior.gameObject.GetComponent<UIGrid>().repositionNow = true;
		}
		public  void Refresh( Int32 rowIndex, HeroKnapsackEquipBLL equipBLL, Int32 category)
		{
            mEquipBLL = equipBLL;mRowIndex = rowIndex;mCategory = category;
            
            this.RefreshRowItems();
		}
		private void RefreshRowItems()
		{
            // The loop runs over the mItems built in Init rather than the new id array; both have
            // four entries.
            mEquips = mEquipBLL.GetCategoryEquipsByRowIndex(mRowIndex, mCategory);for (Int32 modelIndex = 0; modelIndex < mItems.Length; modelIndex++){
            int borderIndex = mEquipBLL.EquipIndex(mRowIndex, modelIndex);
            mItems[modelIndex].Refresh(mEquips[modelIndex], mEquipBLL, borderIndex);}
		}
	}
}
