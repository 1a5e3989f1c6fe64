/// <summary>
/// 建筑类型
/// </summary>
public class BuildType
{
    // 圣树86100
    public const int MiracleTree = 86100;
    // 竞技宫殿86101
    public const int ArenaPalace = 86101;
    // 工会大厅86102
    public const int Consortium = 86102;
    // 世界图鉴86103
    public const int WorldHandbook = 86103;
    // 金铲铲86104
    public const int GoldMine = 86104;
    // 勇士之路86105
    public const int BraveRoad = 86105;
    // 扣丁86106
    public const int PachyotiaSite = 86106;
    // 暗影岛86107
    public const int ShadowIsland = 86107;
    // 两界之门86108
    public const int TimeTheHolyLand = 86108;
    // 50级龙魂熔炉86109
    public const int DragonSoulFurnace = 86109;
    // 重生之泉86110
    public const int SpringOfRebirth = 86110;
    // 商店86111
    public const int Shop = 86111;
    // 上古召唤86112
    public const int CallofAncient = 86112;
    // 魔法屋86113
    public const int MagicHouse = 86113;
    // 悬赏任务86114
    public const int Contract = 86114;
    // 工会建筑86120
    public const int GuildBuild = 86120;
}
