/// <summary>
/// Five named skill handling modes, numbered by position from zero.
/// </summary>
public enum HandlerSkillMode
{
    ManualMode,
    AutoMode,
    VideoMode,
    GuildMode,
    CastAndPassive,
}
