/*
 * Skill state flag with members POSITVE and NEGETIVE.
 */
namespace BattleUI
{
    public enum ESkillState
    {
        POSITVE,
        NEGETIVE,
    }
}
