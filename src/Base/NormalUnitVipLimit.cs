/*
 * Sets the VIP lock when every VIP-unlocked slot is built and the player's VIP is below the next
 * unlock level, e.g. VIP 2, next 3, 2 of 2.
 */
namespace Base
{
	public class NormalUnitVipLimit : StateCondition
	{
		public NormalUnitVipLimit():base()
		{
		}

		public override void SetState()
		{
			int vip = PlayerInfo.GetInstance().GetVipLevel();
            int unlockVip = UnitManager.GetInstance().GetNextUnlockVipLv(mConfig);
            int vipSum = UnitManager.GetInstance().GetBuildedSumByType(mConfig.GetType());
            int curSum = UnitManager.GetInstance().GetCurVipLvUnlockSum(mConfig);
			if((vipSum == curSum)&&(vip < unlockVip))
			{
				mBuildState = CanBuildState.VIPLock;
			}

		}

	}
}
