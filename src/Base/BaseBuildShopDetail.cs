/*
 * Holds a unit config and a button callback for a shop detail entry; the label and
 * number-visibility methods return empty text and false here, so subclasses supply real values.
 */
namespace Base
{
	public class BaseBuildShopDetail{
		protected UnitConfig mConfig;
		protected SystemDelegate.VoidDelegate mBtnDel;

		public BaseBuildShopDetail ()
		{
		}

		public UnitConfig GetConfig(){
			return mConfig;
		}

		public void  SetUnitConfig(UnitConfig config){
			this.mConfig = config;
		}

		public virtual string GetDetailBtnLab(){
			return string.Empty;
		}

		public virtual bool IsShowShopDetailNum(){
			return false;
		}

		public virtual void SetBtnDel(SystemDelegate.VoidDelegate del){
			this.mBtnDel = del;
		}

		public virtual SystemDelegate.VoidDelegate GetBtnDel(){
			return mBtnDel;
		}
	}
}
