/// <summary>
/// Collects the JSON field names that AgentInfo reads when building an agent from player or suit
/// data. Most map one to one to a stat or flag parsed in InitAgentAttribute. MODEL_ID and
/// SUIT_MODEL_ID are read from keys named with "connect" rather than "model". SKILLS and SUITSKILLS
/// name the arrays passed to the skill loaders, and EQUIPMENTIDS names the array kept only for
/// heroes. For isAssist, any positive number marks the agent as assist. Changing a value here
/// changes the field that every parse looks up.
/// </summary>
public class AgentInfoKey
{
    public const string POS_INDEX = "pos";
    public const string NAME = "name";
    public const string CHARACTOR_ID = "charactorId";
    public const string MODEL_ID = "connectId";
    public const string SUIT_MODEL_ID = "suitConnectId";
    public const string NATURE = "nature";
    public const string BATTLETYPE = "battleType";
    public const string ATTACK = "attack";
    public const string HP = "hp";
    public const string MAXHP = "maxHp";
    public const string ARMOR = "armor";
    public const string MAGIC_ARMOR = "magicArmor";
    public const string CRIT = "crit";
    public const string DEFYCRIT = "defyCrit";
    public const string HIT = "hit";
    public const string DODGE = "dodge";
    public const string SPEED = "speed";
    public const string CASTHURT_RATE = "castHurtRate";
    public const string HURT_RATE = "hurtRate";
    public const string PVPCASTHURT_RATE = "PVPCastHurtRate";
    public const string PVPHURT_RATE = "PVPHurtRate";
    public const string ATTACK_RATE = "attackRate";
    public const string HP_RATE = "hpRate";
    public const string ARMOR_RATE = "armorRate";
    public const string MAGICARMOR_RATE = "magicArmorRate";
    public const string BECURE_RATE = "beCureRate";
    public const string HOLYHURT = "holyHurt";
    public const string HOLYARMOR = "holyArmor";
    public const string IS_BOSS = "isBoss";
    public const string HP_COUNT = "hpCount";
    public const string ATTACK_CD = "attackCD";
    public const string IS_LONG = "isLong";
    public const string IS_HERO = "isHero";
    public const string SKILLS = "skills";
    public const string SUITSKILLS = "suitSkills";
    public const string EQUIPMENTIDS = "equipmentIds";
    public const string LEVEL = "level";
    public const string SCALE = "scale";
    /// <summary> isAssist = 1 的情况为 进入战斗时，被替换掉的Agent.进入战斗时不显示头像。
    ///  若 isAssist = 0 的情况为进入战斗时 正常显示。 </summary>  
    public const string isAssist = "isAssist";
}
