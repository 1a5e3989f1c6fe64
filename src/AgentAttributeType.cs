/// <summary>
/// Values 1 to 20 match the numbers in the comments and in BattlePropEnum; doubleArmor jumps to
/// 101.
/// </summary>
public enum AgentAttributeType
{
    none,
    attack,  //攻击1
    hp,      //血量2
    armor,   //护甲3
    magicArmor,  //魔防4
    crit,    //暴击5
    defyCrit,  //格档6
    hit,     //命中7
    dodge,   //闪避8
    speed,   //速度9
    castHurtRate,    //施加伤害比例10
    hurtRate,        //受到伤害比例11
    PVPCastHurtRate, //PVP施加伤害比例12
    PVPHurtRate,     //PVP受到伤害比例13
    attackRate,     //攻击比例14
    hpRate,         //血量15
    armorRate,      //护甲16
    magicArmorRate, //魔防17
    beCureRate,    //治疗效果18
    holyHurt,       //神圣伤害19
    holyArmor,      //神圣防御20

    doubleArmor = 101,
}
