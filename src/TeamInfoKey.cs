/// <summary>
/// JSON field names used when reading team data.
/// </summary>
public class TeamInfoKey
{
    public const string TEAM_SKILL_CD = "teamSkillCD";
    public const string MEMBERS = "members";
    public const string ATTACKS = "attacks";
    public const string DEFENDS = "defends";
}
