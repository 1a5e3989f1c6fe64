/// <summary>
/// 神将战力属性标签
/// </summary>
using UnityEngine;

// 界面分页标识
public enum EidolonBattleType
{
    /// <summary>
    /// all is 0, and eidolon_atk_total is 5, after the four class tabs.
    /// </summary>
    all = 0,  //综合    
    eidolon_attack_type = 1,    //输出
    eidolon_magic_type = 2,//法师
    eidolon_defense_type = 3, //防御
    eidolon_support_type = 4,   //辅助
    eidolon_atk_total = 5,  //总战力
};
