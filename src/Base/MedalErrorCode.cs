/*
 * Maps server status codes from failed medal requests to text keys and shows the translated text
 * as a short tip. The medal panels pass OnFail as the failure handler of their socket commands.
 */
using System.Collections.Generic;
namespace Base
{
    public class MedalErrorCode
    {
        /// <summary>
        /// Each entry maps a status code to a language key; a code needs an entry here to produce a
        /// tip.
        /// </summary>
        private static Dictionary<int, string> mErrorCode = new Dictionary<int, string>()
        {
            {9201, "unknown_ornament_category"}, //未知勋章类别

            {9202, "ornament_category_no_exist"}, //勋章类别不存在
            {9203, "ornament_piece_no_exist"}, //道具不存在
            {9204, "ornament_no_exist"}, //勋章不存在
            {9205, "ornament_category_can_not_equip"}, //该类别勋章不允许装备
            {9206, "ornament_category_no_fit"}, //类别不符合

            {9207, "ornament_piece_can_not_be_pillage"}, //碎片不能被掠夺
            {9208, "ornament_piece_pillage_count_no_enough"}, //掠夺碎片数量不足
            {9209, "ornaments_time_can_not_pillage"}, //当前时间勋章不能被掠夺

            {9210, "ornament_pillage_num_max"}, //掠夺队列达到上限
            {9211, "ornament_star_max"}, //星级到达上限
            {9212, "ornament_num_not_enough"}, //数量不足
            {9213, "ornament_category_can_not_advance"}, //该类别勋章不能突破

            {9214, "ornament_level_max"}, //勋章等级到达上限
            {9215, "ornament_material_has_fushion"}, //材料已融合，不能重生
            {9216, "ornament_material_not_exist"}, //材料不存在

            {9217, "init_ornament_can_not_reborn"}, //默认勋章不能重生
            {9218, "not_ornament_piece_can_not_pillage"}, //值不是道具的ID
            {9219, "ornament_is_lock"}, //勋章被锁定，不能重生
        };

        /// <summary>
        /// Reads the status from the "sc" field. A code missing from the table shows nothing; a
        /// known code shows the translated text for its key.
        /// </summary>
        public static void OnFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();

            if (mErrorCode.ContainsKey(sc))
            {
                string key = mErrorCode[sc];

                if (key != null)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(key), true);
                }
            }
        }
    }
}
