using UnityEngine;

/// <summary>
///  头像界面语言库的key，因界面字段不在L的主语言库里，故在这里定义key做映射
/// </summary>

[System.Serializable]
public enum HeadLanguageKey
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no key.
    /// </summary>
    null_key = 1,        // 无key
    modify_head_btn = 2,  // 更换头像按钮
    modify_player_name_btn = 3,  //更改名字
    game_bbs_btn = 4,  //游戏论坛
    problem_feedback_btn = 5,    //问题反馈
    system_setting_btn = 6,  //系统设置
    back_login_btn = 7,  //返回登录界面
    player_exp_label = 8 ,  //经验值
    player_id_label = 9,   //账号ID
    player_guild_label = 10, //所属公会
    player_level_in_head = 11, //头像砖石等级
    modify_name_title = 12  , //修改名称标题
    input_modify_name = 13, //改名文本字段
    cost_modify_name = 14  , //改名花费金砖数量
    confim_modify_btn = 15  , //确认更改按钮
    problem_bug_label = 16,    //游戏BUG
    problem_complaint_label = 17,//投诉顾客
    problem_addvise_label = 18,//意见建议
    problem_other_label = 19,  //其他
    problem_confirm_btn = 20,  //问题提交按钮
    input_problem_label = 21,  //问题附加描述
    game_music_label = 22,      //游戏音乐
    game_sound_effect_label = 23,  //游戏音效
    twelve_get_pp_label = 24,      //12点获取pp
    eighteen_get_pp_label = 25,    //18点获取pp
    get_pp_full_label = 26,//pp回复当前是否已满
    battle_attacked_label = 27,  //战斗受到攻击显示
    /// <summary>
    /// Number 28 is unused; push_title_label is 29.
    /// </summary>
    push_title_label = 29,  //推送文字标题
    basic_head_label = 30,//基础头像
    eidolon_head_label = 31,//武将头像
    eidolon_head_get_label = 32,//集齐海报6张图片
    special_head_label = 33,//特殊头像
    special_head_get_label = 34, //达成指定英雄等级开启

    /// <summary>
    /// The result messages continue from 35, so a new key takes an unused number such as 40.
    /// </summary>
    change_name_success = 35, //更改名字成功
    head_modify_success = 36, //头像修改成功
    head_modify_fail = 37, //头像修改失败
    confirm_buy_head = 38,//确认买头像
    buy_head_success = 39,//购买头像成功
}
