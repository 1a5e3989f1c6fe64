/*
 * Shows the detail popup for a single warehouse item on top of ItemShowBaseController, with a left
 * button, a sell button and a use button. Create instantiates the prefab at GUI_PATH, attaches the
 * behavior by class name and calls Init. Init runs Refresh, which fills the texts and picks the
 * left button's title from the item's type. Callers then place or relabel the buttons through the
 * Set methods and assign the public Action fields. Each of those Actions fires with mItemId when
 * its button is clicked.
 */
using UnityEngine;
using System;

namespace Base
{
	public class ItemShowWarehouse : ItemShowBaseController
	{
		private GameObject iconBg;
		public System.Action<int> actDebrisItem;
		public System.Action<int> actSummonItem;
		public System.Action<int> actAdvanceItem;
		/// <summary>
		/// Third button, built with the sell title text and kept hidden until
		/// SetUseBtnActivity(true) is called.
		/// </summary>
		private GuildStandConfirmBtnController mUseController;

		public ItemShowWarehouse(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitStart();
		}

		public static ItemShowWarehouse Create(int itemId, bool isUsedByHeroStroy = false)
		{
			GameObject controlObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			// The controller registered here under the class name is fetched back on the next
			// line, and its Init is the one that runs.
			BaseBehavior.Create(controlObj, "Base.ItemShowWarehouse");	
			ItemShowWarehouse obj = BaseBehavior.GetControllerObj<ItemShowWarehouse>(controlObj);	
			obj.Init(itemId, isUsedByHeroStroy);
			return obj;
		}


		protected override void InitStart()
		{
			base.InitStart();
			// All three buttons are hidden right after construction, so callers must show the ones
			// they need.
			mLeftBtnController = new GuildStandConfirmBtnController(mBehavior , WarehouseString.GetInstance().warehouse_title_putintobag , new SystemDelegate.VoidDelegate(OnLeftBtnClick ) , "1");
			mLeftBtnController.btnObj.SetActive(false);

			mSellController = new GuildStandConfirmBtnController(mBehavior , WarehouseString.GetInstance().warehouse_title_sell , new SystemDelegate.VoidDelegate(OnSellClick ) , "2");
			mSellController.btnObj.SetActive(false);

			mUseController = new GuildStandConfirmBtnController(mBehavior , WarehouseString.GetInstance().warehouse_title_sell , new SystemDelegate.VoidDelegate(OnUseClick ) , "3");
			mUseController.btnObj.SetActive(false);
			iconBg = mBehavior.GetCtrl("guild_standitemiconbg_sprite");
	
		}

		public override void Init(int itemId, bool isUsedByHeroStroy = false)
		{
			Refresh(itemId, isUsedByHeroStroy);
			// Stars are hidden only here after Refresh, so calling Refresh on its own leaves
			// starIcon as it was.
			starIcon.SetActive(false);
		}

		public void Refresh(int itemId, bool isUsedByHeroStroy = false)
		{
			if(mIntroduce != null)
			{
				mIntroduce.text = string.Format(LanguageManager.GetInstance().GetText("guild_item_introduce_label"));
			}

			mItemId = itemId;		
			OnShowTempAndWarehouse(isUsedByHeroStroy);

			// Potions and honor items get the use title, equipment and any id with a medal config
			// get the get-ways title, and everything else gets the literal key buy_gain;
			// OnLeftBtnClick later dispatches on whichever key is set here.
			if(GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.ExpPotion ||
			   GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.PpPotion ||
			   GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.HonorItem)
			{
				mLeftBtnController.RefreshTitle(WarehouseString.GetInstance().warehouse_title_use, true);
			}
			else if(GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.Equipment || 
			        MedalManager.GetInstance().GetMedalConfigById(itemId) != null)
			{
				mLeftBtnController.RefreshTitle(WarehouseString.GetInstance().warehouse_title_getways, true);
			}
			else
			{
				mLeftBtnController.RefreshTitle("buy_gain", true);
			}

			if(GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.Equipment)
			{
				// Only hidden for equipment, and nothing in this class turns it back on, so a
				// later refresh with a non-equipment id keeps it hidden.
				iconBg.SetActive(false);
			}

			mDesc.text = KnapsackManager.GetInstance().GetItemDesc(mItemId);
			mDesc2.text = KnapsackManager.GetInstance().GetItemDescTwo(mItemId);

			mBuyNums.gameObject.SetActive(false);
		}

