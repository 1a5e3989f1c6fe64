/// <summary>
/// Command ids; GET_SIMPLE_BATTLE_INFO is the only member.
/// </summary>
public enum CommandID
{
    GET_SIMPLE_BATTLE_INFO,
}
