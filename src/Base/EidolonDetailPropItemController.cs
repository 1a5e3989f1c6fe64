/*
 * Fills one row of an eidolon's property list with a property's display name and its value after
 * additions. Create clones a template under a parent, activates it, takes the row's controller and
 * calls Init. Init stores the property and eidolon id, then ShowInfo reads the owned eidolon's
 * battle props and writes both labels.
 */
using UnityEngine;
using System;

namespace Base
{
	public class EidolonDetailPropItemController
    {
        public UILabel propPr;
        public UILabel propVal;

		private LSharpBehavior mBehavior;

		private BattlePropEnum mItem;

		private int mEidolonId;


		public EidolonDetailPropItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
            InitStart();
		}

        private void InitStart()
        {
            propPr = mBehavior.GetLabel("EidolonInfo_DetailPropItemPR_Label");
            propVal = mBehavior.GetLabel("EidolonInfo_DetailPropItemVal_Label");
        }

		public static EidolonDetailPropItemController Create(GameObject preObj, GameObject parent, BattlePropEnum item, int eidolonId)
		{
			GameObject go = NGUITools.AddChild(parent, preObj);
			go.SetActive(true);

			EidolonDetailPropItemController controller = BaseBehavior.GetControllerObj<EidolonDetailPropItemController>(go);

			controller.Init(item, eidolonId);
			return controller;
		}

		private void Init(BattlePropEnum item, int eidolonId)
		{
			mItem = item;
			mEidolonId = eidolonId;
			ShowInfo();
		}

		private void ShowInfo()
		{
			// Precondition: the id must map to an owned eidolon, because the info is used below
			// with no null check.
			EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
			// The enum member name is the key for both the display name and the prop lookup.
			string itemStr = Enum.GetName(typeof(BattlePropEnum), (int)mItem);
			propPr.text = BattleProp.GetPropName(itemStr);
			BattleProp battleProp = eidolonInfo.GetBattleProp();
			// The raw prop value goes through the addition manager for this eidolon before it is
			// shown.
			propVal.text = EidolonPropAdditionManager.GetInstance().GetAdditionResult(
                mEidolonId, battleProp.GetPropByKey(itemStr)).ToString();
		}
    }
}
