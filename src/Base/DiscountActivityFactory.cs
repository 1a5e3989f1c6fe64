/*
 * Turns an activity event's numeric value into discount badges and discounted prices. Each public
 * Create method reads the event through CalculateDiscount, GetDiscountStr or CalculateDiscountVal,
 * then hands the result to one of the badge controllers, which clear the parent before adding
 * their own object. Label logic reads the value as tenths of a multiplier and price logic reads it
 * as a percentage, so an event value of 120 gives 12 for the labels and 1.2x for prices.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 活动打折工具
    /// </summary>
    public class DisCountActivityFactory
    {
        // 活动折扣率 例如 120 代表 1.2倍
        public const float DISCOUNT_RATE = 100.0f;

        private static DisCountActivityFactory instance_;

        public DisCountActivityFactory()
        {
 
        }

        /// <summary>
        /// Creates the shared instance on the first call and returns that same instance on every
        /// later call.
        /// </summary>
        public static DisCountActivityFactory GetInstance()
        {
            if (instance_ == null)
            {
                instance_ = new DisCountActivityFactory();
            }

            return instance_;
        }

        /// <summary>
        /// 生成Banner 标记
        /// </summary>
        public void CreateBannerMark(GameObject parent,int eventId)
        {
            string discountStr = GetDiscountStr(eventId);

            // GetDiscountStr returns string.Empty for a missing event or a neutral rate, and in
            // that case no banner is created.
            if (discountStr == string.Empty)
            {
                return;
            }


            DiscountBannerController.Create(parent, discountStr);

        }

        /// <summary>
        ///  创建 角标折扣
        /// </summary>
        public void CreateCornerValMark(GameObject parent, int eventId)
        {
            string discountStr = GetDiscountStr(eventId);

            if (discountStr == string.Empty)
            {
                return;
            }


            DisCountCorner.Create(parent, discountStr);
        }

            /// <summary>
            /// 创建折扣X倍
            /// </summary>
        public void CreateDiscountRate(GameObject parent, int eventId)
        {
            // 计算折扣
            float quotiety = CalculateDiscount(eventId);

            // A quotiety of 0 (no event) or of 10 or less (no increase, or a reduction) gets no
            // multiplier badge; only values above 10 get past this check.
            if (quotiety <= 10 || quotiety == 0)
            {
                return;
            }

            // The fraction is kept, so a quotiety of 15 (1.5x) is shown as 1.5, as in the banner.
            DiscountXValController.Create(parent, quotiety / 10);

        }

        /// <summary>
        /// 创建 只有单个值折扣 没有label
        /// </summary>
        /// <param name="val"></param>
        public int CreateDiscountOnlyVal(GameObject parent, int  eventId, int delLine,int val)
        {
            int disVal = CalculateDiscountVal(eventId, val);

            // Equal values mean there is no event or the rate is 100, so no badge is created; the
            // same value is returned either way.
            if (disVal != val)
            {
                DiscountValController  onlyVal =  DiscountValController.CreateOnlyVal(parent);
                onlyVal.RefreshOnlyVal(delLine, disVal); 
            }

            return disVal;
        }


        /// <summary>
        /// 创建商店 单独价格带图标
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="eventId"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public int CreateDiscountStoreVal(GameObject parent, int eventId, int delLine, int val, int typeIcon)
        {
            int disVal = CalculateDiscountVal(eventId, val);

            if (disVal != val)
            {
                DiscountStoreController store = DiscountStoreController.CreateOnlyVal(parent);
                store.RefreshOnlyVal(delLine, disVal, typeIcon);
            }

            return disVal;
        }

        public DiscountStoreController CreateDiscountStoreValObj(GameObject parent, int eventId, int delLine, int val, int typeIcon)
        {
            int disVal = CalculateDiscountVal(eventId, val);
            DiscountStoreController store = null;
            // store stays null when the price is unchanged, so callers must check the result for
            // null before using it.
            if (disVal != val)
            {
                store = DiscountStoreController.CreateOnlyVal(parent);
                store.RefreshOnlyVal(delLine, disVal, typeIcon);
            }

            return store;
        }





        /// <summary>
        /// 计算折扣
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public static float CalculateDiscount(int eventId)
        {
            ActivityEventData eventData = ActivityDataManager.instance.GetDataByEventId(eventId);

            // 没有活动
            if (eventData == null)
            {
                return  0.0f;
            }

            // float.Parse throws if the event value is not a number. Dividing by 10 gives the
            // quotiety used by the labels: a value of 80 gives 8, and 200 gives 20.
            float value = float.Parse(eventData.value);

            // 计算百分比
            float quotiety = value / 10.0f;

            return quotiety;
        }

        /// <summary>
        /// 折扣生成字符串
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public static string GetDiscountStr(int eventId)
        {
            string disCountStr = string.Empty;

            float quotiety = CalculateDiscount(eventId);


            // 不打折
            if (quotiety == 10 || quotiety == 0)
            {
                return disCountStr;
            }

            // 大于10是倍数
            if (quotiety > 10)
            {
                // Exactly 20 (value 200) uses the localized double text; any other multiplier is
                // shown as quotiety/10, so 15 becomes "1.5" followed by the times text.
                if (quotiety == 20)
                {
                    disCountStr = LanguageManager.GetInstance().GetText("discount_double") + LanguageManager.GetInstance().GetText("discount_times");
                }
                else
                {
                    disCountStr = (quotiety / 10).ToString() + LanguageManager.GetInstance().GetText("discount_times");
                }
            }
            else
            {
                // Below 10 the rate is a reduction and is shown as the quotiety itself, so a value
                // of 80 gives "8" followed by the disCount_desc text.
                disCountStr = quotiety.ToString() + LanguageManager.GetInstance().GetText("disCount_desc");
            }


            return disCountStr;
        }



        /// <summary>
        /// Scales an integer amount by the event value read as a percentage and truncates toward
        /// zero; with no event the amount is returned unchanged.
        /// </summary>
        public static int CalculateDiscountVal(int eventId,int val)
        {
            ActivityEventData eventData = ActivityDataManager.instance.GetDataByEventId(eventId);

            // 没有活动
            if (eventData == null)
            {
                return val;
            }

            float value = float.Parse(eventData.value);

            // 计算百分比
            value = value /100.0f;
            // Example: value 80 and val 99 give 0.8 * 99 = 79.2, which is cast to 79; value 150
            // and val 3 give 4.5, which is cast to 4.
            float disVal = value * val;

            int intVal = (int)disVal;
            return intVal;
        }

    }
}
