/*
 * Holds one store entry parsed from server JSON: the entry id, item type, count, price, currency
 * type and bought flag. It also keeps an ordered list of extra integer properties from the
 * optional data object. The parameterless constructor leaves every field at its default. GetItemId
 * maps equipment and fashion types to a real equipment id through HeroManager and returns every
 * other type unchanged. Neither constructor sets mStoreType or mEventId, so both start at -1.
 */
using System.Collections.Generic;
namespace Base
{
    public class StoreItemInfo
    {
        protected int mId = 0;
        protected int mType = 0;
        protected int mNum = 0;
        protected int mCurrency = 0;
        protected int mCurrencyType = 0;
        protected int mIsBuy = 0;
        protected int mStoreType = -1;//所属类型
        protected int mEventId = -1;
        protected List<KeyValuePair<string, int>> additioinProp = new List<KeyValuePair<string, int>>();
       
        public StoreItemInfo()
        {

        }
        public StoreItemInfo(object json)
        {
            // The argument must be a JsonValue; any other type makes the cast throw
            // InvalidCastException.
            JsonValue value = (JsonValue)json;
            mId = value.Get("id").GetInt();
            mType = value.Get("type").GetInt();
            mNum = value.Get("num").GetInt();
            mCurrency = value.Get("currency").GetInt();
            mCurrencyType = value.Get("currencyType").GetInt();
            mIsBuy = value.Get("isBuy").GetInt();
            // Each property of "data" becomes one entry: its name and its value.
            if(!value.Get("data").IsNull())
            {
                JsonValue data = value.Get("data");
                string[] keys = data.GetKeys();
                for (int index = 0; index < keys.Length; index++)
                {
                    // Every value is read as an int, and entries keep the order that GetKeys
                    // returns.
                    additioinProp.Add(new KeyValuePair<string, int>(keys[index], data.Get(keys[index]).GetInt()));
                }
            }

        }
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
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(mType) || KnapsackManager.GetInstance().IsFashionKnapsack(mType))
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
        /// <summary>
        /// StoreItemController sets 1 here after a successful buy.
        /// </summary>
        public void SetIsBuy(int isBuy)
        {
            mIsBuy = isBuy;
        }
        public List<KeyValuePair<string, int>> GetAdditonProp()
        {
            return additioinProp;
        }
    }
}
