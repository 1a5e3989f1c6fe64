/*
 * Holds a boss entry: a monster id plus a skill id and skill level.
 */
namespace Base
{
    public class HeroStoryBossInfo
    {
        public int MonsterId { get; set; }
        public int SkillId { get; set; }
        public int SkillLevel { get; set; }
    }
}
