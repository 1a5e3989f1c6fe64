/*
 * Sends put-on, take-off and auto-put-on requests for equipment and medals on the player's hero or
 * an eidolon, then updates the local managers and broadcasts refresh events when the server
 * answers. A caller sets role, id and callback with one Init method, then calls the matching
 * action method. All actions share these fields, so an instance serves one pending action at a
 * time. Put-on actions snapshot master levels into mMaster before sending and compare after
 * success to show a level-up tip. IsHero decides which response branch and events apply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base {

	public class HeroEquipmentPutOffAction {

		string mInfoId;
		private HeroInfoController infoC_;
		int mRoleId;
		private SystemDelegate.VoidDelegate mPutOnDel;
		private SystemDelegate.VoidDelegate mGetOffDel;
		private SystemDelegate.VoidDelegate mAutoPutOnDel;
		private HeroInfo mHeroInfo;
		private JsonValue mEquipArray;
		/// <summary>
		/// Set by PutOnEquipment and GetOffEquipment; SuccessGetOff reads it to choose between
		/// equipment and medal removal.
		/// </summary>
		bool isMedal_;

		/// <summary>
		/// Set through SetLastEquipedRole. RefreshBackPanel broadcasts for it when nonzero and then
		/// resets it to 0, so the broadcast fires once per set.
		/// </summary>
		private int mLastEquipedRole;

		public HeroEquipmentPutOffAction() {}

		/// <summary>
		/// Index 0 holds the advance level and index 1 the pithy level, taken before a request so
		/// ShowLevelUpMaster can compare after it.
		/// </summary>
		private int[] mMaster = new int[2];

		public void InitPutOnAction(string equipId, int roleId, SystemDelegate.VoidDelegate putOnDel) {
			mRoleId = roleId;
			mInfoId = equipId;
			mPutOnDel = putOnDel;
		}

		public void InitGetOffAction(string equipId, int roleId, SystemDelegate.VoidDelegate getOffDel) {
			mRoleId = roleId;
			mInfoId = equipId;
			mGetOffDel = getOffDel;
		}

		/// <summary>
		/// The list becomes the JSON array sent as "ids", and RefreshData reads the same array
		/// after success.
		/// </summary>
		public void InitAutoPutOnAction(List<string> equips, int roleId, SystemDelegate.VoidDelegate autoPutOnDel) {
			mRoleId = roleId;
			mAutoPutOnDel = autoPutOnDel;
			ConvertJsonArray(equips);
		}


		private void ConvertJsonArray(List<string> equips)
		{
			mEquipArray = JsonValue.Array();
			for (int i = 0; i < equips.Count; i ++)
			{
				mEquipArray.Add(equips [i]);
			}
		}

		/// <summary>
		/// For the hero only, this keeps the hero info from before the change. The success handlers
		/// use it as the old values in "refresh_hero_prop", so it must be called before sending.
		/// </summary>
		private void GetHeroinfo()
		{
			if (IsHero())
			{
				mHeroInfo = HeroManager.GetInstance().GetHeroInfo();
			}
		}

		public void GetMasterValue(int roleId)
		{
			mMaster[0] = HeroManager.GetInstance().GetHeroAdvanceLevel(roleId);
			mMaster[1] = HeroManager.GetInstance().GetHeroPithyLevel(roleId);
		}

		/// <summary>
		/// Collects only the masters whose level rose. With advance going from 2 to 3 and pithy
		/// staying at 1, masterList is {0: 3} and the tip shows. If neither level rose, nothing is
		/// shown, and a drop is ignored.
		/// </summary>
		public void ShowLevelUpMaster(int roleId, int befoAdvanceLevel, int befoHeroPithyLevel)
		{
			Dictionary<int, int> masterList = new Dictionary<int, int>();
			int afterAdvanceLevel = HeroManager.GetInstance().GetHeroAdvanceLevel(roleId);
			if (afterAdvanceLevel > befoAdvanceLevel)
			{
				masterList[0] = afterAdvanceLevel;
			}
			int afterHeroPithyLevel = HeroManager.GetInstance().GetHeroPithyLevel(roleId);
			if (afterHeroPithyLevel > befoHeroPithyLevel)
			{
				masterList[1] = afterHeroPithyLevel;
			}
			if (masterList.Count > 0)
			{
				ShowChange(masterList);
			}
		}

		private void ShowChange(Dictionary<int, int> masterList)
		{
			if (masterList.Count > 0)
			{
				MasterLevelTipController.Create(masterList);
			}
		}

		/// <summary>
		/// Uses the array built by InitAutoPutOnAction. If the array is empty, nothing is sent and
		/// no callback runs.
		/// </summary>
		public void AutoPutOnEquipments()
		{
			if (mEquipArray.GetLength() > 0)
			{
				GetMasterValue(mRoleId);
				GetHeroinfo();
				SocketNetCommand command = new SocketNetCommand(HeroManager.GetInstance(), NetProtocol.ON_AUTO_PUTONEQUIPMENT, SuccessAutoPutOn);
				command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
				command.AddField("charactorId", mRoleId);
				command.AddField("ids", mEquipArray);
				
				SocketManager.GetInstance().Send(command);
			}
		}

		public void AutoPutOnMedal()
		{
			if (mEquipArray.GetLength() > 0)
			{
				GetMasterValue(mRoleId);
				GetHeroinfo();
				// This medal variant uses the ornament protocol without gpId, but shares
				// SuccessAutoPutOn with AutoPutOnEquipments.
				SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_DRESS_ORNAMENT, new SystemDelegate.NetDelegate(SuccessAutoPutOn));
				command.AddField("ids", mEquipArray);
				command.AddField("charactorId", mRoleId);
				SocketManager.GetInstance().Send(command);
			}
		}
		
		/// <summary>
		/// RefreshData first marks the sent equipment as worn locally. The hero or eidolon branch
		/// then broadcasts old against new battle values, stores the new role data and puts on any
		/// medal or amulet in the response. After that come the callback, the master tip and the
		/// shared refresh events.
		/// </summary>
		private void SuccessAutoPutOn(JsonValue json)
		{
			RefreshData();
			if (IsHero())
			{
				EventNotificationCenter.GetInstance().Broadcast ("refresh_hero_prop",mHeroInfo.GetBattleJson (),new HeroInfo (json).GetBattleJson ());
				HeroInfo info = new HeroInfo(json);
				HeroManager.GetInstance().HeroInfoPropChange(info);

				HeroManager.GetInstance().InitHeroEquipData(json.Get("hero").Get("suit"));
				if (!json.Get("hero").Get("ornamentInfo").Get("medal").IsNull())
				{
					MedalInfo medalInfo = new MedalInfo();
					medalInfo.Init(json.Get("hero").Get("ornamentInfo").Get("medal"));
					MedalManager.GetInstance().PutOnMedal(medalInfo, mRoleId);
				}
				if (!json.Get("hero").Get("ornamentInfo").Get("amulet").IsNull())
				{
					MedalInfo medalInfo = new MedalInfo();
					medalInfo.Init(json.Get("hero").Get("ornamentInfo").Get("amulet"));
					MedalManager.GetInstance().PutOnMedal(medalInfo, mRoleId);
				}
			}
			else
			{
				EidolonInfo eidolonInfo = new EidolonInfo();
				eidolonInfo.Init(json.Get("eidolon"));
				// The old values are read from EidolonManager before ChangeEidolonInfo replaces
				// them; swapping these two steps would broadcast the new values as old.
				EventNotificationCenter.GetInstance().Broadcast ("refresh_hero_prop",EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID (mRoleId).GetBattleProp().GetPropJson(),eidolonInfo.GetBattleProp().GetPropJson());
				EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
				HeroManager.GetInstance().RefreshEidolonEquipData(json.Get("eidolon"));

				EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",eidolonInfo.GetEidolonID());
				if (!json.Get("eidolon").Get("ornamentInfo").Get("medal").IsNull())
				{
					MedalInfo medalInfo = new MedalInfo();
					medalInfo.Init(json.Get("eidolon").Get("ornamentInfo").Get("medal"));
					MedalManager.GetInstance().PutOnMedal(medalInfo, mRoleId);
				}
				if (!json.Get("eidolon").Get("ornamentInfo").Get("amulet").IsNull())
				{
					MedalInfo medalInfo = new MedalInfo();
					medalInfo.Init(json.Get("eidolon").Get("ornamentInfo").Get("amulet"));
					MedalManager.GetInstance().PutOnMedal(medalInfo, mRoleId);
				}
			}
			
			if (mAutoPutOnDel != null)
			{
				mAutoPutOnDel();
			}

			ShowLevelUpMaster(mRoleId, mMaster[0], mMaster[1]);
			EventNotificationCenter.GetInstance().Broadcast<bool>("equip_tip_change", IsHero());
			EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
		}

		/// <summary>
		/// Ids that GetHeroInfoById does not find are skipped, which covers medal ids sent by
		/// AutoPutOnMedal.
		/// </summary>
		private void RefreshData()
		{
			for (int i = 0; i < mEquipArray.GetLength(); i ++)
			{
				HeroEquipmentInfo equip = HeroManager.GetInstance().GetHeroInfoById(mEquipArray.Get(i).GetString());
				if (equip != null)
				{
					HeroManager.GetInstance().PutOnEquipment(equip, mRoleId);
				}
			}
		}

		public void SetLastEquipedRole(int val)
		{
			mLastEquipedRole = val;
		}

		/// <summary>
		/// Takes the hero and master snapshots, then sends. An equipment request includes
		/// fromCharactorId, the role that FindRoleByEquip reports as the current wearer. A medal
		/// request sends a one-element ids array.
		/// </summary>
		public void PutOnEquipment(bool isMedal = false) {
			isMedal_ = isMedal;
			GetHeroinfo();
			// masterLevel calc in SuccessPutOn
			GetMasterValue(mRoleId);
			if (!isMedal_)
			{
				HeroEquipmentInfo equip = HeroManager.GetInstance().GetHeroInfoById(mInfoId);
				
				SocketNetCommand command = new SocketNetCommand( HeroManager.GetInstance(), NetProtocol.ON_PUTON_EQUIPMENT, SuccessPutOn);
				command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
				command.AddField("charactorId", mRoleId);
				command.AddField("fromCharactorId", HeroManager.GetInstance().FindRoleByEquip (equip.GetId()));
				command.AddField("id", equip.GetId());
				SocketManager.GetInstance().Send(command);
			}
			else
			{
				MedalInfo medal = MedalManager.GetInstance().GetMedalInfoById(mInfoId);

				JsonValue ids = JsonValue.Array();
				ids.Add(medal.GetId());
				SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_DRESS_ORNAMENT, new SystemDelegate.NetDelegate(SuccessPutOn));
				command.AddField("ids", ids);
				command.AddField("charactorId", mRoleId);
				SocketManager.GetInstance().Send(command);
			}
		}
		
		/// <summary>
		/// Each of "hero", "eidolon" and "fromEidolon" in the response is handled on its own, so
		/// moving an item between two roles updates both. RefreshBackPanel is called in each
		/// branch, but it resets mLastEquipedRole after the first call, so its broadcast happens at
		/// most once.
		/// </summary>
		private void SuccessPutOn(JsonValue json) {
			if (!json.Get("hero").IsNull())
			{
				if (IsHero())
				{
					EventNotificationCenter.GetInstance().Broadcast ("refresh_hero_prop",mHeroInfo.GetBattleJson (),new HeroInfo (json).GetBattleJson ());
				}
				HeroInfo info = new HeroInfo(json);
				HeroManager.GetInstance().HeroInfoPropChange(info);
				RefreshBackPanel(mLastEquipedRole);
			}
			if (!json.Get("eidolon").IsNull())
			{
				EidolonInfo info = new EidolonInfo();
				info.Init(json.Get("eidolon"));
				// As in the other handlers, the old eidolon values are read before
				// ChangeEidolonInfo replaces them.
				EventNotificationCenter.GetInstance().Broadcast ("refresh_hero_prop",EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID (mRoleId).GetBattleProp().GetPropJson(),info.GetBattleProp().GetPropJson());
				EidolonManager.GetInstance().ChangeEidolonInfo(info);
				EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",info.GetEidolonID());
				RefreshBackPanel(mLastEquipedRole);
			}
			if (!json.Get("fromEidolon").IsNull())
			{
				EidolonInfo info = new EidolonInfo();
				info.Init(json.Get("fromEidolon"));
				EidolonManager.GetInstance().ChangeEidolonInfo(info);
				EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",info.GetEidolonID());
				RefreshBackPanel(mLastEquipedRole);
			}
			if(mPutOnDel != null) {
				mPutOnDel();
			}
			ShowLevelUpMaster(mRoleId, mMaster[0], mMaster[1]);

			EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
			EventNotificationCenter.GetInstance().Broadcast<bool>("equip_tip_change", IsHero());
			EventNotificationCenter.GetInstance().Broadcast<int>("hero_model_chang_equipment", mRoleId);
			EventNotificationCenter.GetInstance().Broadcast<string>("Equipment_panel_equipment_change",mInfoId);
		}
		
		/// <summary>
		/// The parameter hides the field of the same name; the last line resets the field itself.
		/// </summary>
		private void RefreshBackPanel(int mLastEquipedRole)
		{
			if( mLastEquipedRole != 0)
			{
				EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",mLastEquipedRole);
			}
			this.mLastEquipedRole = 0;
		}

		/// <summary>
		/// If the item is not found locally, it returns without sending. The request names the slot
		/// by category and role, not by item id.
		/// </summary>
		public void GetOffEquipment(bool isMedal = false) {
			UnityEngine.Debug.Log("----------------------GetOffEquipment");
			isMedal_ = isMedal;
			if (!isMedal_)
			{
				GetHeroinfo();
				HeroEquipmentInfo equip = HeroManager.GetInstance().GetHeroInfoById(mInfoId);
				if (equip == null)
				{
					return;
				}

				SocketNetCommand command = new SocketNetCommand(HeroManager.GetInstance(), NetProtocol.ON_GETOFF_EQUIPMENT, SuccessGetOff);
				command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
				command.AddField("category", equip.GetEquipmentCategroyInt());
				command.AddField("charactorId", mRoleId);
				SocketManager.GetInstance().Send(command);
			}
			else
			{
				GetHeroinfo();
				MedalInfo medal = MedalManager.GetInstance().GetMedalInfoById(mInfoId);
				if (medal == null)
				{
					return;
				}
				SocketNetCommand command = new SocketNetCommand(HeroManager.GetInstance(), NetProtocol.ON_PUT_OFF_ORNAMENT, SuccessGetOff);
				command.AddField("category", medal.GetCategroyInt());
				command.AddField("charactorId", mRoleId);
				SocketManager.GetInstance().Send(command);
			}
		}
		
		/// <summary>
		/// Updates the role data first, then removes the item locally with GetOffSuitEquipment or
		/// GetOffMedal by mInfoId. Unlike the put-on handlers, it shows no master tip.
		/// </summary>
		private void SuccessGetOff(JsonValue json)
		{
			HeroInfo heroInfo = null;
			EidolonInfo eidolonInfo = null;
			if (IsHero())
			{
				EventNotificationCenter.GetInstance().Broadcast ("refresh_hero_prop",mHeroInfo.GetBattleJson (),new HeroInfo (json).GetBattleJson ());
				heroInfo = new HeroInfo(json);
				HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
			}
			else
			{
				eidolonInfo = new EidolonInfo();
				eidolonInfo.Init(json.Get("eidolon"));
				EventNotificationCenter.GetInstance().Broadcast ("refresh_hero_prop",EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID (mRoleId).GetBattleProp().GetPropJson(),eidolonInfo.GetBattleProp().GetPropJson());
				EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
				EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",eidolonInfo.GetEidolonID());
			}
		
			if (!isMedal_)
			{
				HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(mInfoId);
				HeroManager.GetInstance().GetOffSuitEquipment(info, mRoleId);
			}
			else
			{
				MedalInfo info = MedalManager.GetInstance().GetMedalInfoById(mInfoId);
				MedalManager.GetInstance().GetOffMedal(info, mRoleId);
			}

			if (mGetOffDel != null)
			{
				mGetOffDel();
			}
	
			EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
			EventNotificationCenter.GetInstance().Broadcast<bool>("equip_tip_change", IsHero());
			EventNotificationCenter.GetInstance().Broadcast<int>("hero_model_chang_equipment", mRoleId);
			EventNotificationCenter.GetInstance().Broadcast<string>("Equipment_panel_equipment_change",mInfoId);
		}

		/// <summary>
		/// Compares the role with the player's hero charactor id; any other role is handled as an
		/// eidolon.
		/// </summary>
		private bool IsHero()
		{
			return mRoleId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
		}
	}
}
