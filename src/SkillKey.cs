/// <summary>
/// String constants that name the keys read from and written to skill and battle-event JSON. The
/// first group names effect values such as hp, hurt, armor and vampire. The second group names
/// fields of an event record, such as event and cast ids, dodge, crit and revive flags, and the
/// attached data. HP_KEY and LOSS_KEY both hold "hp", so either name reaches the same entry.
/// Changing a value changes the key that every user of that constant reads or writes.
/// </summary>
public class SkillKey {
  public const string HP_ARMOR = "hpArmor";
	public const string HP_KEY = "hp";
	public const string LOSS_KEY = "hp";
	public const string GAIN_KEY = "addHp";
	public const string TARGET_KEY = "target";
	public const string HURTCONVERTCURE_KEY = "hurtConvertCure";
	public const string HURT_KEY = "hurt";
	public const string REBOUNDHURT_KEY = "reboundhurt";
	public const string ARMOR_KEY = "armor";
	public const string GUARD_KEY = "guard";
	public const string VAMPIRE_KEY = "vampire";
	public const string IS_TEAMMATE_KEY = "isTeamate";
	public const string ATTACH_CURE_KEY = "attachCure";
	public const string EXTRA_KEY = "extra_key";

	public const string BUFF_TURN = "turn";
	public const string EVENT_ID = "eventId";
	public const string EVENT_TYPE = "eventType";
	public const string CAST_ID = "castId";
	public const string TARGET_ID = "targetId";
	public const string HP_OFFSET = "hpOffset";
	public const string IS_DODGE = "isDodge";
	public const string IS_CRIT = "isCrit";
	public const string IS_BLOCKHURT = "isBlockhurt";
	public const string IS_REVIVE = "isRevive";
	public const string IS_IMMUNE = "isImmune";
	public const string IMMUNE_NUM = "immuneNum";
	public const string DATA = "data";
	public const string TARGET_DATA = "targetData";
	public const string EXTRA_DATA = "extraData";
	public const string IS_ATTACH_EVENT = "is_attach_event";
	public const string NATUREHURT_TYPE = "natureHurtType";
	public const string IS_DEAD_SKILL_EVENT = "deadSkillEvent";
	public const string ATTACH_EVENT = "attachEvent";
	public const string COMBOCOUNT = "comboCount";
	public const string REMOVEBUFF_ID = "removebuff_id";
	public const string IS_REBOUND_DEAD = "isReboundDead";
	public const string IS_LAST_KILL = "isLastKill";
}