		/// <summary>
		/// Same steps as Refresh, except the head icon is resized to 128 by 128 and the left
		/// button's title is left unchanged.
		/// </summary>
		public void RefreshInfo(int itemId, bool isUsedByHeroStroy = false)
		{
			if(mIntroduce != null)
			{
				mIntroduce.text = string.Format(LanguageManager.GetInstance().GetText("guild_item_introduce_label"));
			}
			
			mItemId = itemId;		
			OnShowTempAndWarehouse(isUsedByHeroStroy);

			mItemHeadInfoController.RefreshItemIconSize(128, 128);
			
			if(GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.Equipment)
			{
				iconBg.SetActive(false);
			}

			mDesc.text = KnapsackManager.GetInstance().GetItemDesc(mItemId);
			mDesc2.text = KnapsackManager.GetInstance().GetItemDescTwo(mItemId);
			
			mBuyNums.gameObject.SetActive(false);

		}
		public void Show(bool  isShow = true)
		{
			mBehavior.gameObject.SetActive(isShow);
		}

		public void SetLeftBtnActivity(bool isShow)
		{
			// Shown puts the left and sell buttons side by side at x 475 and 737. Hidden moves the
			// left button far off to x -1500 and puts the sell button at 606, midway between 475
			// and 737.
			if(isShow)
			{
				mLeftBtnController.btnObj.transform.localPosition = new Vector3(475,-349,0);
				mSellController.btnObj.transform.localPosition = new Vector3(737,-349,0);
			}
			else
			{
				mLeftBtnController.btnObj.transform.localPosition = new Vector3(-1500,0,0);
				mSellController.btnObj.transform.localPosition = new Vector3(606,-349,0);
			}
		}

		public void SetUseBtnActivity(bool isShow)
		{
			mUseController.btnObj.SetActive(isShow);
		}

		public void SetLeftBtnLab(string titlekey)
		{
			mLeftBtnController.RefreshTitle(titlekey,true);
		}

		public void SetSellBtnLab(string titlekey)
		{
			mSellController.RefreshTitle(titlekey,true);
		}

		public void SetUseBtnLab(string titlekey)
		{
			mUseController.RefreshTitle(titlekey,true);
		}

		/// <summary>
		/// The use button fires actDebrisItem, the same callback the left button uses under the
		/// equip_debris_btn_lab key.
		/// </summary>
		private void OnUseClick()
		{
			if(actDebrisItem != null)
			{
				actDebrisItem(mItemId);
			}
		}

		private void OnSellClick()
		{
			if(actSell != null)
			{
				actSell(mItemId);
			}
		}

		private void OnLeftBtnClick()
		{
			// Dispatch is by string equality on the title key. A key with no branch, such as
			// buy_gain, makes the click do nothing, and each branch also does nothing when its
			// Action is unset.
			if(mLeftBtnController.titleKey.Equals(WarehouseString.GetInstance().warehouse_title_use))
			{
				  if(actUseItem != null)
				{
					actUseItem(mItemId);
				}
			}
			else if(mLeftBtnController.titleKey.Equals(WarehouseString.GetInstance().warehouse_title_getways))
			{
				if(actObtainItem != null)
				{
					actObtainItem(mItemId);
				}
			}
			else if(mLeftBtnController.titleKey.Equals("equip_debris_btn_lab"))
			{
				if(actDebrisItem != null)
				{
					actDebrisItem(mItemId);
				}
			}
			else if( mLeftBtnController.titleKey.Equals(WarehouseString.GetInstance().warehouse_title_summon) )
			{
				if(actSummonItem != null)
				{
					actSummonItem(mItemId);
				}
			}
			else if(mLeftBtnController.titleKey.Equals(WarehouseString.GetInstance().warehouse_title_advance))
			{
				if(actAdvanceItem != null)
				{
					actAdvanceItem(mItemId);
				}
			}
		}

	}
}
