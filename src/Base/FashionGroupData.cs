/*
 * Wraps one group config with helpers that tie it to the hero's collection. Each getter falls back
 * to an empty or zero value while the config is null. The collected count checks each member id
 * against the fashion info map and the owned list. GetOrderName combines the remaining count with
 * the order, and FashionGroupItem uses that result as its object name.
 */
using System;
using System.Collections.Generic;

namespace Base
{
    public class FashionGroupData
    {
        private FashionGroupConfig mConfig;
 
        public FashionGroupData()
        {
        }

        /// <summary>
        /// An unknown id leaves mConfig null, so the getters below return their empty fallbacks.
        /// </summary>
        public void RefreshData(int gruopId)
        {
            mConfig = FashionManager.GetInstance().GetGruopConfig(gruopId);
            if(mConfig == null)
            {
                return;
            }
        }

        public string GetGruopName()
        {
            if(mConfig != null)
            {
                return LanguageManager.GetInstance().GetText(mConfig.GetGroupName());
            }
            return string.Empty;
        }

        public Dictionary<string, string> GetBattleProp()
        {
            if(mConfig != null)
            {
                return mConfig.GetBattleProp().GetPropMap();
            }
            return new Dictionary<string, string>();
        }

        public List<int> GetGruopIds()
        {
            if(mConfig != null)
            {
                return mConfig.GetGroupInfo();
            }
            return new List<int>();
        }

        /// <summary>
        /// A member counts as collected if it is a key in the fashion info map or appears in the
        /// hero's owned list. For example, with group [1, 2, 3], info map keys {1} and owned list
        /// [3], the count is 2.
        /// </summary>
        public int GetCollectedCount()
        {
            var fashionInfoMap = FashionManager.GetInstance().GetFashionInfoMap();
            var ownFashions = HeroManager.GetInstance().GetHeroInfo().GetFashions();
            var ids = GetGruopIds();
            var cout = 0;
            for (int i=0;i<ids.Count;i++)
            {
                var id = ids[i];
                if(fashionInfoMap.ContainsKey(id) || ownFashions.Contains(id))
                {
                    cout++;
                }
            }
            return cout;
        }

        public int GetNeedCollectedCount()
        {
            var groupLength = GetGruopIds().Count;
            return groupLength - GetCollectedCount();
        }

        public bool IsCollectedFull()
        {
            return GetCollectedCount() >= GetGruopIds().Count;
        }

        public int GetOrder()
        {
            if(mConfig != null)
            {
                return mConfig.GetOrder();
            }
            return 0;
        }

        /// <summary>
        /// Combines the remaining count with the order plus 10. For example, 1 missing and order 3
        /// give "1_13"; the offset gives orders 0 to 89 a two-digit suffix.
        /// </summary>
        public string GetOrderName()
        {
            return GetNeedCollectedCount() + "_" + (GetOrder() + 10);
        }

        public void Clear()
        {
            mConfig = null;
        }
    }
}
