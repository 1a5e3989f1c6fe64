/*
 * Configures the arena shop on top of BasicStore: a localized title, the arena store type, and the
 * two config keys from which the base constructor loads refresh hours and refresh prices. The
 * refresh reference time is read from SessionManager and written back to it, with Save called
 * right after the set. The shop counts as open when the condition of navigation entry 10011 is
 * fulfilled. Honor is the only currency shown in its header.
 */
using System.Collections.Generic;

namespace Base
{
    public class ArenaStore : BasicStore
    {
        public ArenaStore(): base()
        {

        }

        public override string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_arena_shop); 
            }
        }

        public override StoreType storeType
        {
            get 
            {
                return StoreType.ArenaStore;
            }
        }

        public override long preRefreshUnixTime
        {
            get
            {
                return SessionManager.GetInstance().GetArenaShopPreRefreshUnixTime();
            }
        }

        protected override string refreshTimeConfigKey
        {
            get 
            {
                // The BasicStore constructor reads this key through a virtual call before
                // ArenaStore's constructor body runs, so the override must return a constant
                // rather than depend on instance state.
                return "arenaShopInfoRefreshHours";
            }
        }

        protected override string refreshNeedCurrencyNumsConfigKey
        {
            get
            {
                return "honorOfRefreshArenaStore";
            }
        }

        public override string titleBgName
        {
            get { return "piaodai_jingjichang"; }
        }
        public override void SaveNoRefreshStartTime(long currentStartTime)
        {
            SessionManager.GetInstance().SetArenaShopPreRefreshUnixTime(currentStartTime);
            SessionManager.GetInstance().Save();
        }

        public override bool isShopOpened
        {
            get
            {
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10011); //配置的是竞技场ID；
                return GuideCondition.IsFulfil(data.conditionConfig, false);
            }
        }

        public override bool canShowAddBtn
        {
            get
            {
                return true;
            }
        }

        protected override List<int> showCurrencyType
        {
            get
            {
                // A new list is built on each call, but BasicStore.showCurrencyTypes caches the
                // first result for this instance.
                List<int> showCurrencyType = new List<int>();
                showCurrencyType.Add((int)CurrencyType.honor);
                return showCurrencyType;
            }
        }

    }

}
