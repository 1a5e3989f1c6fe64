/*
 * Shows a popup listing items. Create either opens the panel on its own or clones it under a given
 * parent, then Init sets the title and builds one item view per entry in the grid, adding
 * equipment stars where the item is equipment. Clicking the close zone ends the panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class ShowItemsController
	{
		private const string GUI_PATH = "ShowItemsPanel";

		private LSharpBehavior mBehavior;
		private UIComponent mRoot;

		private UIGrid mGrid;
		private GameObject preItem;

		// ==========
		private GameObject mCloseBtn;
		private UILabel mTitleLabel;

		private List<KnapsackItem> mItemDatas;

		private UILabel mClickBlankTip;

		public ShowItemsController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			mGrid = mBehavior.GetGrid("Grid");
			preItem = mBehavior.GetCtrl("ComKnapsackItem");
			mTitleLabel = mBehavior.GetLabel("titleLabel");
			mCloseBtn = mBehavior.GetCtrl("close_zone");
			mClickBlankTip = mBehavior.GetLabel("tip_label");
			mClickBlankTip.text = LanguageManager.GetInstance().GetText("task_active_blank_label");
			UIEventListener.Get(mCloseBtn).onClick = OnClose;
		}


		public static ShowItemsController Create(GameObject parent, List<KnapsackItem> itemDatas, string title = "")
		{
			GameObject panelObj;
			if(parent == null)
			{
				// Without a parent the panel is created as its own object; with one, the prefab is
				// loaded and cloned under that parent.
				panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			}
			else
			{
				GameObject preItem = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
				panelObj = NGUITools.AddChild(parent, preItem);
			}
			ShowItemsController contr = BaseBehavior.GetControllerObj<ShowItemsController>(panelObj);
			contr.Init(itemDatas, title);
			return contr;
		}

		private void Init(List<KnapsackItem> itemDatas, string title)
		{
			// A null or empty title hides the title label.
			if(string.IsNullOrEmpty(title))
			{
				mTitleLabel.gameObject.SetActive(false);
			}
			else
			{
				mTitleLabel.text = title;
			}
			mItemDatas = itemDatas;
			RefreshRewards();
		}

		protected void RefreshRewards()
		{
			//构造
			for (int i = 0; i < mItemDatas.Count; i++)
			{
				// Each entry is cloned from the template under the grid.
				GameObject item = KnapsackItemController.Create(preItem, mGrid.gameObject, mItemDatas[i], false, false);
				KnapsackIconView icon = item.GetComponentInChildren<KnapsackIconView>();
				// Invokes the icon's "CreateEidolonEffect" by name with true.
				icon.CallMethod("CreateEidolonEffect", true);
				RefreshEquipStar(mItemDatas[i], item);
			}
			// Repositioning is requested once, after all entries are added.
			mGrid.repositionNow = true;
		}

		protected void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
		{
			KnapsackItemController contr = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);

			int equipType = item.GetItemType();
			// Only equipment types get stars, read from the hero equipment config for that type.
			if(GlobalConfig.GetInstance().IsEquipmentById(equipType))
			{
				HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(equipType);
				contr.RefreshEquipmentStar(config.GetStar(), "xx|");
			}
		}

		private void OnClose(GameObject go)
		{
			mRoot.End();
		}
	}
}
