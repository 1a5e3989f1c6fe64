/*
 * Shop entry for an ordinary building; unlike land, ConfirmBuild adds the unit through
 * UnitViewManager locally and calls back at once, with no server request.
 */
namespace Base
{
	public class BaseShopUnit : BaseShopBuild {
	
		public BaseShopUnit ()
		{
	
		}

		public override void SetConfig (UnitConfig config)
		{
			this.mConfig = config;
		}

		public override CanBuildState GetBuildState()
		{
			return mBuildState;
		}

		public override string GetBtnName()
		{
			return LanguageManager.GetInstance().GetText("Unit_Shop_Detail_BuildBtn");
		}

		/// <summary>
		/// The unlock level comes from UnitManager for this config, whereas land reads it straight
		/// from the config.
		/// </summary>
		public override int GetNextUnlockLv (){
			return UnitManager.GetInstance().GetNexeUnlockLv (mConfig);
		}

		public override string GetBuildedText (){
			return LanguageManager.GetInstance().GetText("build_item_builded_label");
		}

		public override string GetLvLimitPR(){
			return LanguageManager.GetInstance().GetText("Unit_Shop_Detail_limitPR");
		}

		public override string GetVIPLimitPR(){
			return LanguageManager.GetInstance().GetText("unit_shop_vip_need");
		}

		public override void ConfirmBuild(SystemDelegate.VoidDelegate callback){
			UnitViewManager.GetInstance ().AddUnit (mConfig.GetType ());
			if (callback != null) {
				callback ();
			}
		}

		public override string GetNumDetail (){
			int count = UnitManager.GetInstance().GetCurLvUnlockSum(mConfig);
			// Built count over the count allowed at the current level, e.g. 2 built of 5 allowed
			// gives "2/5".
			return UnitManager	.GetInstance().GetBuildedSumByType(mConfig.GetType()) + "/" + count;
		}
	}
}
