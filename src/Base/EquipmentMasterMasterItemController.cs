/*
 * Lists the extra stat bonuses granted at one master level of a given MasterType. refreshMaster
 * dispatches to one of three builders. Each builder clears the grid and writes the level into a
 * localized title. For a level above zero whose config is found, it then adds one prop row per
 * entry of that config's extra props from the mBasePropItem template and makes the UIGrid
 * reposition.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{		
	public class EquipmentMasterMasterItemController
	{
		LSharpBehavior mBehavior;
		
		UILabel mTitle;
		
		GameObject mBasePropItem;
		
		GameObject mGrid;

		public EquipmentMasterMasterItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mBasePropItem = mBehavior.GetCtrl("EquipmentTip_BasePropItem_Obj");
			mGrid = mBehavior.GetCtrl("masker_body_obj");
			mTitle = mBehavior.GetLabel("mask_title");
		}
		public void refreshMaster(MasterType type, int level)
		{
			if (type == MasterType.Instensive)
			{
				RefreshInstensive(level);
			}
			else if (type == MasterType.pithy)
			{
				RefreshPithy(level);
			}
			else
			{
				RefreshEnchant(level);
			}
		}

		private void RefreshInstensive(int level)
		{
			BJUtility.PurgeChildren(this.mGrid, false, false);
			
			mTitle.text = string.Format(LanguageManager.GetInstance().GetText("StrengthenMaster_level_til"),level);
			// Level 0 leaves the title showing over an empty grid.
			if (level == 0)
			{
				return;
			}
			HeroEquipmentAdvanceConfig hConfig = HeroManager.GetInstance().GetHeroEquipmentAdvance(level);
			if(hConfig != null)
			{
				foreach (KeyValuePair<string, string> prop in hConfig.GetExtraProp().GetPropMap())
				{
					HeroBasePropItemController.Create(mBasePropItem,mGrid,prop.Key, prop.Value,string.Empty);
				}
				
				// Makes the UIGrid lay out the newly created rows.
				mGrid.GetComponent<UIGrid>().repositionNow = true;
			}
		}
		
		private void RefreshPithy(int level)
		{
			BJUtility.PurgeChildren(this.mGrid, false, false);
			mTitle.text = string.Format(LanguageManager.GetInstance().GetText("EquipmentTip_starMaster_til"),level);

			if (level == 0)
			{
				return;
			}
			
			HeroEquipmentPithyConfig hConfig = HeroManager.GetInstance().GetHeroEquipmentPithy(level);
			if(hConfig != null)
			{
				foreach (KeyValuePair<string,string>prop in hConfig.GetExtraProp().GetPropMap())
				{
					HeroBasePropItemController.Create(mBasePropItem,mGrid,prop.Key, prop.Value,string.Empty);
				}
				
				mGrid.GetComponent<UIGrid>().repositionNow = true;
			}
		}
		
		private void RefreshEnchant(int level)
		{
			mTitle.text = string.Format(LanguageManager.GetInstance().GetText("EnchantMaster_level_til"),level);
			
			BJUtility.PurgeChildren(this.mGrid, false, false);
			
			if (level == 0)
			{
				return;
			}
			
			HeroEquipmentEnchantConfig hConfig = HeroManager.GetInstance().GetHeroEquipmentEnchant(level);
			if(hConfig != null)
			{
				foreach (KeyValuePair<string, string> prop in hConfig.GetExtraProp().GetPropMap())
				{
					HeroBasePropItemController.Create(mBasePropItem,mGrid,prop.Key, prop.Value,string.Empty);
				}
				
				mGrid.GetComponent<UIGrid>().repositionNow = true;
			}
			
		}
		
		public void SetActive(bool active)
			{
				mBehavior.gameObject.SetActive(active);
			}
			
		public void SetPosition(int x, int y)
		{
			// Places the item at whole-number local coordinates with z set to 0.
			mBehavior.gameObject.transform.localPosition = new Vector3(x, y, 0);
		}
	}

}
