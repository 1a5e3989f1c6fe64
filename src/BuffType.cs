/// <summary>
/// Values are explicit and skip 6 to 8 and 20 to 89. An unnumbered new member placed after special
/// would become 91.
/// </summary>
public enum BuffType
{
    none = 0,			//无BUFF
    state = 1,          //状态类，被拉到场外，场外无法被攻击，回合结算使用
    countState = 2,     //计数类状态 回合数重置
    specialHurt = 3,    //特殊伤害类 在攻击流程及回合结算增加伤害
    changeHurt = 4,     //改变受到的伤害 在攻击结算阶段使用
    changeCure = 5,     //改变受到的治疗值 在治疗流程中使用
    hpArmor = 9,        //增加护盾值，回合结束使用
    reboundHurt = 10,    //伤害反弹，反射性（技能）伤害在攻击结算阶段
    vampire = 11,        //技能吸血给技能PPt
    hurtConverseCure = 12,//伤害转治疗类
    changeCastHurt = 13,//改变施加的生命伤害(变向给自己来个治疗)
    revive = 14,//复活
    autoAjustProp = 15,//自动调整属性
    changeProp=16,//修改属性
    turnChangeProp = 17,//每回合修改属性
    armorShield = 18,//增加物理护盾
    magicArmorShield = 19,//增加魔法护盾



    special = 90,//特殊状态
}
