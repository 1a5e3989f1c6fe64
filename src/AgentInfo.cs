/*
 * Holds one combatant's battle stats and skills, plus a second snapshot, orignInfo_, that caps
 * current values and serves as the base for buffs. An instance is built from JSON for players,
 * from a model id and hp for enemies, by copying another instance, or by merging base and suit
 * JSON in CreateAttributeAgent. Each of these ends by cloning itself into orignInfo_, and the JSON
 * constructor then loads skills. During battle, AddHp, SetHp, ExtendHpMax and
 * ChangeAttributeByType change the current fields. Most getters clamp negatives to zero and read
 * max hp from the snapshot. Rates and scaling come from the BattleParam held by TBBattleContext.
 */
using System.Collections.Generic;
using UnityEngine;

// Agent = 角色

public class AgentInfo
{
	/// <summary>
	/// Localization key pattern. The model id is formatted in, and the result goes to
	/// LanguageManager.GetText to get the display name. This happens when the JSON gives no name
	/// and whenever ChangeAgent switches to the suit model.
	/// </summary>
	public const string AGENT_NAME_FORMAT = "eidolon_{0}_nickname";

    protected int charactorId_;
    protected int modelId_;
    protected int suitModelId_;
    protected int nature_;
    protected int battle_type_;

    protected string name_;

    /// <summary> isAssist = true 的情况为 进入战斗时，被替换掉的Agent.
    ///  若 isAssist = false 的情况为没有替补Agent </summary>  
    protected bool mIsAssist = false;

    protected int attack_;

    protected int mMaxHp;
    protected int hp_;

    protected int armor_;
    protected int magicArmor_;

    protected int crit_;
    protected int defyCrit_;

    protected int hit_;
    protected int dodge_;

    protected int speed_;

    protected int castHurtRate_;
    protected int hurtRate_;
    protected int PVPCastHurtRate_;
    protected int PVPHurtRate_;

    protected int attackRate_;
    protected int hpRate_;

    protected int armorRate_;
    protected int magicArmorRate_;

    protected int beCureRate_;

    protected int holyHurt_;

    protected int holyArmor_;

    protected Dictionary<int, SkillInfo> skills_;
    protected SkillInfo normalSkill_;
    protected SkillInfo suitSkill_;

    // 觉醒时的数据
    protected Dictionary<int, SkillInfo> suitSkills_;
    protected SkillInfo suitNormalSkill_;

    /// <summary>
    /// Filled from the JSON "powerInfo" array by InitAgentAttribute and returned as this same list
    /// instance by GetPowerInfo.
    /// </summary>
    protected List<float> powerInfo_ = new List<float>();
	/// <summary>
	/// Read from JSON with a default of 1; the enemy and copy constructors leave it at 1.
	/// </summary>
	protected int hpCount = 1;
    protected bool isLong_;
    protected bool isHero_;
    protected bool isBoss_;

    /// <summary>
    /// Starts at 1, but InitAgentAttribute replaces it with the JSON level, which defaults to 0
    /// when the key is absent.
    /// </summary>
    protected int  level_ = 1;
    protected float scale_ = 1;

    /// <summary>
    /// Raw JSON array of equipment ids. It is stored only for heroes in InitAgentAttribute and
    /// cleared by ChangeAgent, and GetEquipmentIds converts it to ints on each call.
    /// </summary>
    protected JsonValue mEquipmentIds;


    /// <summary> 原始 Agent 信息</summary>  
    public AgentInfo orignInfo_;


    /// <summary>
    /// Plain defaults, used by Clone and CreateAttributeAgent. No orignInfo_ is set here, so
    /// GetMaxHp, GetLossHp and AddHp need one assigned before use.
    /// </summary>
    public AgentInfo()
    {
        name_ = string.Empty;
        charactorId_ = 1;
        modelId_ = 1;
        suitModelId_ = 0;
        nature_ = 0;
        battle_type_ = 0;
        speed_ = 0;
        hp_ = 0;
        armor_ = 0;
        magicArmor_ = 0;
        attack_ = 0;
        dodge_ = 0;
        crit_ = 0;
        defyCrit_ = 0;
        hit_ = 0;

        isLong_ = false;
        isHero_ = true;
    }

    // Enemy
    public AgentInfo(int modelId, int hp, int nature)
    {
        // Only model id, hp and nature are set. name_ stays null, so GetName falls back to the id,
        // and isHero_ stays false because the default constructor is not chained.
        modelId_ = modelId;
        charactorId_ = modelId;
        hp_ = hp;
        nature_ = nature;
        mMaxHp = hp;

        // The snapshot's hp_ is taken from mMaxHp, which equals the given hp, so the enemy starts
        // at full health.
        orignInfo_ = this.Clone();
    }

