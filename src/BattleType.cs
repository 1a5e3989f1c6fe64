using UnityEngine;

// 英雄模板定位类型
public enum BattleType
{
    /// <summary>输出</summary>
    Attack = 1,
    /// <summary>防御</summary>
    Defense = 2,
    /// <summary>辅助</summary>
    Support = 3,
    /// <summary>平衡</summary>
    Balance = 4,
}
