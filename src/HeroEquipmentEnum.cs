using UnityEngine;

/// <summary>
/// Slot numbers differ from EquipmentEnum; all sits at 6, before wing at 7.
/// </summary>
public  enum HeroEquipmentEnum
    {

        all = 6, // 已穿戴装备总数
        weapon = 0, // 武器
        helmet = 1, // 头盔
        ornament = 2, // 首饰
        armor = 3, // 铠甲
        glove = 4, // 手套
        shoe = 5, // 鞋子
        wing = 7, // 护符
        body = 8, // 身体
}