    /// <summary> 复制角色属性 </summary> 
    public AgentInfo(AgentInfo info)
    {
        // Copies stats only. Skills, suit model id, scale, level, flags, hp count and equipment
        // are not carried over.
        name_ = info.name_;
        nature_ = info.nature_;
        battle_type_ = info.battle_type_;

        charactorId_ = info.charactorId_;
        modelId_ = info.modelId_;
        attack_ = info.attack_;

        hp_ = info.hp_;
        // Max hp is taken from the source's max hp; a missing max falls back to the source's hp.
        mMaxHp = info.mMaxHp == 0 ? info.hp_ : info.mMaxHp;
        
        armor_ = info.armor_;
        magicArmor_ = info.magicArmor_;

        crit_ = info.crit_;
        defyCrit_ = info.defyCrit_;

        hit_ = info.hit_;
        dodge_ = info.dodge_;

        speed_ = info.speed_;

        castHurtRate_ = info.castHurtRate_;
        hurtRate_ = info.hurtRate_;
        PVPCastHurtRate_ = info.PVPCastHurtRate_;
        PVPHurtRate_ = info.PVPHurtRate_;

        attackRate_ = info.attackRate_;
        hpRate_ = info.hpRate_;

        armorRate_ = info.armorRate_;
        magicArmorRate_ = info.magicArmorRate_;

        beCureRate_ = info.beCureRate_;

        holyHurt_ = info.holyHurt_;
        holyArmor_ = info.holyArmor_;

        // Because Clone puts mMaxHp into hp_, the snapshot's hp is the max resolved above.
        orignInfo_ = this.Clone();
    }

    // Player
    public AgentInfo(JsonValue json)
    {
        // 初期化
        this.InitAgentAttribute(json);

        // 将某些属性转换为比值
        this.ConvertValueToRate();

        // The snapshot is taken after ConvertValueToRate, so orignInfo_ holds the converted crit,
        // defy crit, hit and dodge. Skills load after InitAgentAttribute because the fallback
        // normal skill uses modelId_ and isLong_.
        orignInfo_ = this.Clone();

        JsonValue skillJson = json.Get(AgentInfoKey.SKILLS);

        // 技能初期化
        this.InitAgentSkillsInfo(skillJson);

        // InitSuitSkill acts only when InitAgentSkillsInfo found a skill with an id from 1201 to
        // 1999, so these two calls must stay in this order.
        JsonValue suitSkillJson = json.Get(AgentInfoKey.SUITSKILLS);
        this.InitSuitSkill(suitSkillJson);
    }

    /// <summary>
    /// Overwrites hp, max hp, attack, both armors and the id from the artifact, and marks the agent
    /// as a long, non-hero agent with battle type 1. orignInfo_ is not refreshed, so GetMaxHp and
    /// the AddHp cap keep reading the snapshot taken earlier.
    /// </summary>
    public void InitArtifact(ArtifactAgentInfo artifactInfo_)
    {
        hp_ = artifactInfo_.GetHP();
        mMaxHp = artifactInfo_.GetHP();
        attack_ = artifactInfo_.GetAttack();
        armor_ = artifactInfo_.GetArmor();
        magicArmor_ = artifactInfo_.GetMagicArmor();
        charactorId_ = artifactInfo_.GetID();
        isLong_ = true;
        isHero_ = false;
        battle_type_ = 1;
    }

    /// <summary>
    /// Builds an agent with no skills. The base attributes are read, and the suit JSON is parsed
    /// into a temporary agent whose values act as bonuses. ChangeAgent merges them, and only then
    /// are rates converted and the snapshot taken.
    /// </summary>
    public static AgentInfo CreateAttributeAgent(JsonValue json, JsonValue suitData)
    {
        AgentInfo info = new AgentInfo();
        info.InitAgentAttribute(json);

        AgentInfo suitInfo = new AgentInfo();
        suitInfo.InitAgentAttribute(suitData);

        // ChangeAgent must run before ConvertValueToRate, because it scales the raw crit, defy
        // crit, hit and dodge values.
        info.ChangeAgent(suitInfo);
        info.ConvertValueToRate();
        info.orignInfo_ = info.Clone();
        return info;
    }

    public Dictionary<int, SkillInfo> GetSkillMap()
    {
        return skills_;
    }

    public Dictionary<int, SkillInfo> GetSuitSkillMap()
    {
        return suitSkills_;
    }

    public SkillInfo GetSuitSkill()
    {
        return suitSkill_;
    }

    public SkillInfo GetSuitNormalSkill()
    {
        return suitNormalSkill_;
    }

