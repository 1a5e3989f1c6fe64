/*
 * A build-state step that wraps another entry, copies its config and state in SetUnit, and lets
 * SetState change that state.
 */
namespace Base
{
	public class StateCondition:BaseShopBuild
	{
		protected BaseShopBuild mUnit;
		public StateCondition ()
		{
		
		}

		public void SetUnit(BaseShopBuild unit){
			mUnit = unit;
			mConfig = mUnit.GetConfig ();
			mBuildState = mUnit.GetBuildState ();
		}

		public virtual void SetState ()
		{
		}

		public override CanBuildState GetBuildState ()
		{
			return mBuildState;
		}
	}
}
