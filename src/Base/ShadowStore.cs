/*
 * Describes the shadow-island shop to the shared store framework by overriding BasicStore's hooks.
 * These give a localized title, its store type, the config keys for its refresh interval and
 * refresh cost, and a title ribbon sprite. The previous refresh time is read from SessionManager
 * and written back to it. SaveNoRefreshStartTime saves the session right after setting that time,
 * so the value is persisted at once. The shop counts as open once the Shadow navigation condition
 * is met. It shows only the coin balance and never offers an add-currency button.
 */
using System.Collections.Generic;

namespace Base
{
    public class ShadowStore : BasicStore
    {
        public ShadowStore()
        {

        }

        public override string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString(StoreString.GetInstance().store_title_shadow_shop);
            }
        }
        public override StoreType storeType
        {
            get { return StoreType.ShadowStore; }
        }

        public override long preRefreshUnixTime
        {
            get { return SessionManager.GetInstance().GetshadowShopPreRefreshUnixTime(); }
        }
        protected override string refreshTimeConfigKey
        {
            get { return "shadowIslandShopInfoRefreshHours"; }
        }
        protected override string refreshNeedCurrencyNumsConfigKey
        {
            get { return "scoreOfRefreshShadowIslandShop"; }
        }
        public override string titleBgName { get { return "piaodai_jingjichang"; } }
        public override void SaveNoRefreshStartTime(long currentStartTime)
        {
            SessionManager.GetInstance().SetshadowShopPreRefreshUnixTime(currentStartTime);
            SessionManager.GetInstance().Save();
        }

        public override bool isShopOpened
        {
            get
            {
                NavigationStepData navStep = NavigationDataManager.instance.GetNavPathConfig(NavigationId.Shadow);
                return GuideCondition.IsFulfil(navStep.conditionConfig, false);
            }
        }
        public override bool canShowAddBtn
        {
            get { return false; }
        }
        protected override List<int> showCurrencyType
        {
            get {
                // A new list is built on every read, so a caller that changes it does not affect
                // later reads.
                List<int> vShowCurrencyType = new List<int>();
                vShowCurrencyType.Add((int)MaterialController.MaterialId.COIN);
                return vShowCurrencyType;
            }
        }
    }
}
