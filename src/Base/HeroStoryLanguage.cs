/*
 * Holds the language keys used by the hero story screens in a lazily created singleton; each field
 * is a lookup key, not display text. GetInstance builds the instance on first use, and Discard
 * drops it so the next call builds a fresh one.
 */
namespace Base
{
    public class HeroStoryLanguage
    {
        public string herostory_title_name = "HeroStoryPanel_title";
        public string herostory_title_embattle = "storyUI_embattle_btn_label";
        public string herostory_title_rule = "guild_title_rule";
        public string herostory_title_storydrop = "herostory_title_storydrop";
        public string herostory_title_rule_explain = "herostory_title_rule_explain";
        public string herostory_title_sure = "confirm_title";
        public string herostory_title_soontoopen = "herostory_title_soontoopen";
        public string herostory_title_challenge = "arena_main_opponent_fightbtn";
        public string herostory_tip_get_info_fail = "herostory_tip_get_info_fail";

        /// <summary>
        /// The private constructor means the class can only be reached through GetInstance.
        /// </summary>
        private HeroStoryLanguage()
        {

        }
        static private HeroStoryLanguage instance_ = null;
        static public HeroStoryLanguage GetInstance()
        {
            if (null == instance_)
            {
                instance_ = new HeroStoryLanguage();
            }
            return instance_;
        }

        public void Discard()
        {
            instance_ = null;
        }
    }
}
