/*
 * Ornament level limit: locked when the current level unlocks none, or when the built count has
 * reached the unlocked count, e.g. 6 of 6.
 */
namespace Base
{
	public class OrnamentLvLimit : StateCondition
	{
		public OrnamentLvLimit()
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
