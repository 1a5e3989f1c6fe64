/*
 * Holds the language keys for store text in a lazily created singleton; each readonly field's
 * value equals its own name, except store_title_hs_store_shop. Discard clears the instance, so the
 * next GetInstance builds a new one.
 */
namespace Base
{
    public class StoreString
    {
        private static StoreString instance_ = null;
        public readonly string store_tip_get_item_info_fail = "store_tip_get_item_info_fail";
        public readonly string store_title_tomorrow_refesh_time = "store_title_tomorrow_refesh_time";
        public readonly string store_title_arena_shop = "store_title_arena_shop";
        public readonly string store_title_hs_store_shop = "store_title_hspoint_shop_shop";
        public readonly string store_title_shadow_shop = "store_title_shadow_shop";
        public readonly string store_tip_honor_not_enough = "store_tip_honor_not_enough";
        public readonly string store_title_addition = "store_title_addition";
        private StoreString() { }

        public static StoreString GetInstance()
        {
            if (instance_ == null)
                instance_ = new StoreString();

            return instance_;
        }

        public void Discard()
        {
            instance_ = null;
        }
    }
}
