using UnityEngine;

/// <summary>
/// Declaration order differs from the numbers: armor is 3, shoe 4 and glove 5.
/// </summary>
public enum EquipmentEnum
{
    weapon = 1, // 武器
    helmet = 2, // 头盔
    glove = 5, // 手套
    armor = 3,	//	铠甲
    ornament = 6,	//	首饰
    shoe = 4, // 鞋子

}
