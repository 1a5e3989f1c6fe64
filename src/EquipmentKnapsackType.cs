/*
 * Constant id bounds for hero equipment fragments, ordinary and fashion equipment, medals,
 * artifact fragments and hero ids. Nothing here checks an id, so callers must compare ids against
 * each min and max pair themselves.
 */
using UnityEngine;

/// <summary>
/// 用于区分发送给后台的数据是属于那个类型 背包的类型
/// </summary>
public class EquipmentKnapsackType
{
    // 英雄装备碎片 8000 - 8099
    public const int HeroMinEquipmentDebris = 8000;
    public const int HeroMaxEquipmentDebris = 8099;
    // 普通装备
    public const int HeroMinEquipment = 800001;
    public const int HeroMaxEquipment = 809999;
    public const int minHeroId = 1;
    public const int maxHeroId = 100;
    //神装
    public const int FashionMinEquipment = 830001;
    public const int FashionMaxEquipment = 869999;
    // 勋章的数据
    public const int MedalMin = 870000;
    public const int MedalMax = 879999;
    //圣物数据
    public const int ArtifactDebrisMin = 8801;
    public const int ArtifactDebrisMax = 8899;
}