    public SkillInfo GetNormalSkill()
    {
        return normalSkill_;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an id not in skills_. Normal and suit
    /// skills are held outside this map.
    /// </summary>
    public SkillInfo GetSillInfoById(int skillId)
    {
        return skills_[skillId];
    }

    /// <summary> 根据当前角色，创建一个新的角色 </summary> 
    public AgentInfo Clone()
    {
        // The copy's hp_ is this agent's max hp, not its current hp. Model id, skills, flags,
        // level and scale keep the default constructor's values. The copy has no orignInfo_, and
        // its mMaxHp stays 0.
        AgentInfo info = new AgentInfo();
        info.name_ = name_;
        info.nature_ = nature_;
        info.battle_type_ = battle_type_;

        info.charactorId_ = charactorId_;

        info.attack_ = attack_;

        info.hp_ = mMaxHp;

        info.armor_ = armor_;
        info.magicArmor_ = magicArmor_;

        info.crit_ = crit_;
        info.defyCrit_ = defyCrit_;

        info.hit_ = hit_;
        info.dodge_ = dodge_;

        info.speed_ = speed_;

        info.castHurtRate_ = castHurtRate_;
        info.hurtRate_ = hurtRate_;
        info.PVPCastHurtRate_ = PVPCastHurtRate_;
        info.PVPHurtRate_ = PVPHurtRate_;

        info.attackRate_ = attackRate_;
        info.hpRate_ = hpRate_;

        info.armorRate_ = armorRate_;
        info.magicArmorRate_ = magicArmorRate_;

        info.beCureRate_ = beCureRate_;

        info.holyHurt_ = holyHurt_;
        info.holyArmor_ = holyArmor_;

        return info;
    }

    public float GetScale()
    {
        return scale_;
    }

    /// <summary>
    /// Uses the raw hp_, so any value at or below zero counts as dead.
    /// </summary>
    public bool IsDead()
    {
        return hp_ <= 0;
    }

    public bool IsHero()
    {
        return isHero_;
    }

    public string GetName()
    {
        // name_ is null for agents made by the enemy constructor or copied from one. An empty
        // string is returned as it is.
        if(name_ == null)
        {
            return charactorId_.ToString();
        }
        return name_;
    }

    // 获取角色的ID
    public int GetCharactorId()
    {
        return charactorId_;
    }

    public int GetModelId()
    {
        return modelId_;
    }

    public bool IsAssist()
    {
        return mIsAssist;
    }

    public List<int> GetEquipmentIds()
    {
        var equipmentIds = new List<int>();
        // A new list is built on every call. It is empty when no ids are stored, the JSON value is
        // null, or the array has no entries.
        if(mEquipmentIds == null || mEquipmentIds.IsNull()
            || mEquipmentIds.GetLength() == 0)
        {
            return equipmentIds;
        }

        for(int i = 0; i < mEquipmentIds.GetLength(); i++)
        {
            equipmentIds.Add(mEquipmentIds.Get(i).GetInt());
        }

        return equipmentIds;
    }

    public bool IsBoss()
    {
        return isBoss_;
    }

    public int GetHpCount()
    {
        return hpCount;
    }

    // 进攻属性
    public int GetNature()
    {
        return nature_;
    }

    // 战斗方式
    public int GetBattleType()
    {
        return battle_type_;
    }

    // 进攻属性
    public void SetNature(int nature)
    {
        nature_ = nature;
    }

    // 战斗方式
    public void SetBattleType(int battleType)
    {
        battle_type_ = battleType;
    }

    public int GetLevel()
    {
        return level_;
    }

    public void SetModelId(int modelId)
    {
        modelId_ = modelId;
    }

    public int GetAttack()
    {
        return attack_ < 0 ? 0 : attack_;
    }

    public int GetHp()
    {
        return hp_ < 0 ? 0 : hp_;
    }

    /// <summary>
    /// Max hp is the snapshot's hp_, not mMaxHp; ExtendHpMax writes both.
    /// </summary>
    public int GetMaxHp()
    {
        return orignInfo_.hp_;
    }

    /// <summary>
    /// Example: snapshot hp 1000 and current hp -50 gives 1000, since GetHp clamps the current
    /// value to 0.
    /// </summary>
    public int GetLossHp()
    {
        return orignInfo_.hp_ - GetHp();
    }

    /// <summary>
    /// Scales the snapshot's max hp by BattleParam's cure rate; the int cast truncates the result
    /// toward zero.
    /// </summary>
    public int GetCureHp()
    {
        BattleParam battleParam = TBBattleContext.GetInstance().GetBattleParam();
        return (int)(orignInfo_.hp_ * battleParam.GetRate(battleParam.cureHpRate));
    }

    public int GetArmor()
    {
        return armor_ < 0 ? 0 : armor_;
    }

    public int GetMagicArmor()
    {
        return magicArmor_ < 0 ? 0 : magicArmor_;
    }

    public int GetCrit()
    {
        return crit_ < 0 ? 0 : crit_;
    }
    public int GetDefyCrit()
    {
        return defyCrit_ < 0 ? 0 : defyCrit_;
    }

    public int GetHit()
    {
        return hit_ < 0 ? 0 : hit_;
    }

    public int GetDodge()
    {
        return dodge_ < 0 ? 0 : dodge_;
    }

    public int GetSpeed()
    {
        return speed_ < 0 ? 0 : speed_;
    }

    /// <summary>
    /// Unlike most getters, this one and GetHurtRate return negative values without clamping.
    /// </summary>
    public int GetCastHurtRate()
    {
        return castHurtRate_;
    }

    public int GetHurtRate()
    {
        return hurtRate_;
    }

    public int GetPVPCastHurtRate()
    {
        return PVPCastHurtRate_ < 0 ? 0 : PVPCastHurtRate_;
    }

    public int GetPVPHurtRate()
    {
        return PVPHurtRate_ < 0 ? 0 : PVPHurtRate_;
    }

    public int GetAttackRate()
    {
        return attackRate_ < 0 ? 0 : attackRate_;
    }

    public int GetHpRate()
    {
        return hpRate_ < 0 ? 0 : hpRate_;
    }

    public int GetArmorRate()
    {
        return armorRate_ < 0 ? 0 : armorRate_;
    }

    public int GetMagicArmorRate()
    {
        return magicArmorRate_ < 0 ? 0 : magicArmorRate_;
    }

    public int GetBeCureRate()
    {
        return beCureRate_ < 0 ? 0 : beCureRate_;
    }

    public int GetHolyHurt()
    {
        return holyHurt_ < 0 ? 0 : holyHurt_;
    }

    public int GetHolyArmor()
    {
        return holyArmor_ < 0 ? 0 : holyArmor_;
    }

    

    /// <summary>
    /// Multi-line text of the main stats. The labels are Chinese, and the values are the raw
    /// fields, not the clamped getters.
    /// </summary>
    public override string ToString()
    {
        string info = "名称: " + name_;

        info += "\n";
        info = info + "模型ID = " + modelId_;

        info += "\n";
        info = info + "攻击值：" + attack_;

        info += "\n";
        info = info + "当前血量: " + hp_;

        info += "\n";
        info = info + "防御值：" + armor_;

        info += "\n";
        info = info + "魔防值：" + magicArmor_;

        info += "\n";
        info = info + "闪避值：" + dodge_;

        info += "\n";
        info = info + "暴击值：" + crit_;

        info += "\n";
        info = info + "攻速值: " + speed_;

        return info;
    }

    // 取得角色属性（当前，或者，原始）
    public int GetAttributeByType(AgentAttributeType attributeType, bool isCurrent)
    {
        int value = 0;

        // With isCurrent false the values come from the snapshot, so hp returns max hp. Types
        // missing from the switch, such as doubleArmor, yield 0.
        AgentInfo info = (isCurrent) ? this : orignInfo_;
        switch (attributeType)
        {
            case AgentAttributeType.attack:
                value = info.GetAttack();
                break;

            case AgentAttributeType.hp:
                value = info.GetHp();
                break;

            case AgentAttributeType.armor:
                value = info.GetArmor();
                break;

            case AgentAttributeType.magicArmor:
                value = info.GetMagicArmor();
                break;

            case AgentAttributeType.crit:
                value = info.GetCrit();
                break;

            case AgentAttributeType.defyCrit:
                value = info.GetDefyCrit();
                break;

            case AgentAttributeType.hit:
                value = info.GetHit();
                break;

            case AgentAttributeType.dodge:
                value = info.GetDodge();
                break;

            case AgentAttributeType.speed:
                value = info.GetSpeed();
                break;

            case AgentAttributeType.castHurtRate:
                value = info.GetCastHurtRate();
                break;

            case AgentAttributeType.hurtRate:
                value = info.GetHurtRate();
                break;

            case AgentAttributeType.PVPCastHurtRate:
                value = info.GetPVPCastHurtRate();
                break;

            case AgentAttributeType.PVPHurtRate:
                value = info.GetPVPHurtRate();
                break;

            case AgentAttributeType.attackRate:
                value = info.GetAttackRate();
                break;

            case AgentAttributeType.hpRate:
                value = info.GetHpRate();
                break;

            case AgentAttributeType.armorRate:
                value = info.GetArmorRate();
                break;

            case AgentAttributeType.magicArmorRate:
                value = info.GetMagicArmorRate();
                break;

            case AgentAttributeType.beCureRate:
                value = info.GetBeCureRate();
                break;

            case AgentAttributeType.holyHurt:
                value = info.GetHolyHurt();
                break;

            case AgentAttributeType.holyArmor:
                value = info.GetHolyArmor();
                break;
        }

        return value;
    }


    public int GetAttributeByType(AgentAttributeType attributeType)
    {
        return GetAttributeByType(attributeType, true);
    }

    public void AddHp(int addHp)
    {
        // Positive values heal and negative ones damage, and the result is held between 0 and the
        // snapshot's hp, so orignInfo_ must not be null here. Example: hp 900 with max 1000 plus
        // 300 ends at 1000.
        hp_ += addHp;
        if (hp_ < 0)
        {
            hp_ = 0;
        }

        if (hp_ > orignInfo_.GetHp())
        {
            hp_ = orignInfo_.GetHp();
        }

        BJDebug.Log(string.Format("name:{0}    changHP:{1}   currentHP:{2}", name_, addHp, hp_));
    }

    public void SetHp(int hp)
    {
        hp_ = hp;
        if (hp_ < 0)
        {
            hp_ = 0;
        }
        // Unlike AddHp, the upper cap is skipped when there is no snapshot, so hp on a Clone
        // result is only floored at 0.
        if (this.orignInfo_ != null && hp_ > this.orignInfo_.GetHp())
        {
            hp_ = this.orignInfo_.GetHp();
        }
    }

    /// <summary>
    /// Sets a new max hp. An agent whose hp equals the snapshot's hp is filled to the new max.
    /// Otherwise its per-mille share of mMaxHp is kept: 400 of 1000 is 400 per mille, and a new max
    /// of 2000 gives 800.
    /// </summary>
    public void ExtendHpMax(int totalHp)
    {
        if (hp_ == orignInfo_.hp_)
        {
            hp_ = totalHp;
            
            orignInfo_.hp_ = hp_;
            mMaxHp = hp_;
            orignInfo_.hp_ = mMaxHp;
        }
        else
        {
            int rate = BattleParam.GetInt(hp_ * 1f/ (mMaxHp * 1f) * 1000);

            mMaxHp = totalHp;
            int preHp_ = BattleParam.GetInt(mMaxHp * 1f* (rate * 1f/ 1000));
            // A result of 0 becomes 1, so this path never leaves hp at 0, even when it started at
            // 0.
            hp_ = preHp_ == 0 ? 1 : preHp_;

            orignInfo_.hp_ = mMaxHp;
            orignInfo_.mMaxHp = mMaxHp;
        }
       
    }

    /// <summary>
    /// Crit, defy crit, hit, dodge and both hurt rates are added as flat amounts. Every other type
    /// goes to the rate path, which scales the snapshot value.
    /// </summary>
    public int ChangeAttributeByType(AgentAttributeType attributeType, int value)
    {
        if (attributeType == AgentAttributeType.crit
              || attributeType == AgentAttributeType.defyCrit
              || attributeType == AgentAttributeType.hit
              || attributeType == AgentAttributeType.dodge
              || attributeType == AgentAttributeType.castHurtRate
              || attributeType == AgentAttributeType.hurtRate)
        {

            return ChangeAttributeByValue(attributeType, value);
        }
        else
        {
            return ChangeAttributeByTypeWithRate(attributeType, value);
        }
    }

    // 以倍率來改变
    protected int ChangeAttributeByTypeWithRate(AgentAttributeType attributeType, int rate)
    {
        // Each change is a fraction of the snapshot value rather than the current one, so stacked
        // buffs add up instead of compounding. Types outside this switch, including hp, change
        // nothing and return 0.
        int changeValue = 0;
        BattleParam battleParam = TBBattleContext.GetInstance().GetBattleParam();
        switch (attributeType)
        {
            case AgentAttributeType.attack:
                changeValue = (int)(orignInfo_.attack_ * battleParam.GetRate(rate));
                attack_ += changeValue;
                break;

            case AgentAttributeType.armor:
                changeValue = (int)(orignInfo_.armor_ * battleParam.GetRate(rate));
                armor_ += changeValue;
                break;

            case AgentAttributeType.magicArmor:
                changeValue = (int)(orignInfo_.magicArmor_ * battleParam.GetRate(rate));
                magicArmor_ += changeValue;
                break;

            case AgentAttributeType.speed:
                changeValue = (int)(orignInfo_.speed_ * battleParam.GetRate(rate));
                speed_ += changeValue;
                break;

            // Both armors move by the same rate, but only the magic armor change is returned.
            case AgentAttributeType.doubleArmor:
                changeValue = (int)(orignInfo_.armor_ * battleParam.GetRate(rate));
                armor_ += changeValue;

                changeValue = (int)(orignInfo_.magicArmor_ * battleParam.GetRate(rate));
                magicArmor_ += changeValue;
                break;
        }

        return changeValue;
    }

    // 以单一值來改变
    protected int ChangeAttributeByValue(AgentAttributeType attributeType, int rate)
    {
        // Returns the requested amount, not the amount applied after clamping. For example, crit
        // 950 plus 100 is capped at 1000, yet 100 is returned.
        int changeValue = rate;
        BattleParam battleParam = TBBattleContext.GetInstance().GetBattleParam();
        switch (attributeType)
        {
            // 暴击属性
            case AgentAttributeType.crit:
                crit_ += rate;
                //最大极限 = 100%
                crit_ = crit_ < 1000 ? crit_ : 1000;
                // The floor keeps negative changes from pushing the value below 0. The same 0 to
                // 1000 clamp is repeated for defy crit, hit and dodge, while the hurt rates have
                // no bounds.
                crit_ = crit_ > 0 ? crit_ : 0;
                break;

            // 防暴属性
            case AgentAttributeType.defyCrit:
                defyCrit_ += rate;
                //最大极限 = 100%
                defyCrit_ = defyCrit_ < 1000 ? defyCrit_ : 1000;
                defyCrit_ = defyCrit_ > 0 ? defyCrit_ : 0;
                break;

            // 命中属性
            case AgentAttributeType.hit:
                hit_ += rate;
                //最大极限 = 100%
                hit_ = hit_ < 1000 ? hit_ : 1000;
                hit_ = hit_ > 0 ? hit_ : 0;
                break;

            // 闪避属性
            case AgentAttributeType.dodge:
                dodge_ += rate;
                //最大极限 = 100%
                dodge_ = dodge_ < 1000 ? dodge_ : 1000;
                dodge_ = dodge_ > 0 ? dodge_ : 0;
                break;

            case AgentAttributeType.castHurtRate:
                castHurtRate_ += rate;
                break;

            case AgentAttributeType.hurtRate:
                hurtRate_ += rate;
                break;
        }

        return changeValue;
    }

    /// <summary>
    /// Runs only when a suit skill was found. The normal skill in the suit list goes to
    /// suitNormalSkill_, and the others are keyed by their JSON id, with later duplicates replacing
    /// earlier ones. With null or empty JSON, suitSkills_ stays null, but a default normal skill is
    /// still built from suitModelId_ and isLong_.
    /// </summary>
    protected void InitSuitSkill(JsonValue json)
    {
        if (suitSkill_ != null)
        {
            if (json != null && json.GetLength() > 0)
            {
                suitSkills_ = new Dictionary<int, SkillInfo>();
                suitNormalSkill_ = null;
                for (int i = 0; i < json.GetLength(); ++i)
                {
                    JsonValue skillJson = json.Get(i);
                    var skill = new SkillInfo(skillJson);
                    if (skill.IsNormal())
                    {
                        suitNormalSkill_ = skill;
                    }
                    else
                    {
                        suitSkills_[skillJson.Get(SkillInfoKey.ID).GetInt()] = skill;
                    }
                }
            }

            if (suitNormalSkill_ == null)
            {
                suitNormalSkill_ = new SkillInfo(suitModelId_, isLong_);
            }
        }
    }

    public List<float> GetPowerInfo()
    {
        return powerInfo_;
    }

    // 初始化角色属性
    protected void InitAgentAttribute(JsonValue json)
    {
        // Missing keys fall back to the defaults given here, notably battle type 1, hp count 1,
        // scale 1.0 and hero true.
        name_ = JsonUtility.GetString(json, AgentInfoKey.NAME, string.Empty);
        charactorId_ = JsonUtility.GetInt(json, AgentInfoKey.CHARACTOR_ID, 0);
        modelId_ = JsonUtility.GetInt(json, AgentInfoKey.MODEL_ID, 0);
        nature_ = JsonUtility.GetInt(json, AgentInfoKey.NATURE, 0);
        battle_type_ = JsonUtility.GetInt(json, AgentInfoKey.BATTLETYPE, 1);
        suitModelId_ = JsonUtility.GetInt(json, AgentInfoKey.SUIT_MODEL_ID, 0);
		hpCount = JsonUtility.GetInt(json, AgentInfoKey.HP_COUNT, 1);

        // Boss is set only for a value equal to BoolType.boolTrue, while IS_LONG and IS_HERO
        // accept any positive number.
        isBoss_ = JsonUtility.GetInt(json, AgentInfoKey.IS_BOSS, (int)BoolType.boolFalse) == (int)BoolType.boolTrue;
        JsonUtility.CopyJsonToFloatList(json.Get("powerInfo"), powerInfo_);

        attack_ = JsonUtility.GetInt(json, AgentInfoKey.ATTACK, 0);

        hp_ = JsonUtility.GetInt(json, AgentInfoKey.HP, 0);
        mMaxHp = JsonUtility.GetInt(json, AgentInfoKey.MAXHP, 0);
        // A missing or zero max hp falls back to hp. That makes hp_ equal to mMaxHp, which
        // ChangeAgent tests to decide whether the agent is at full health.
        mMaxHp = mMaxHp == 0 ? hp_ : mMaxHp;
        
        armor_ = JsonUtility.GetInt(json, AgentInfoKey.ARMOR, 0);
        magicArmor_ = JsonUtility.GetInt(json, AgentInfoKey.MAGIC_ARMOR, 0);

        crit_ = JsonUtility.GetInt(json, AgentInfoKey.CRIT, 0);
        defyCrit_ = JsonUtility.GetInt(json, AgentInfoKey.DEFYCRIT, 0);

        hit_ = JsonUtility.GetInt(json, AgentInfoKey.HIT, 0);
        dodge_ = JsonUtility.GetInt(json, AgentInfoKey.DODGE, 0);

        speed_ = JsonUtility.GetInt(json, AgentInfoKey.SPEED, 0);

        castHurtRate_ = JsonUtility.GetInt(json, AgentInfoKey.CASTHURT_RATE, 0);
        hurtRate_ = JsonUtility.GetInt(json, AgentInfoKey.HURT_RATE, 0);
        PVPCastHurtRate_ = JsonUtility.GetInt(json, AgentInfoKey.PVPCASTHURT_RATE, 0);
        PVPHurtRate_ = JsonUtility.GetInt(json, AgentInfoKey.PVPHURT_RATE, 0);

        attackRate_ = JsonUtility.GetInt(json, AgentInfoKey.ATTACK_RATE, 0);
        hpRate_ = JsonUtility.GetInt(json, AgentInfoKey.HP_RATE, 0);
        armorRate_ = JsonUtility.GetInt(json, AgentInfoKey.ARMOR_RATE, 0);
        magicArmorRate_ = JsonUtility.GetInt(json, AgentInfoKey.MAGICARMOR_RATE, 0);
        beCureRate_ = JsonUtility.GetInt(json, AgentInfoKey.BECURE_RATE, 0);

        holyHurt_ = JsonUtility.GetInt(json, AgentInfoKey.HOLYHURT, 0);
        holyArmor_ = JsonUtility.GetInt(json, AgentInfoKey.HOLYARMOR, 0);

        scale_ = JsonUtility.GetFloat(json, AgentInfoKey.SCALE, 1.0f);

        isLong_ = JsonUtility.GetInt(json, AgentInfoKey.IS_LONG, 0) > 0 ? true : false;
        isHero_ = JsonUtility.GetInt(json, AgentInfoKey.IS_HERO, (int)BoolType.boolTrue) > 0 ? true : false;

        level_ = JsonUtility.GetInt(json, AgentInfoKey.LEVEL, 0);

		mIsAssist = JsonUtility.GetInt(json, AgentInfoKey.isAssist, 0) > 0;

        // Without a JSON name, the display name is looked up from the model id through the name
        // format.
        if (string.IsNullOrEmpty(name_))
        {
            name_ = string.Format(AGENT_NAME_FORMAT, modelId_);
            name_ = LanguageManager.GetInstance().GetText(name_);
        }

        // Equipment ids are kept only for heroes, so non-hero agents get an empty list from
        // GetEquipmentIds.
        if (isHero_ == true)
        {
            mEquipmentIds = json.Get(AgentInfoKey.EQUIPMENTIDS);
        }
    }

    // 初始化角色技能信息
    protected void InitAgentSkillsInfo(JsonValue skillJson) 
    {
        // Skills are sorted three ways: a normal skill, a suit skill with an id from 1201 to 1999,
        // and the rest. If several skills match either of the first two, the last one wins.
        skills_ = new Dictionary<int, SkillInfo>();
        normalSkill_ = null;
        for (int i = 0; i < skillJson.GetLength(); ++i)
        {
            JsonValue skillJaonValue = skillJson.Get(i);
            var skill = new SkillInfo(skillJaonValue);
            if (skill.IsNormal())
            {
                normalSkill_ = skill;
            }
            else if (skill.GetId() > 1200 && skill.GetId()<2000)
            {
                suitSkill_ = skill;    
            }
            else
            {
                // The key is read from the JSON id field, not from skill.GetId(), and
                // GetSillInfoById looks skills up by that JSON id.
                skills_[skillJaonValue.Get(SkillInfoKey.ID).GetInt()] = skill;
            }
        }

        // Without a normal skill in the list, a default one is built from the model id and the
        // range flag.
        if (normalSkill_ == null)
        {
            normalSkill_ = new SkillInfo(modelId_, isLong_);
        }
    }
    
    // 将某些比值（乘以一定值）
    protected void ConvertValueToRate()
    {
        // Values are converted in place, so this must run once per agent, after the raw values are
        // final and before the snapshot is cloned. Zero values are skipped and stay 0.
        BattleParam battleParam = TBBattleContext.GetInstance().GetBattleParam();

        if (crit_ != 0)
        {
            crit_ = battleParam.GetCastCritRate(crit_);
        }

        if (defyCrit_ != 0)
        {
            defyCrit_ = battleParam.GetCastDefyCritRate(defyCrit_);
        }

        if (hit_ != 0)
        {
            hit_ = battleParam.GetCastHitRate(hit_);
        }

        if (dodge_ != 0)
        {
            dodge_ = battleParam.GetCastDodgeRate(dodge_);
        }
    }

    // 更换agent（改变除了 技能之外的所有属性）
    // 记住：原有属性将直接被改变
    protected void ChangeAgent(AgentInfo suitAgent)
    {
        // Identity fields are taken from the suit agent, while modelId_ switches to this agent's
        // own suitModelId_. The name is then rebuilt from that model id through LanguageManager.
        name_ = (suitAgent.name_ == string.Empty) ? name_ : suitAgent.name_;
        nature_ = suitAgent.nature_;
        battle_type_ = suitAgent.battle_type_;
        charactorId_ = suitAgent.charactorId_;

        modelId_ = suitModelId_;

        name_ = string.Format(AGENT_NAME_FORMAT, modelId_);
        name_ = LanguageManager.GetInstance().GetText(name_);

        // Clearing the equipment makes GetEquipmentIds return an empty list for the merged agent.
        mEquipmentIds = null;
        BattleParam battleParam = TBBattleContext.GetInstance().GetBattleParam();

        // Each stat is scaled by GetRate of 1000 plus the suit agent's value, so a suit value of 0
        // passes 1000.
        attack_ = (int)(attack_ * battleParam.GetRate(1000 + suitAgent.attack_));

        // A full agent stays full at the new max. Otherwise the per-mille share is kept: hp 300 of
        // 1000 gives 300, and a new max of 1500 gives 450. A share that truncates to 0 becomes 1
        // hp.
        if (hp_ == mMaxHp)
        {
            mMaxHp = (int)(mMaxHp * battleParam.GetRate(1000 + suitAgent.hp_));
            hp_ = mMaxHp;
        }
        else
        {
            int baifenbi = (int)(hp_ * 1f / (mMaxHp * 1f)*1000);

            mMaxHp = (int)(mMaxHp * battleParam.GetRate(1000 + suitAgent.hp_));
            int preHp_ = (int)(mMaxHp * 1f* (baifenbi * 1f / 1000));

            hp_ = preHp_ == 0 ? 1 : preHp_;
        }


        armor_ = (int)(armor_ * battleParam.GetRate(1000 + suitAgent.armor_));
        magicArmor_ = (int)(magicArmor_ * battleParam.GetRate(1000 + suitAgent.magicArmor_));

        crit_ = (int)(crit_ * battleParam.GetRate(1000 + suitAgent.crit_));
        defyCrit_ = (int)(defyCrit_ * battleParam.GetRate(1000 + suitAgent.defyCrit_));

        hit_ = (int)(hit_ * battleParam.GetRate(1000 + suitAgent.hit_));
        dodge_ = (int)(dodge_ * battleParam.GetRate(1000 + suitAgent.dodge_));

        speed_ = (int)(speed_ * battleParam.GetRate(1000 + suitAgent.speed_));

        // Hurt, attack, hp, armor, cure and holy rates are added to, not multiplied.
        castHurtRate_ += suitAgent.castHurtRate_;
        hurtRate_ += suitAgent.hurtRate_;
        PVPCastHurtRate_ += suitAgent.PVPCastHurtRate_;
        PVPHurtRate_ += suitAgent.PVPHurtRate_;

        attackRate_ += suitAgent.attackRate_;
        hpRate_ += suitAgent.hpRate_;
        armorRate_ += suitAgent.armorRate_;
        magicArmorRate_ += suitAgent.magicArmorRate_;

        beCureRate_ += suitAgent.beCureRate_;

        holyHurt_ += suitAgent.holyHurt_;
        holyArmor_ += suitAgent.holyArmor_;

        // The range flag comes from the suit agent, while the hero and boss flags stay as read
        // from the base JSON.
        isLong_ = suitAgent.isLong_;
    }

    /// <summary> 返回原始的角色信息（如果原始的没有，返回本身） </summary>  
    public AgentInfo GetOriginal()
    {
        // Agents built by Clone or the default constructor have no snapshot, so they return
        // themselves.
        return (this.orignInfo_ == null) ? this : this.orignInfo_;
    }
}
