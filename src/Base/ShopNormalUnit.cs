/*
 * Judges a normal unit's build state by chaining conditions, each handed the previous through
 * SetUnit: level limit, then VIP limit, then max built. The final condition's state becomes this
 * unit's state.
 */
using UnityEngine;

namespace Base
{
	/// <summary>
	/// 建住宅，工厂
	/// </summary>
	public class ShopNormalUnit : BaseShopUnit
	{
		public ShopNormalUnit()
		{

		}

        public override void JudgeBuildState()
        {
            LvLimit lvLimit = new LvLimit();
            lvLimit.SetUnit(this);
            lvLimit.SetState();

            NormalUnitVipLimit vipLimit = new NormalUnitVipLimit();
            vipLimit.SetUnit(lvLimit);
            vipLimit.SetState();

            MaxBuild max = new MaxBuild();
            max.SetUnit(vipLimit);
            max.SetState();

            mBuildState = max.GetBuildState();
        }

	}
}
