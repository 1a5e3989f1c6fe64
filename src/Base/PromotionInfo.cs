/*
 * Exposes a promotion's title, IAP string and goods type through read-only getters.
 */
namespace Base
{
    public class PromotionInfo
    {
        private string mPromotionTitle;
        private string mPromotionIap;
        private int mGoodType;

        public string GetPromotionTitle()
        {
            return mPromotionTitle;
        }

        public string GetPromotionIap()
        {
            return mPromotionIap;
        }

        public int GetGoodType()
        {
            return mGoodType;
        }
    }
}
