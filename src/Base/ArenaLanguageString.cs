/*
 * Supplies arena, eidolon and honor localization keys as readonly instance fields, each holding
 * its own field name as its value, through a lazily created singleton. Callers pass these fields
 * to text lookups instead of repeating string literals. Discard clears the cached instance, so the
 * next GetInstance call builds a new one.
 */
namespace Base
{
    public class ArenaLanguageString
    {

        /// <summary>
        /// Each value must match the key in the language data exactly; because value and field name
        /// are the same, renaming one without the other changes which text is looked up.
        /// </summary>
        public readonly string arena_null_key = "arena_null_key";
        public readonly string arena_main_title = "arena_main_title";                       //大标题
        public readonly string arena_main_combatpower = "arena_main_combatpower";           //战斗力
        public readonly string arena_main_rank = "arena_main_rank";                         //排名
        public readonly string arena_main_operate_reward = "arena_main_operate_reward";     //排名奖励
        public readonly string arena_main_operate_rank = "arena_main_operate_rank";         //英雄榜
        public readonly string arena_main_operate_record = "arena_main_operate_record";     //挑战记录
        public readonly string arena_main_operate_lucky = "arena_main_operate_lucky";     //幸运英雄榜
        public readonly string arena_main_embattle = "arena_main_embattle";                 //设置出战阵容
        public readonly string arena_main_buycount = "arena_main_buycount";                 //购买挑战次数文本
        public readonly string arena_main_recovertime = "arena_main_recovertime";           //恢复挑战次数文本(原CD)
        public readonly string arena_main_refresh = "arena_main_refresh";                   //刷新按钮文本
        public readonly string arena_main_opponent_rank = "arena_main_opponent_rank";       //对手排名文本
        public readonly string arena_main_opponent_combatpower = "arena_main_opponent_combatpower";  //对手战斗力
        public readonly string arena_main_opponent_fightbtn = "arena_main_opponent_fightbtn";        //挑战按钮文本
        public readonly string arena_reward_title = "arena_reward_title";                   //市场大标题
        public readonly string arena_reward_ranknow = "arena_reward_ranknow";               //市场当前排名
        public readonly string arena_reward_ranktop = "arena_reward_ranktop";               //市场历史排名
        public readonly string arena_reward_keeprank = "arena_reward_keeprank";             //市场保持排名截至时间
        public readonly string arena_reward_rankrule = "arena_reward_rankrule";             //市场排名规则
        public readonly string arena_reward_rank = "arena_reward_rank";                     //市场预期奖励标题
        public readonly string arena_rank_title = "arena_rank_title";                       //排行榜大标题
        public readonly string arena_rank_ranknow = "arena_rank_ranknow";                   //排行榜当前排名
        public readonly string arena_rank_ranktop = "arena_rank_ranktop";                   //排行榜历史排名
        public readonly string arena_record_title = "arena_record_title";                   //挑战记录大标题
        public readonly string arena_record_time_sec = "arena_record_time_sec";             //挑战记录时间单位秒
        public readonly string arena_record_time_min = "arena_record_time_min";             //挑战记录时间单位分
        public readonly string arena_record_time_hour = "arena_record_time_hour";           //挑战记录时间单位小时
        public readonly string arena_record_time_day = "arena_record_time_day";             //挑战记录时间单位天
        //战魂   
        public readonly string arena_label = "arena_label";
        public readonly string eidolon_main_in_label = "eidolon_main_in_label";//只消耗体力，无CD
        public readonly string arena_main_hint_label = "arena_main_hint_label";//只消耗体力，无CD
        public readonly string eidolon_explain_desc_label = "eidolon_explain_desc_label";//规则说明
		public readonly string battle_of_honor = "battle_of_honor";//荣誉之名

        /// <summary>
        /// A private constructor leaves GetInstance as the only way to get an instance.
        /// </summary>
        private ArenaLanguageString()
        {

        }

        /// <summary>
        /// The instance is created on the first call, and every later call returns the same object
        /// until Discard runs.
        /// </summary>
        public static ArenaLanguageString GetInstance()
        {
            if (instance_ == null)
            {
                instance_ = new ArenaLanguageString();
            }
            return instance_;
        }

        /// <summary>
        /// Only the static reference is cleared; an instance a caller already holds keeps working
        /// and still returns the same key strings.
        /// </summary>
        public void Discard()
        {
            instance_ = null;
        }

        private static ArenaLanguageString instance_ = null;
    }
}
