/// <summary>
/// Holds the JSON field names for skill data. SkillInfoKey covers a skill's own fields,
/// ValueDataKey the value block, ExtraDataKey the nested extra data, and BuffDataKey the buff
/// fields. BuffDataKey derives from ValueDataKey, so BuffDataKey.VALUE and the other value keys
/// resolve to the same strings. AgentInfo reads ID from each skill entry to key its skill maps.
/// </summary>
public class SkillInfoKey
{
    public const string ID = "id";
    public const string NAME = "name";
    public const string LEVEL = "level";
    public const string SKILL_CD = "skillCD";
    public const string SKILL_REMAIN_TURNS = "skillRemainTurns";
    public const string SUITSKILL_REMAIN_TURNS = "suitSkillRemainTurns";
    public const string IS_LONG = "isLong";
    public const string IS_MAGIC = "isMagic";
    public const string MAGIC_ATTACK_RATE = "magicAttackRate";
    public const string CAST_WAY = "castWay";
    public const string CAST_NUM = "castNum";
    public const string PRIORITY = "priority";
    public const string SKILL_TYPE = "skillType";
    public const string BUFF_TYPE = "buffType";
    public const string VALUE_DATA = "valueData";
    // buff 数据
    public const string BUFF_DATA = "buffData";
}

public class ValueDataKey
{
    public const string FILTER_TYPE = "filterType";
    public const string FIND_TYPE = "findTargetType";
    public const string CAST_RATE = "castRate";
    public const string VALUE = "value";
    public const string TARGET_NUM = "targetNum";
    public const string VALUE_TYPE = "valueType";
    public const string EXTRA_DATA = "extraData";
    public const string CHANGE_PROP = "changeProp";   
}
public class ExtraDataKey
{
    public const string WAIT_COUNT = "wait";
    public const string CAN_ATTACK = "canAttack";
    public const string SKILL_DATA = "skillData";
    public const string SUIT_DATA = "suitData";
    public const string VALUE_TYPES = "valueTypes";
    public const string VALUES = "values";
}
public class BuffDataKey : ValueDataKey
{
    public const string BUFF_KIND = "buff_kind";
    public const string LIFE = "life";
    public const string IS_ETERNITY = "iseternity";
    public const string SCRAPABLE = "scrapable";
    public const string CATEGORY = "category";
    public const string IS_DEBUFF = "isdebuff";
    public const string IS_OVERLAP = "overlap";
    public const string IS_INTERRUPT = "interrupt";
}
