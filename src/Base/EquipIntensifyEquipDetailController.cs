/*
 * Detail panel for one equipment item on the upgrade screen, built on HeroEquipmentBaseProp. The
 * constructor binds a sprite, labels and property lists from the behavior by name. Create clones a
 * prefab under a parent and runs Init. Init sets the property key prefixes and the step text, then
 * GetEquipmentValue fills the view.
 */
using UnityEngine;

namespace Base
{
	public class EquipIntensifyEquipDetailController : HeroEquipmentBaseProp
	{
		public EquipIntensifyEquipDetailController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel ();
		}
		void InitModel()
		{
			equipmentIcon = mBehavior.GetSprite ("EquipIntensify_Icon_Sprite");
			equimentName = mBehavior.GetLabel ("EquipIntensify_Name_Label");
			equipmentStarParent = mBehavior.GetLabel ("EquipIntensify_Star_Label");
			equipmentIntensifyLv = mBehavior.GetLabel ("EquipIntensify_IntensifyVal_Label");

			basePropItem = mBehavior.GetCtrl ("EquipIntensify_BasePropItem_Obj");
			basePropTable = mBehavior.GetCtrl ("EquipIntensify_BasePropList_Tabel");
			intensifyPropItem = mBehavior.GetCtrl ("EquipIntensify_AdditivePropItem_Obj");
			intensifyTable = mBehavior.GetCtrl ("EquipIntensify_AdditivePropList_Table");
		}
		public static EquipIntensifyEquipDetailController Create(GameObject preObj,GameObject parent,HeroEquipmentInfo info)
		{
            GameObject ctrObj = NGUITools.AddChild (parent, preObj);
			ctrObj.SetActive (true);
			// Fetches the controller attached to the cloned object, so Init configures that
			// instance.
			EquipIntensifyEquipDetailController ctr = BaseBehavior.GetControllerObj<EquipIntensifyEquipDetailController> (ctrObj);
			ctr.Init (info);
			return ctr;
		}
		public void Init(HeroEquipmentInfo info)
		{
			mEquipInfo = info;
            // A null info is still stored before returning, and the widgets are not refilled.
            if (mEquipInfo != null)
            {

            }
            else
            {
                return;
            }
			propBaseKey_ = "EquipIntensify_Base_";
			propAdditive_ = "EquipIntensify_Additive_";
            
            // The step text gets a plus sign, so step 5 shows as +5.
            mStep ="+" +  mEquipInfo.GetStep ().ToString();
			
			GetEquipmentValue ();
		}
		public void RefreshData(HeroEquipmentInfo info)
		{
			Init (info);
		}
	}
}
