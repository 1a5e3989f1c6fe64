/*
 * Drives one row of the equip-change list. Init takes an id and an isMedal flag and fills an icon,
 * a name colour, a level badge, up to two stat lines and a "worn by" message from either the hero
 * equipment data or the medal data. The owner must also call SetTargetRoleId and SetCallBack. A
 * click on the up button then sends a put-on request through HeroEquipmentPutOffAction. The local
 * manager records are updated, and the owner's callback runs, only inside that request's
 * completion delegate. OnUp reads mEquipId and isMedal_, which Init stores, so Init must run
 * before the button does anything useful.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	public class EquipmentListItemController
	{
		/// <summary>
		/// Public because the list panel renames this row's GameObject through it.
		/// </summary>
		public LSharpBehavior mBehavior;
		
		/// <summary>
		/// Joined with each stat key to form the language key for that stat's title, so a key K is
		/// looked up as "battle_prop_K".
		/// </summary>
		const string PROP_NAME = "battle_prop_";
		
		GameObject mEquipKnapsack;
		UILabel mLevel;
		UILabel mPopertyTil;
		UILabel mPopertyLab;
		UILabel mPopertyTil1;
		UILabel mPopertyLab1;
		GameObject mAlreadyObj;
		GameObject mUpBtn;
		UILabel mUpBtnLab;
		UILabel mMessageLab;
		UILabel mNameLab;
		
		string mEquipId;
		int mTargetRoleId;
		/// <summary>
		/// Wearer reported by FindRoleByEquip. Init treats 0 as unworn, shows 1 and 2 with the
		/// player's name, and looks up any other value as an eidolon id. OnUp passes it on to the
		/// action as the last equipped role.
		/// </summary>
		int mEquipedRole = -1;
		
		SystemDelegate.VoidDelegate mCallBack;
		
		bool mIsEquiped = false;
		
		public EquipmentListItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			
			// Widgets are resolved once here, and every later Init call reuses them.
			InitModel();
		}
		
		void InitModel()
		{
			mEquipKnapsack = mBehavior.GetCtrl("item_icon");
			mLevel = mBehavior.GetLabel ("item_level_lab");
			mPopertyTil = mBehavior.GetLabel ("item_poperty_til");
			mPopertyLab = mBehavior.GetLabel ("item_poperty_val");
			mPopertyTil1 = mBehavior.GetLabel ("item_poperty_til_1");
			mPopertyLab1 = mBehavior.GetLabel ("item_poperty_val_1");
			mAlreadyObj = mBehavior.GetCtrl ("aldeay_spr");
			mUpBtn = mBehavior.GetCtrl ("up_btn");
			mUpBtnLab = mBehavior.GetLabel ("up_btn_lab");
			mMessageLab = mBehavior.GetLabel ("message");
			
			mUpBtnLab.text = LanguageManager.GetInstance().GetText("hero_equipment_tip_putBtn");
			
			// OnUp ignores clicks until SetTargetRoleId has given it a positive role id.
			UIEventListener.Get (mUpBtn).onClick = OnUp;
		}
		/// <summary>
		/// Set by Init and read again by OnUp to choose between the equipment calls and the medal
		/// calls.
		/// </summary>
		bool isMedal_= false;
		public void Init(string idStr, bool isMedal)
		{
			isMedal_ = isMedal;
			mEquipId = idStr;

			// Both branches take the same steps on different managers. The equipment badge shows
			// GetStep while the medal badge shows GetLevel, and only the medal branch snaps the
			// icon position.
			if (!isMedal)
			{
				HeroEquipmentInfo config = HeroManager.GetInstance().GetHeroInfoById(idStr);
				KnapsackItem item = KnapsackItem.Create(config.GetEquipmentId(), 1, 0);
				KnapsackItemController box = BaseBehavior.GetControllerObj<KnapsackItemController>(mEquipKnapsack);
				box.Refresh(item, false, false);
				
				
				KnapsackIconView knapsackIcon = mEquipKnapsack.GetComponentInChildren<KnapsackIconView>();
				if(knapsackIcon != null)
				{
					knapsackIcon.RefreshSize(146, 146);
				}
				
				box.RefreshEquipmentStarById (config.GetStar (), config.GetId ());
				// The name label is found by its child name inside the icon prefab.
				mNameLab=mEquipKnapsack.transform.Find ("knapsack_item_name_lab").gameObject.GetComponent<UILabel> ();
				
				WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab, config.GetEquipmentId());
				
				// The badge shows only for a step above zero. Otherwise it is hidden so that a
				// value from an earlier Init call does not stay visible.
				if (config.GetStep() > 0)
				{
					mLevel.gameObject.SetActive(true);
					mLevel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), config.GetStep());
				}
				else
				{
					mLevel.gameObject.SetActive(false);
				}
				
				mEquipedRole = HeroManager.GetInstance().FindRoleByEquip(idStr);
				
				EquipmentBLL bllconfig = new EquipmentBLL();
				bllconfig.RefreshData(config);
				
				// index counts the filled stat slots, and only the first two entries of
				// GetBasicProp are shown. With three entries, the first fills
				// mPopertyTil/mPopertyLab, the second fills the "1" pair and the third reaches
				// break. With fewer than two entries, the second pair keeps its previous text.
				int index = 0;
				foreach (KeyValuePair<string, string> prop in bllconfig.GetBasicProp())
				{
					if (index == 0)
					{
						mPopertyTil.text = LanguageManager.GetInstance().GetText(PROP_NAME + prop.Key);
						// Rate-type stats are formatted by PropValToRate. Any other stat shows its
						// raw value with a leading plus, so "120" becomes "+120".
						if (BattleProp.IsShowRate(prop.Key))
						{
							mPopertyLab.text = BattleProp.PropValToRate(prop.Value);
						}
						else
						{
							mPopertyLab.text = "+" + prop.Value;
						}
						
						index ++;
					}
					else if (index == 1)
					{
						mPopertyTil1.text = LanguageManager.GetInstance().GetText(PROP_NAME + prop.Key);
						if (BattleProp.IsShowRate(prop.Key))
						{
							mPopertyLab1.text = BattleProp.PropValToRate(prop.Value);
						}
						else
						{
							mPopertyLab1.text = "+" + prop.Value;
						}
						index ++;
					}
					else
					{
						break;
					}	
				}	
			}
			else
			{
				MedalInfo config = MedalManager.GetInstance().GetMedalInfoById(idStr);
				KnapsackItem item = KnapsackItem.Create(config.GetMedalId(), 1, 0);
				KnapsackItemController box = BaseBehavior.GetControllerObj<KnapsackItemController>(mEquipKnapsack);
				box.Refresh(item, false, false);


				// The (int) casts truncate toward zero, so an x of 10.6 becomes 10 and -3.4
				// becomes -3, and z is forced to 0.
				mEquipKnapsack.transform.localPosition = new Vector3 ((int)mEquipKnapsack.transform.localPosition.x, (int)mEquipKnapsack.transform.localPosition.y, 0);
				
				KnapsackIconView knapsackIcon = mEquipKnapsack.GetComponentInChildren<KnapsackIconView>();
				if(knapsackIcon != null)
				{
					knapsackIcon.RefreshSize(146, 146);
				}
				
				box.RefreshEquipmentStarById (config.GetStar (), config.GetId ());
				mNameLab=mEquipKnapsack.transform.Find ("knapsack_item_name_lab").gameObject.GetComponent<UILabel> ();
				
				WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab, config.GetMedalId());
				
				if (config.GetLevel() > 0)
				{
					mLevel.gameObject.SetActive(true);
					mLevel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), config.GetLevel());
				}
				else
				{
					mLevel.gameObject.SetActive(false);
				}
				
				mEquipedRole = MedalManager.GetInstance().FindRoleByEquip(idStr);
				
				EquipmentBLL bllconfig = new EquipmentBLL();
				// Loads the medal's stats so that GetBasicProp below yields them through the same
				// two-slot fill as the equipment branch.
				bllconfig.RefreshMedalDate(config);
				
				int index = 0;
				foreach (KeyValuePair<string, string> prop in bllconfig.GetBasicProp())
				{
					if (index == 0)
					{
						mPopertyTil.text = LanguageManager.GetInstance().GetText(PROP_NAME + prop.Key);
						if (BattleProp.IsShowRate(prop.Key))
						{
							mPopertyLab.text = BattleProp.PropValToRate(prop.Value);
						}
						else
						{
							mPopertyLab.text = "+" + prop.Value;
						}
						
						index ++;
					}
					else if (index == 1)
					{
						mPopertyTil1.text = LanguageManager.GetInstance().GetText(PROP_NAME + prop.Key);
						if (BattleProp.IsShowRate(prop.Key))
						{
							mPopertyLab1.text = BattleProp.PropValToRate(prop.Value);
						}
						else
						{
							mPopertyLab1.text = "+" + prop.Value;
						}
						index ++;
					}
					else
					{
						break;
					}	
				}	
			}
			
			// mEquipedRole starts at -1, but both branches overwrite it, so only the manager's
			// answer decides this; 0 means no wearer.
			mIsEquiped = (mEquipedRole != 0);
			
			if (mIsEquiped == false)
			{
				mUpBtn.SetActive(true);
				mAlreadyObj.SetActive (false);
				
				mMessageLab.text = string.Empty;	
			}
			else
			{
				// The button and the marker end in the same state either way; only the message
				// text differs.
				mUpBtn.SetActive(true);
				mAlreadyObj.SetActive (false);
				string roleName= string.Empty;
				string nickName = string.Empty;
				if (mEquipedRole == 1 || mEquipedRole == 2)
				{
					nickName = PlayerInfo.GetInstance().GetName();
				}
				else
				{
					roleName = EidolonManager.GetInstance().GetEidolonConfig(mEquipedRole).GetNickName();
					nickName = LanguageManager.GetInstance().GetText(roleName);
				}
				
				// The wearer's display name is inserted into the localized "already equipped"
				// template.
				mMessageLab.text = string.Format(LanguageManager.GetInstance().GetText("equip_already_equip"), nickName);
			}	
		}
		
		public void SetCallBack(SystemDelegate.VoidDelegate callBack)
		{
			mCallBack = callBack;
		}
		
		public void SetTargetRoleId(int roleId)
		{
			mTargetRoleId = roleId;
		}
		
		void OnUp(GameObject go)
		{
			// Without a positive target role there is nowhere to put the item, so the click is
			// ignored.
			if (mTargetRoleId <= 0)
			{
				return;
			}
			
			HeroEquipmentPutOffAction action = new HeroEquipmentPutOffAction();
			// This delegate runs when the action completes. It records the new owner in the
			// matching manager first and then calls the owner's callback, so the callback already
			// sees the updated ownership.
			action.InitPutOnAction(mEquipId, mTargetRoleId, delegate()
			{
				if (false == isMedal_)
				{
					HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(mEquipId);
					HeroManager.GetInstance().PutOnEquipment(info, mTargetRoleId);
				}
				else
				{
					MedalInfo info = MedalManager.GetInstance().GetMedalInfoById(mEquipId);
					MedalManager.GetInstance().PutOnMedal(info, mTargetRoleId);
				}

				if (mCallBack != null)
				{
					mCallBack();
				}
			});
			
			if (GuideManager.Instance.IsGuiding())
			{
				GuideDataManager.mJumpOut= true;
			}
			
			// Set before PutOnEquipment, which starts the request. The value is the wearer Init
			// found, and may be 0.
			action.SetLastEquipedRole(mEquipedRole);
			action.PutOnEquipment(isMedal_);
		}
	}
}
