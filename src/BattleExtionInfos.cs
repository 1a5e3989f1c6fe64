/*
 * Groups the JSON key names used in battle extend-info and skill-action data, one class per battle
 * kind. Several classes reuse the same text, such as result and recordMode, so a key's meaning
 * depends on which record it is read from.
 */
using UnityEngine;


public class PVPBattleExtendInfoKey
{
    //pvp extend info
    public const string PVP_RECORD_MODE = "recordMode";
    public const string PVP_RESULT = "result";
    public const string PVP_CURRANK = "curRank";
    public const string PVP_ADDRANK = "addRank";
    public const string PVP_HISTORY_RANK = "historyRank";
    public const string PVP_REWARD = "reward";
}

public class WorldBossExtendInfoKey
{
    public const string WORLDBOSS_RESULT = "result";
}

public class PillageBattleExtendInfoKey
{
    //pillage extend info
    public const string PILLAGE_RECORD_MODE = "recordMode";
    public const string PILLAGE_ROLE_TYPE = "roleType";
    public const string PILLAGE_ROLE_ID = "roleId";
    public const string PILLAGE_RESULT = "result";
    public const string PILLAGE_REWARD_COIN = "rewardCoin";
    public const string PILLAGE_TARGET_NAME = "targetName";
    public const string PILLAGE_TARGET_ICON = "targetIconId";
}
public class BattleExtionInfoKey
{
    public const string BATTLE_EXTION_TIMEOUT = "timeOut";
}
public class SkillActionKey
{
    //action info
    public const string CAST_ID = "castId";
    /// <summary>
    /// Maps to the JSON key turn, not castTurn.
    /// </summary>
    public const string CAST_TURN = "turn";
    public const string CAST_SKILL_ID = "skillId";
}
