/// <summary>
/// The values are not in numeric order: default_type is 100 and pre_start_game 99, ahead of
/// start_game at 0.
/// </summary>
public enum GuideBattleType
{
    default_type=100,//直接回合结束
    pre_start_game = 99,//开始前准备
    start_game = 0,//游戏开始
    end_game = 1,//游戏回合结束
    skill_can_cast = 2,//技能可以释放
    skill_pre_cast = 3,//技能释放前
    skill_post_cast = 4,//技能释放后
    player_death = 5,//玩家死亡
    finish_battle = 6,//战斗结束
}
