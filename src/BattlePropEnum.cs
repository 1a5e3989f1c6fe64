/// <summary>
/// Numbers 1 to 20 equal the same-named AgentAttributeType members. No member is 0, so a default
/// value names no property, and doubleArmor (101) has no counterpart.
/// </summary>
public enum BattlePropEnum
{
    /// <summary>攻击</summary>
    attack = 1,
    /// <summary>生命</summary>
    hp = 2,    
    /// <summary>护甲</summary>
    armor = 3,   
    /// <summary>魔防</summary>
    magicArmor = 4,  
    /// <summary>暴击</summary>
    crit = 5,   
    /// <summary>格档</summary>
    defyCrit = 6, 
    /// <summary>命中</summary>
    hit = 7,    
    /// <summary>闪避</summary>
    dodge = 8,   
    /// <summary>速度</summary>
    speed = 9,
    /// <summary>施加伤害比例</summary>
    castHurtRate = 10, 
    /// <summary>受到伤害比例</summary>
    hurtRate = 11,   
    /// <summary>PVP施加伤害比例</summary>
    PVPCastHurtRate = 12,
    /// <summary>PVP受到伤害比例</summary>
    PVPHurtRate = 13,
    /// <summary>攻击比例</summary>
    attackRate = 14,  
    /// <summary>血量比例</summary>
    hpRate = 15,
    /// <summary>护甲比例</summary>
    armorRate = 16,
    /// <summary>魔防比例</summary>
    magicArmorRate = 17,
    /// <summary>治疗效果</summary>
    beCureRate = 18, 
    /// <summary>神圣伤害</summary>
    holyHurt = 19,  
    /// <summary>神圣防御</summary>
    holyArmor = 20, 
    penetrate,
}
