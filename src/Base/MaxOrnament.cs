/*
 * Ornament check: built state when there is no next unlock level (0) and the built count equals
 * the current unlocked count, e.g. 3 of 3.
 */
namespace Base
{
	public class MaxOrnament : StateCondition
	{
		public MaxOrnament()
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
