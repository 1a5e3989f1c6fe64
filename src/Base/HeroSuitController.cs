/*
 * Builds the row of equipment slots. It creates one HeroSuitItemController per HeroEquipmentEnum
 * value except all, each cloned from a template item into a grid and stored at the enum's integer
 * value. It then forwards take-off, put-on and sell events by category to the matching slot.
 */
using UnityEngine;

namespace Base{ 
	public class HeroSuitController {
		public GameObject heroSuitItem;
		public UIGrid suitList;

		private HeroInfoController mInfoController;
		private LSharpBehavior mBehavior;

		/// <summary>
		/// Indexed by (int)HeroEquipmentEnum; with six slots, category values must lie between 0
		/// and 5.
		/// </summary>
		private HeroSuitItemController[] mSuitItems = new HeroSuitItemController[6];

		public HeroSuitController(LSharpBehavior behavior){
			mBehavior = behavior;
			heroSuitItem = mBehavior.GetCtrl ("HeroInfo_PutedEquipmentItem_Obj");
			suitList = mBehavior.GetGrid ("HeroInfo_PutedEquipment_Table");

		}

		public static HeroSuitController Create(GameObject preObj){
			HeroSuitController controller = BaseBehavior.GetControllerObj<HeroSuitController>(preObj);
			return controller;
		}
		

		/// <summary>
		/// Must run before the other methods, because the slot items are created here.
		/// </summary>
		public void Init(HeroInfoController infoController){
			mInfoController = infoController;
			InitSuitList ();
		}
		
		public void InitSuitList(){
			foreach (HeroEquipmentEnum category in System.Enum.GetValues (typeof(HeroEquipmentEnum))) {
				if (category == HeroEquipmentEnum.all) {
					continue;
				}
				mSuitItems [(int)category] = HeroSuitItemController.Create (heroSuitItem,suitList.gameObject);
				mSuitItems [(int)category].Init ((int)category, mInfoController);
			}
			// Asks the grid to lay out its new children on its next update instead of immediately.
			suitList.repositionNow = true;
		}
		
		public void GetOffEquipment(int category){
			mSuitItems [category].GetOffEquipment ();
		}

		public void PutOnEquipment(int category){
			mSuitItems [category].PutOnEquipment ();
		}

		public void SellEquipment(int category){
			mSuitItems [category].SellEquiRefreshItem ();
		}
		
		/// <summary>
		/// Re-reads each slot's data and redraws its icon.
		/// </summary>
		public void RefreshSuitList(){
			for (int index = 0; index < mSuitItems.Length; index++) {
				mSuitItems [index].RefreshItemIcon ();
			}
		}
	}
}
