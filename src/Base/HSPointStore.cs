/*
 * A store with its own content layout, StoreContentType.hstory, and hstcurrency as its only
 * currency. Both config keys are empty, so the base constructor loads no refresh hours or prices,
 * and SaveNoRefreshStartTime does nothing. It is open when navigation entry 10002 is missing or
 * its condition is fulfilled, and it hides the add button.
 */
using System.Collections.Generic;

namespace Base
{
    public class HSPointStore : BasicStore
    {
        public HSPointStore() : base()
        {
        }

        public override string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_hs_store_shop);
            }
        }

        public override StoreType storeType
        {
            get
            {
                return StoreType.HStoryStore;
            }
        }

        public override StoreContentType storeContentType
        {
            get
            {
                return StoreContentType.hstory;
            }
        }

        public override long preRefreshUnixTime
        {
            get
            {
                return SessionManager.GetInstance().GetGuildShopPreRefreshUnixTime();   // 不用刷新
            }
        }

        protected override string refreshTimeConfigKey
        {
            get
            {
                // An empty key makes the BasicStore constructor skip loading both refresh arrays
                // for this store.
                return string.Empty;
            }
        }

        protected override string refreshNeedCurrencyNumsConfigKey
        {
            get
            {
                return string.Empty;
            }
        }

        public override string titleBgName
        {
            get { return "piaodai_ygyj"; }
        }

        public override void SaveNoRefreshStartTime(long currentStartTime)
        {
        }

        public override bool isShopOpened
        {
            get
            {
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10002); //配置的是话术商店ID；
                // A missing navigation entry counts as open here. ArenaStore and NormalStore read
                // the entry's condition without this check.
                if (data == null)
                {
                    return true;
                }
                return GuideCondition.IsFulfil(data.conditionConfig, false);
            }
        }

        public override bool canShowAddBtn
        {
            get
            {
                // false keeps the add button hidden for this store.
                return false;
            }
        }

        protected override List<int> showCurrencyType
        {
            get
            {
                List<int> showCurrencyType = new List<int>();
                showCurrencyType.Add((int)CurrencyType.hstcurrency);
                return showCurrencyType;
            }
        }

    }

}
