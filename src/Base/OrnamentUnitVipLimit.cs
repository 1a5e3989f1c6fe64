/*
 * Ornament VIP lock: set when the built count equals the VIP-unlocked count and the player's VIP
 * is below the next unlock VIP level.
 */
namespace Base
{
	public class OrnamentUnitVipLimit : StateCondition
	{
		public OrnamentUnitVipLimit():base()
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
