/*
 * Plain data holders for one step of raising a guild skill's cap. Each step holds the required
 * guild level, the wealth cost, and a prerequisite that names another skill and the cap it must
 * reach. The getters return the properties unchanged, and condition stays null unless it is
 * assigned.
 */
using UnityEngine;

namespace Base
{
    public class GuildSkillUpConditionConfig
    {
        public GuildSkillUpConditionConfig()
        {
        }

        public int skillId { get; set; }
        public int level { get; set; }
    }

    //潜修，公会升级
    public class GuildSkillUpConfig
    {
        public GuildSkillUpConfig()
        {
        }

        public int id { get; set; }
        public int maxLevel { get; set; }
        public int needSocietyLevel { get; set; }
        public int costSocietyWealth { get; set; }

        public GuildSkillUpConditionConfig condition { get; set; }

        public int GetId()
        {
            return id;
        }

        public int GetMaxLevel()
        {
            return maxLevel;
        }

        public int GetNeedSocietyLevel()
        {
            return needSocietyLevel;
        }

        public int GetCostSocietyWealth()
        {
            return costSocietyWealth;
        }

        public GuildSkillUpConditionConfig GetCondition()
        {
            return condition;
        }
    }
}
