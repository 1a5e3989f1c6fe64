/*
 * Fills one warehouse row. It clears the row's earlier cells, then adds one cell per column for
 * the items at this row's positions. Each cell goes to a controller for normal or backup display,
 * and the grid is then asked to lay the cells out.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Base
{
	public class EachWarehouseGridItemBaseController
	{
		public GameObject gridInterior;
		public GameObject itemChild;

		private LSharpBehavior behavior_;
		public EachWarehouseGridItemBaseController (LSharpBehavior behavior)
		{
			behavior_=behavior;
		}
		public void InitModel(string keyPrefix)
		{
			gridInterior = behavior_.GetCtrl("wh_"+keyPrefix+"_interior_grid");
			itemChild = behavior_.GetCtrl("wh_"+keyPrefix+"_item");
		}
		public void Init(bool isBackup, bool isAll, int groupId, int realIndex, string keyPrefix, int itemCount)
		{
			InitModel(keyPrefix);

			itemChild.SetActive(false);

			// Walks the children from the last index down, because DestroyImmediate removes a
			// child at once and would shift the later indices. Only active children are destroyed,
			// so the inactive itemChild template survives.
			for (int i = gridInterior.transform.childCount; i > 0; i--)
			{
				Transform trans = gridInterior.transform.GetChild(i - 1);
				if (trans != null && trans.gameObject.activeSelf)
					Object.DestroyImmediate(trans.gameObject);
			}
			KnapsackDataContainer pack = isBackup ? KnapsackManager.GetInstance().GetBackupPack() : KnapsackManager.GetInstance().GetPack();
			pack.WarehouseItemListSort();
			List<KnapsackItem> packItemList = isAll ? pack.GetWarehouseItems() : pack.GetGroupItems(groupId);

			// Row 2 with 5 columns starts at item 10 and covers items 10 to 14.
			int  start = realIndex * GlobalConfig.WAREHOUSE_COLUMN_COUNT;

			for(int i = start; i < start + GlobalConfig.WAREHOUSE_COLUMN_COUNT; i++)
			{
				// state is false for positions past itemCount, which marks the cell as empty.
				bool state = i > itemCount - 1 ? false : true;

				GameObject itemObj = NGUITools.AddChild(gridInterior, itemChild);
				itemObj.SetActive(true);

				if(!isBackup)
				{
					if (state && i < packItemList.Count)
					{
						EachWarehouseItemBaseController controller = BaseBehavior.GetControllerObj<EachWarehouseItemBaseController>(itemObj);
						controller.Init(itemObj, packItemList[i], keyPrefix);
					}
				}
				else
				{
					TempAllWarehouseItemController tempController = BaseBehavior.GetControllerObj<TempAllWarehouseItemController>(itemObj);
					tempController.Init(itemObj, i, state);
				}
			}
			gridInterior.GetComponent<UIGrid>().repositionNow = true;
		}

	}
}
