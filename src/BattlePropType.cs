/// <summary>
/// Five combined battle property levels valued one to five: physical attack and defense, hp, and
/// magic attack and defense. Zero matches none of them.
/// </summary>
public enum BattlePropType
{
    /// <summary>综合物理攻击属性</summary>
    AttackLevel = 1,       
    /// <summary>综合物理防御属性</summary>
    ArmorLevel = 2,        
    /// <summary>综合生命值属性</summary>
    HpLevel = 3,           
    /// <summary>综合魔法攻击属性</summary>
    MagicAttackLevel = 4,   
    /// <summary>综合魔法防御属性</summary>
    MagicArmorLevel = 5,    
}  
