/*
 * Holds the price rules shared by store rows. A subclass fills mCostCurrencyNum, mCurrencyType and
 * mDiscountedVal in InitBase; mIsDiscount decides whether a discount applies, GetResultValue picks
 * the price to charge, IsCurrencyEnough compares it with the player's stock of that currency item,
 * and the colour helpers turn the price into a coloured label string.
 */
namespace Base
{
	    public abstract class GiftStoreItemBaseController
    {
		protected LSharpBehavior mBehavior;

		protected const string UN_ENOUGH_COLOR = "ff0000";
		protected const string ENOUGH_COLOR = "60FF00FF";
		
		/// <summary>
		/// 折扣之后的价格
		/// </summary>
		protected int mDiscountedVal;
		protected int mCostCurrencyNum;

		protected int mCurrencyType;
		protected int mEventId;

		protected DiscountStoreController mDiscVarControl;

		/// <summary>
		/// 是否打折
		/// </summary>
		protected bool mIsDiscount
		{
			// True only when a positive discounted value differs from the cost: cost 100 with 80
			// is discounted, with 100 or with 0 it is not.
			get
			{
				if(mDiscountedVal != mCostCurrencyNum && mDiscountedVal > 0)
				{
					return true;
				}
				return false;
			}
		}

		protected abstract void InitBase();


		public GiftStoreItemBaseController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
		}

		protected virtual int GetResultValue()
		{
			if(mIsDiscount)
			{
				return mDiscountedVal;
			}
			return mCostCurrencyNum;
		}
		
		protected bool IsCurrencyEnough()
		{
			// Equal amounts count as enough: a price of 80 with 80 held passes.
			return GetResultValue() <= KnapsackManager.GetInstance().GetItemNum(mCurrencyType);
		}
		
		protected string GetResultColorValue()
		{
			string colorStr = ENOUGH_COLOR;
			if(!IsCurrencyEnough())
			{
				colorStr = UN_ENOUGH_COLOR;
			}
			return GuildCommonFunc.GetColorString("" + GetResultValue(), colorStr, true);

		}
		
		/// <summary>
		/// Shows the undiscounted cost but colours it by whether the charged price is affordable.
		/// </summary>
		protected string GetOriColorValue()
		{
			string colorStr = ENOUGH_COLOR;
			if(!IsCurrencyEnough())
			{
				colorStr = UN_ENOUGH_COLOR;
			}
			return GuildCommonFunc.GetColorString("" + mCostCurrencyNum, colorStr, true);
		}

		/// <summary>
		/// Rows that draw their own cost override this; the content controller calls it on every
		/// row after a purchase.
		/// </summary>
		public virtual void RefreshCostInfo()
		{
			
		}
	}
}
