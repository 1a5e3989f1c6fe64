/// <summary>
/// Each lock's comment lists the int[] it expects, and Intimacy and CostCoin take two ints. zero is
/// 0 with no parameters, the rest start at 1001, and the next free number is 1013.
/// </summary>
public enum HonorLockType {
    /// <summary>
    /// 无任何限制
    /// </summary>
    zero = 0,
    /// <summary>
    /// 玩家等级限制
    /// int[]{等级值}
    /// </summary>
    HeroLevel=1001,
    /// <summary>
    /// 玩家VIP等级
    /// int[]{VIP等级值}
    /// </summary>
    VipLevel=1002,
    /// <summary>
    /// 斗场的排名限制(列表中有角色，就算激活了)
    /// int[]{排名值}
    /// </summary>
    BattleRank = 1003,
    /// <summary>
    /// 关卡的排名(列表中有角色，就算激活了)
    /// int[]{排名值}
    /// </summary>
    LevelRank = 1004,
    /// <summary>
    /// 竞技场的排名限制(列表中有角色，就算激活了)
    /// int[]{排名值}
    /// </summary>
    ArenaRank = 1005,
    /// <summary>
    /// 神将排名限制(列表中有角色，就算激活了)
    /// int[]{排名值}
    /// </summary>
    EidolonRank = 1006,
    /// <summary>
    /// 结婚
    /// int[]{配偶ID}
    /// </summary>
    Marry = 1007,
    /// <summary>
    /// 好友亲密度
    /// int[]{好友ID,亲密度}
    /// </summary>
    Intimacy = 1008,
    /// <summary>
    /// 角色花费
    /// int[]{英雄ID,货币数量}
    /// </summary>
    CostCoin = 1009,
    /// <summary>
    /// 宠物进化
    /// int[]{宠物ID,进化等级}
    /// </summary>
    DragonId = 1010,
    /// <summary>
    /// 宠物收集
    /// int[]{收集个数}
    /// </summary>
    DragonNum = 1011,
    /// <summary>
    /// 神秘宝箱
    /// int[]{道具ID}
    /// </summary>
    HonorBagItem = 1012,
}
