/*
 * Abstract data holder for one gift-bag entry. Subclasses fill the protected fields and supply a
 * name and an icon; the getters expose these values to callers. Only the purchase flag can be
 * changed from outside, through SetIsBuy. GetItemId translates equipment-knapsack types into real
 * hero equipment ids.
 */
using System.Collections.Generic;

namespace Base
{
    public abstract  class GiftStoreItemInfo
    {
        protected int mId;
        protected int mType;
        protected int mNum;
        protected int mCurrency;
        protected int mCurrencyType;
        protected int mIsBuy;
        protected int mDiscCurrency;
        public abstract string GetItemName();
        public abstract string GetGiftBagIconName();

        

        /// <summary>
        /// Stays -1, as does mEventId, unless a subclass assigns it.
        /// </summary>
        protected int mStoreType = -1;

        protected int mEventId = -1;

        //礼包里固定的英雄属性
        protected List<KeyValuePair<string, int>> additioinProp = new List<KeyValuePair<string, int>>();

     

        protected List<KnapsackItem> mItems = new List<KnapsackItem>();

        public GiftStoreItemInfo()
        { }

        /// <summary>
        /// This constructor does nothing with its argument; any parsing of json is left to
        /// subclasses.
        /// </summary>
        public GiftStoreItemInfo(object json)
        { }

        public int GetEventId()
        {
            return mEventId;
        }

        public int GetStoreType()
        {
            return mStoreType;
        }

        public int GetId() 
        {
            return mId;
        }

        public int GetItemId()
        {
            // Types that belong to the equipment knapsack are translated through HeroManager;
            // every other type is returned unchanged.
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(mType))
            {
                return HeroManager.GetInstance().GetRealHeroEquipmentId(mType);
            }

            return mType;
        }

        public int GetNum()
        {
            return mNum;
        }

        public int GetCurrency()
        {
            return mCurrency;
        }

        public int GetCurrencyType()
        {
            return mCurrencyType;
        }

        public int GetIsBuy()
        {
            return mIsBuy;
        }

        public void SetIsBuy(int isBuy)
        {
            mIsBuy = isBuy;
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made by a caller alter this entry;
        /// GetItems behaves the same way.
        /// </summary>
        public List<KeyValuePair<string, int>> GetAdditonProp()
        {
            return additioinProp;
        }

        public List<KnapsackItem> GetItems()
        {
            return mItems;
        }

        public int GetDicCurrency()
        {
            return mDiscCurrency;
        }

    }

}
