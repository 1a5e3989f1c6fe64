/*
 * Base for buildable shop entries: it stores a unit config and a build state, and its virtual
 * methods return empty text, level 0 or do nothing, so each subclass overrides only what it uses.
 */
namespace Base
{
	public class BaseShopBuild {
		protected CanBuildState mBuildState;
		protected UnitConfig mConfig;

		public BaseShopBuild ()
		{
		
		}

		public virtual void SetConfig (UnitConfig config)
		{
			this.mConfig = config;
		}

		public virtual void JudgeBuildState(){}

		public virtual CanBuildState GetBuildState()
		{
			return mBuildState;
		}

		public virtual UnitConfig GetConfig (){
			return mConfig;
		}

		public virtual string GetNumDetail (){
			return string.Empty;
		}

		public virtual string GetBtnName()
		{
			return string.Empty;
		}

		public virtual int GetNextUnlockLv (){
			return 0;
		}

		public virtual string GetBuildedText (){
			return string.Empty;
		}

		public virtual string GetLvLimitPR(){
			return string.Empty;
		}

		public virtual string GetVIPLimitPR(){
			return string.Empty;
		}

		public virtual void ConfirmBuild(SystemDelegate.VoidDelegate callback)
		{}
	}
}
