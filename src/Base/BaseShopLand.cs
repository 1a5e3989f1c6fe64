/*
 * Shop entry for opening land. JudgeBuildState passes the entry's state through a chain of
 * StateCondition objects, first a level check and then an already-opened check. ConfirmBuild asks
 * the server to open the land, then applies the reply to the land list, default buildings and
 * inventory before calling back.
 */
using System.Collections.Generic;

namespace Base
{
	public class BaseShopLand : BaseShopBuild {
		private SystemDelegate.VoidDelegate mCallBack;

		public BaseShopLand ()
		{
	
		}

		public override void SetConfig(UnitConfig config)
		{
			mConfig = config;
		}

		/// <summary>
		/// Each condition starts from the state of the object it wraps, and a condition that does
		/// not match keeps that state, so the later check wins: a land already opened reads builded
		/// even when the hero level is below the unlock level.
		/// </summary>
		public override void JudgeBuildState(){
			LandLvLimit lvLimit = new LandLvLimit ();
			lvLimit.SetUnit (this);
			lvLimit.SetState ();

			LandBuilded builded = new LandBuilded ();
			builded.SetUnit (lvLimit);
			builded.SetState ();

			this.mBuildState = builded.GetBuildState ();
		}

		public override string GetBtnName()
		{
			return LanguageManager.GetInstance().GetText("Unit_Land_OpenLand_Btn");
		}
			

		public override int GetNextUnlockLv (){
			return mConfig.GetInitUnLockLevel ();
		}

		public override string GetBuildedText (){
			return LanguageManager.GetInstance().GetText("Unit_Land_OpenedLand_Btn");
		}
			

		public override string GetVIPLimitPR(){
			return LanguageManager.GetInstance().GetText("unit_shop_vip_need");
		}

		public override string GetLvLimitPR(){
			return LanguageManager.GetInstance().GetText("Unit_Shop_Detail_limitPR");
		}

		public override void ConfirmBuild(SystemDelegate.VoidDelegate callback){
			SocketNetCommand OpenLand = new SocketNetCommand(UnitViewManager.GetInstance(), 21006, SuccessOpenLand);
			OpenLand.AddField("gpId",PlayerInfo.GetInstance ().GetGpId ());  
			OpenLand.AddField("landId",mConfig.GetType());  
			SocketManager.GetInstance().Send(OpenLand);

			// Only one callback is kept; calling again before the reply arrives replaces the
			// earlier one, and SuccessOpenLand runs it only after the reply has been applied.
			this.mCallBack = callback;
		}

		private void SuccessOpenLand(JsonValue jsonData){
			UnitViewManager.GetInstance ().AddLand (mConfig.GetType ());

			for (int i = 0; i < jsonData.Get ("homeBuildings").GetLength (); i++) {
				UnitInfo unitData = new UnitInfo (jsonData.Get ("homeBuildings").Get (i));
				UnitViewManager.GetInstance ().OpenLandCreateDefaultUnit (unitData);
			}

			RewardInfo rewardInfo = new RewardInfo (jsonData);
			foreach (KnapsackItem item in rewardInfo.GetCostItems()) {
				KnapsackManager.GetInstance ().Refresh (item);
			}

			if (this.mCallBack != null) {
				this.mCallBack ();
			}
		}
	}

	public class LandBuilded:StateCondition{
		public LandBuilded ()
		{
	
		}

		public override void SetState ()
		{
			List<string> landList = UnitManager.GetInstance ().GetLandData ();
			if (landList.Contains (mConfig.GetLandType ())) {
				mBuildState = CanBuildState.builded;
			}
		}	
	}

	public class LandLvLimit:StateCondition{
		public LandLvLimit ()
		{
		
		}

		public override void SetState()
		{
			int unlockLv = mConfig.GetInitUnLockLevel ();
			int curLv = HeroManager.GetInstance ().GetLevel ();
			if(curLv < unlockLv){			
				mBuildState = CanBuildState.lvLimit;
			}
		}
	}
}
