/*
 * Drives the relic dispatch panel on top of DispatchBasePanelController. InitStart sets the title
 * key and building type, runs the base setup, then Init fills the command, building id and labels
 * from the current unit's cached extra JSON. After goods are collected, the response's production
 * fields are written back into that unit's extra data and the shown current count drops to zero.
 */
using UnityEngine;

namespace Base
{
	public class MacrotiaRelicPanelController : DispatchBasePanelController
	{
		private const string NO_EIDOLON_DISPATCH_TIME = "60:00";
		
		private const string MACROTIA_VIP_OPEN_LIST = "macrotiaRelicVipOpenList";
		
		private long endTime_;
		private float time_;
		
		public MacrotiaRelicPanelController (LSharpBehavior behavior)
		{
			this.behavior_ = behavior;
			InitStart(DispatchEidolonManager.GetInstance().GetPreMacrotia());
		}
		
		public override void InitStart(string str)
		{
			titleStr_ = "MacrotiaRelicPanel_title";
			// The type is the number's string form, "86106", set together with titleStr_ before
			// base.InitStart runs.
			buildType_ = 86106.ToString();
			base.InitStart (str);
			Init ();
		}
		
		private void Init ()
		{
			commnadNum_ = NetProtocol.ON_MACROTIA_GET_COIN;
			buildId_ = DispatchEidolonManager.GetInstance().GetCurUnitId();
			UnitController unit_controller = UnitViewManager.GetInstance().GetCurUnit();
			LoadDisInfoSuccess(unit_controller.GetUnitInfo().GetExtraJson());
			
			titleLab_.text = LanguageManager.GetInstance().GetText("MacrotiaRelicPanel_title") + UnitViewManager.GetInstance().GetCurUnit().GetUnitInfo().GetExtraName();
			SetPreNextActive();
		}
		
		public override void LoadDisInfoSuccess(JsonValue jsonData)
		{
			maxNumValue_ = DispatchEidolonManager.GetInstance().GetMacrotiaMaxProduceNum();
			maxNumLabel_.Refresh(maxNumValue_.ToString());
			CreateEidolonList(jsonData.Get("macrotiaRelicInfos"), MACROTIA_VIP_OPEN_LIST, DispatchEidolonManager.GetInstance().GetPreMacrotia());
			// These server values are scaled by 10000 and cut by integer division, so 25000 shows
			// as 2 and 9999 as 0; rate is treated the same way.
			curNumValue_ = jsonData.Get("currProduceChests").GetInt() / 10000;
			curNumValueLabel_.text = curNumValue_.ToString();
			int value = jsonData.Get("rate").GetInt() / 10000;
			curVateValueLabel_.Refresh(value.ToString());
		}
		
		public override void GetGoodsSuccess (JsonValue jsonData)
		{
			base.GetGoodsSuccess (jsonData);
			RefreshUnitExtra(jsonData);
			curNumValue_ = 0;
			curNumValueLabel_.text = curNumValue_.ToString();
		}
		
		private void RefreshUnitExtra(JsonValue jsonData)
		{
			UnitController unit_controller = UnitViewManager.GetInstance().GetCurUnit();
			JsonValue json = unit_controller.GetUnitInfo().GetExtraJson();
			// Writing the response fields into the unit's extra JSON means a later Init, which
			// reads GetExtraJson, shows the values after collection.
			json.Add("currProduction", jsonData.Get("currProduction").GetInt());
			json.Add("rate", jsonData.Get("rate").GetInt());
			json.Add("startTime", jsonData.Get("startTime").GetInt());
			unit_controller.SetUnitExtraInfo(json);
		}
	}
}
