/*
 * Sets up one scrollable warehouse tab. Init finds the tab's controls from keyPrefix, counts the
 * items the tab must show and turns that count into a number of grid rows. One frame later it
 * passes the row count to the endless list. The list calls OnInitItem for each row it builds, with
 * the row index, and that row's controller gets the same backup, all-tab, group, prefix and count
 * settings to fill its cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Base
{
	public class EachWarehouseBaseController
	{
		//装备背包用的
		public GameObject gridExternal;
		public GameObject interior;
		public UIEndlessList endlessList;

		public const int MiAN_GRID_NUM = 4;

		private bool isBackup_; //备用仓库
		private bool isAll_; //全部标签
		private int groupId_;
		private string keyPrefix_;
		private int itemCount_;
		private int interiorGridNum_;
		private LSharpBehavior behavior_;

		private List<HeroEquipmentInfo> tempEquipItemList_ = new List<HeroEquipmentInfo>();

		public EachWarehouseBaseController (LSharpBehavior behavior)
		{
			behavior_=behavior;
		}
		public void Init(bool isBackup, bool isAll, int groupId, string keyPrefix)
		{
			isBackup_ = isBackup;
			isAll_ = isAll;
			groupId_ = groupId;
			keyPrefix_ = keyPrefix;
			endlessList = behavior_.GetCtrl("wh_"+keyPrefix+"_content").GetComponent<UIEndlessList>();
			gridExternal = behavior_.GetCtrl("wh_"+keyPrefix+"_external_grid");
			interior = behavior_.GetCtrl("wh_"+keyPrefix+"_interior");
			KnapsackDataContainer pack = isBackup_ ? KnapsackManager.GetInstance().GetBackupPack() : KnapsackManager.GetInstance().GetPack();

			if (isBackup) {
				List<KnapsackItem> packItemList = pack.GetWarehouseItems ();
				tempEquipItemList_ = WarehouseManager.GetInstance ().GetTempEquipmentList ();

				// The backup tab lists the pack's warehouse items and then the temporary
				// equipment, so the two counts are added together.
				itemCount_ = packItemList.Count + tempEquipItemList_.Count;
			} else {
				List<KnapsackItem> packItemList = isAll_ ? pack.GetWarehouseItems() : pack.GetGroupItems(groupId);
				itemCount_ = packItemList.Count;
			}

			GetInteriorGridNum();
			behavior_.StartCoroutine(ShowMaterialTab());
		}

		public void GetInteriorGridNum()
		{
			//小于4区
			if(itemCount_ <= (GlobalConfig.WAREHOUSE_COLUMN_COUNT * MiAN_GRID_NUM))
			{
				interiorGridNum_ = MiAN_GRID_NUM;
			}
			else
			{
				interiorGridNum_ = itemCount_ % GlobalConfig.WAREHOUSE_COLUMN_COUNT  == 0 ? itemCount_ / GlobalConfig.WAREHOUSE_COLUMN_COUNT : itemCount_ / GlobalConfig.WAREHOUSE_COLUMN_COUNT + 1;
			}
		}

		public IEnumerator ShowMaterialTab ()
		{
			yield return 0;
			//防止没有成功显示 刷新试试
			endlessList.Init(OnInitItem, interiorGridNum_, interior);
		}

		private void OnInitItem(GameObject go, int realIndex)
		{
			EachWarehouseGridItemBaseController itemController = BaseBehavior.GetControllerObj<EachWarehouseGridItemBaseController>(go);
			itemController.Init(isBackup_, isAll_, groupId_, realIndex, keyPrefix_, itemCount_);
		}
	}
}
