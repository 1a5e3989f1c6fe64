using UnityEngine;

/// <summary>
/// 角色查找战斗目标的行为类型
/// </summary>
public enum FindTargetType
{
    /// <summary>技能目标</summary>
    skillTarget,     
    /// <summary>自己</summary>
    self,            
    /// <summary>队友</summary>
    teammate,      
    /// <summary>队友血量最少</summary>   
    teammateLowestHp,
    /// <summary>敌人</summary>
    enemyGobal,    
    /// <summary>敌方前两列</summary>   
    enemyFront,    
    /// <summary>敌方后两列</summary>   
    enemyBehind,
    /// <summary>敌方前一列</summary>    
    enemyFrontRow ,
    /// <summary>敌方后一列</summary>   
    enemyBehindRow ,
    /// <summary>敌方血量最少</summary>    
    enemyLowestHp,
    /// <summary>我方死亡英雄</summary>   
    deadteamate ,
    /// <summary>我方前一列</summary>    
    teammateFrontRow,
    /// <summary>我方后一列</summary>    
    teammateBehindRow,
    /// <summary>我方__列</summary>
    teammateColumn,
    /// <summary>我方__位</summary>
    teammate1,
    /// <summary>我方__位</summary>
    teammate2,
    /// <summary>我方__位</summary>
    teammate3,
    /// <summary>我方__位</summary>
    teammate4,
    /// <summary>我方__位</summary>
    teammate5,
    /// <summary>我方__位</summary>
    teammate6,
    enemyBeCasterFront,
    all = teammateLowestHp,
}
