/*
 * Ornament version of the state chain, using the ornament level and max checks around the normal
 * VIP limit. Its count text shows built over level-unlocked.
 */
namespace Base
{
	/// <summary>
	/// 建饰物
	/// </summary>
	public class ShopOrnamentUnit : BaseShopUnit
	{
		public ShopOrnamentUnit()
		{
	
			
		}

        


		public override void JudgeBuildState()
		{
            OrnamentLvLimit lvLimit = new OrnamentLvLimit();
            lvLimit.SetUnit(this);
            lvLimit.SetState();

            NormalUnitVipLimit vipLimit = new NormalUnitVipLimit();
            vipLimit.SetUnit(lvLimit);
            vipLimit.SetState();

            MaxOrnament max = new MaxOrnament();
            max.SetUnit(vipLimit);
            max.SetState();

            mBuildState = max.GetBuildState();
		}

		/// <summary>
		/// For example, two built with six unlocked at the current level gives "2/6".
		/// </summary>
		public override string GetNumDetail ()
		{
            int curLvSum = UnitManager.GetInstance().GetCurLvUnlockSum(mConfig);
            return  UnitManager.GetInstance().GetBuildedSumByType(mConfig.GetType())+"/"+curLvSum;
		}
	}
}
