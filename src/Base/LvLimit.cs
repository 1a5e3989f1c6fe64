/*
 * Sets the level-limit state when the current level unlocks none of this type, or when the built
 * count has reached the unlocked count, e.g. 5 built of 5.
 */
namespace Base
{
	public class LvLimit : StateCondition
	{
		public LvLimit():base()
		{
		}

		public override void SetState ()
		{
            int curLvLimitSum = UnitManager.GetInstance().GetCurLvUnlockSum(mConfig);
            int buildSum = UnitManager.GetInstance().GetBuildedSumByType(mConfig.GetType());
            if((curLvLimitSum == 0)||(buildSum >= curLvLimitSum))
            {
                mBuildState = CanBuildState.lvLimit;
            }
		}

	}
}
