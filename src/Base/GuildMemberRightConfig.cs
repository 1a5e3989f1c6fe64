/*
 * Builds the list of right keys a guild duty may use, or wraps a single given key.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Base
{ 
    public class GuildMemberRightConfig
    {
        private List<string> rightKey_ = new List<string>();
        
        public GuildMemberRightConfig(GuildDuty guildDuty)
        {
            // Members and NONE get an empty list; a president gets the three appointment and
            // assignment rights plus expel, and any other duty, such as vice president, gets expel
            // alone.
            if (guildDuty == GuildDuty.GUILD_DUTY_MEMBER || guildDuty == GuildDuty.GUILD_DUTY_NONE)
                return;

            if (guildDuty == GuildDuty.GUILD_DUTY_PRESIDENT)
            {
                rightKey_.Add(GuildLanguageString.GetInstance().guild_right_appointed_vicepresident);
                rightKey_.Add(GuildLanguageString.GetInstance().guild_right_appointed_member);
                rightKey_.Add(GuildLanguageString.GetInstance().guild_right_assignment_president);
            }

            rightKey_.Add(GuildLanguageString.GetInstance().guild_right_expel_out_guild);                  
        }

        public GuildMemberRightConfig(string key)
        {
            rightKey_.Add(key);
        }

        public List<string> rightKeyList
        {
            get
            {
                return rightKey_;
            }
        } 
    }

}
