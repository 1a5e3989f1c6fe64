/*
 * Sets the built state only when there is no next unlock level (0) and the built count equals the
 * current unlocked count, e.g. 4 of 4.
 */
namespace Base
{
	public class MaxBuild : StateCondition
	{
		public MaxBuild():base()
		{
		}

		public override void SetState ()
		{
            int curLvUnlockSum = UnitManager.GetInstance().GetCurLvUnlockSum(mConfig);
            int buildSum = UnitManager.GetInstance().GetBuildedSumByType(mConfig.GetType());
            int nextLvLvSum = UnitManager.GetInstance().GetNexeUnlockLv(mConfig);
            if(nextLvLvSum == 0 && buildSum == curLvUnlockSum)
            {
                mBuildState = CanBuildState.builded;
            }
		}
	}
}
