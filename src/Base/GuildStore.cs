/*
 * The guild shop. The base constructor loads its refresh hours and devote prices from the society
 * config keys. Its refresh reference time is persisted through SessionManager with an immediate
 * Save. It is open only when a guild is loaded and that guild has the GuildShop sub-module open.
 * StoreController also checks actual membership before showing it, and devote is the only currency
 * shown.
 */
using System.Collections.Generic;

namespace Base
{
    public class GuildStore : BasicStore
    {
        public GuildStore()
            : base()
        {

        }

        public override string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_shop);
            }
        }

        public override StoreType storeType
        {
            get
            {
                return StoreType.GuildStore;
            }
        }

        public override long preRefreshUnixTime
        {
            get
            {
                return SessionManager.GetInstance().GetGuildShopPreRefreshUnixTime();
            }
        }

        protected override string refreshTimeConfigKey
        {
            get
            {
                return "societyShopInfoRefreshHours";
            }
        }

        protected override string refreshNeedCurrencyNumsConfigKey
        {
            get
            {
                return "devoteOfRefreshSocietyStore";
            }
        }

        public override void SaveNoRefreshStartTime(long currentStartTime)
        {
            SessionManager.GetInstance().SetGuildShopPreRefreshUnixTime(currentStartTime);
            SessionManager.GetInstance().Save();
        }

        public override string titleBgName
        {
            get { return "piaodai_gonghui"; }
        }

        public override bool isShopOpened
        {
            get
            {
                // && short-circuits, so HasOpenSubModule is not queried when no guild is loaded.
                return GuildManager.GetInstance().HasLoadGuild() && GuildManager.GetInstance().HasOpenSubModule(GuildSubModule.GuildShop);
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
                List<int> showCurrencyType = new List<int>();
                // Built fresh per call; BasicStore.showCurrencyTypes keeps the first list.
                showCurrencyType.Add((int)CurrencyType.devote);
                return showCurrencyType;
            }
        }
    }
}
