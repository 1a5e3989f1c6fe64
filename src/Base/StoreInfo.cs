/*
 * Holds one store's listing parsed from a server JSON reply: how many refreshes were used, the
 * time left until the next refresh, and the item list. Init stamps the local time when it parses
 * the data. shouldRefresh compares that stamp plus the remaining time with the current time.
 */
using System.Collections.Generic;

namespace Base
{
    public class StoreInfo
    {
        private List<StoreItemInfo> mStoreItemInfos;
        private int mRefreshedCount;
        private int mRefreshRemainTime;
        private int mGetDataTime;
       
        public StoreInfo(JsonValue jsonValue)
        {
            Init(jsonValue);
        }

        public void Init(JsonValue jsonValue)
        {
            mRefreshedCount = GuildCommonFunc.GetIntFromJson("refreshStoreCount", jsonValue);
            mRefreshRemainTime = GuildCommonFunc.GetIntFromJson("refreshTime", jsonValue);
            JsonValue data = jsonValue.Get("data");
            // Without a data array, Init returns before replacing the list or the stamp.
            // storeItemInfos then keeps its old value, which is null on the first parse, and
            // shouldRefresh uses the old stamp, which is 0 at first.
            if (data == null || data.IsNull() || !data.IsArray())
            {
                return;
            }
            int iDataCnt = data.GetLength();
            // Each successful parse replaces the list, so repeated Init calls do not append.
            mStoreItemInfos = new List<StoreItemInfo>();
            for (int i = 0; i < iDataCnt; ++i)
            {
                mStoreItemInfos.Add(new StoreItemInfo(data.Get(i)));
            }
            mGetDataTime = (int)GameManager.GetInstance().GetCurrentTime();
        }
        public List<StoreItemInfo> storeItemInfos
        {
            get
            {
                return this.mStoreItemInfos;
            }
        }
        public int refreshedCount
        {
            get
            {
                return mRefreshedCount;
            }
        }
        public int refreshRemainTime
        {
            get
            {
                return mRefreshRemainTime;
            }
        }
        public bool shouldRefresh
        {
            get
            {
                // Example: stamp 1000 and remaining 300 make this true once the current time
                // reaches 1300.
                return (mGetDataTime + mRefreshRemainTime) <= (int)GameManager.GetInstance().GetCurrentTime();
            }
        }
    }
}
