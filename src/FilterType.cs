/// <summary>
/// 改变显示图像的滤镜类型，具体含义参见对应的shader
/// </summary>
public enum FilterType
{
    none,       //无颜色
    blind,      //失明
    silence,    //沉默
    stun,       //晕眩
    ice,        //寒冰
    fire,       //引燃
    depressed,  //虚弱
    miasma,     //瘴气
    /// <summary>
    /// crit, dead and debuff follow as 8, 9 and 10.
    /// </summary>
    crit,       // 暴击
    dead,       // 死亡
    debuff,     // 降低
    cannotReborn,
    }
