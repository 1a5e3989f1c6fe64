/*
 * The default shop. It keeps the base title and content type and reads its refresh hours and
 * prices from its config keys. Its refresh reference time is stored through SessionManager's
 * no-prompted-time setter, followed by Save. It is open when the condition of navigation entry
 * 10027 is fulfilled, and it shows gold and coupon.
 */
using System.Collections.Generic;

namespace Base
{
    public class NormalStore : BasicStore
    {
        public NormalStore() : base()
        {
        }
 
        public override long preRefreshUnixTime
        {
            get
            {
                return SessionManager.GetInstance().GetNoPromptedInitTime();
            }
        }

        protected override string refreshTimeConfigKey
        {
            get
            {
                return "shopInfoRefreshHours";
            }
        }

        protected override string refreshNeedCurrencyNumsConfigKey
        {
            get
            {
                return "moneyOfRefreshStore";
            }
        }

        public override void SaveNoRefreshStartTime(long currentStartTime)
        {
            SessionManager.GetInstance().SetNoPromptedInitTime(currentStartTime);
            // Save right after the set keeps the stored reference time from being lost if the
            // session is not saved elsewhere.
            SessionManager.GetInstance().Save();
        }

        public override string titleBgName
        {
            get { return "piaodai_mogu"; }
        }

        public override bool isShopOpened
        {
            get
            {
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10027); //配置的是一般商城主界面ID；
                return GuideCondition.IsFulfil(data.conditionConfig, false);
            }
        }

        protected override List<int> showCurrencyType
        {
            get
            {
                // The list order, gold then coupon, is the order passed on to
                // CurrencyShowController.
                List<int> showCurrencyType = new List<int>();
                showCurrencyType.Add((int)CurrencyType.gold);
                showCurrencyType.Add((int)CurrencyType.coupon);
                return showCurrencyType;
            }
        }
    }

}
