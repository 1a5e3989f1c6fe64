/*
 * Collects the string names of battle events, so that senders and listeners share one constant per
 * event instead of retyping the text. The class holds only constants and no state.
 */
using UnityEngine;

public class BattleEvent
{
    //自动战斗攻击
    public const string BATTLE_ATTACK_EVENT = "ATTACK_EVENT";

    //自动战斗技能按钮状态
    public const string BATTLE_SKILL_BTN_EVENT = "SKILL_BTN_EVENT";

    //冻结战斗技能的表演
    public const string PAUSE_EFFECT_EVENT = "PAUSE_EFFECT_EVENT";

    //冻结战斗技能记时
    public const string PAUSE_GLOBAL_EVENT = "PAUSE_GLOBAL_EVENT";

    public const string PLAYING_EFFECT_EVENT = "PLAYING_EFFECT_EVENT";

    //继续战斗
    public const string CONTINUE_BATTLE_EVENT = "CONTINUE_BATTLE_EVENT";

    //入场动画事件（含有角色滑动，摄像机镜头切换等入场特效的动画）
    public const string ENTRANCE_ANI_EVENT = "ENTRANCE_ANI_EVENT";

    // 释放技能后表现技能ui
    public const string SKILL_CAST_UI_EVENT = "SKILL_CAST_UI_EVENT";

    public const string TOTAL_HURT_UI_EVENT = "TOTAL_HURT_UI_EVENT";

    public const string BATTLE_PK_SPEED_UI_EVENT = "BATTLE_PK_SPEED_UI_EVENT";

    //释放buff与buff挂载事件(监听表现增益类buff挂载)
    public const string BUFF_MOUNT_EVENT = "BUFF_MOUNT_EVENT";

    public const string INIT_USER_INTERFACE = "INIT_USER_INTERFACE";

    //施放技能
    public const string CAST_SKILL_EVENT = "CAST_SKILL_EVENT";

    //技能伤害表现
    public const string HURT_SKILL_EVENT = "HURT_SKILL_EVENT";

    //免疫buff事件
    public const string BUFF_IMMUNE_EVENT = "BUFF_IMMUNE_EVENT";

    //buff状态事件
    public const string BUFF_KIND_BATTLE_EVENT = "BUFF_KIND_BATTLE_EVENT";

    public const string SESSION_CHANGE = "SESSION_CHANGE";

    //农场主玩家位置缓存
    public const string PLAYER_POS_SAVE = "PLAYER_POS_SAVE";

    //续力道具用完回调
    public const string SKILL_RESERVE_FINISH = "SKILL_RESERVE_FINISH";

    //玩家本回合是否有单独续力
    public const string SKILL_RESERVE = "SKILL_RESERVE";

    //切换模型
    public const string CHANGE_MODEL_FOR_SUIT = "change_model_for_suit";

    /// <summary>
    /// From here on the values are lower-case and need not match the constant's name, so listeners
    /// should subscribe through the constant rather than the literal text.
    /// </summary>
    public const string BATTLE_CHANGE_LAYER = "battle_change_layer"; //战斗所有玩家切换渲染层级

    public const string BATTLE_AGENT_DEAD = "battle_agent_dead"; //角色死亡

    public const string BATTLE_SKILL_ITEM_PLAYER_START = "battle_skill_item_player_start"; //使用道具技能

    /// <summary>
    /// Its value differs from CONTINUE_BATTLE_EVENT, so the two are separate events even though
    /// they share the same comment.
    /// </summary>
    public const string BATTLE_SKILL_TERMINAL = "battle_skill_terminal"; //继续战斗

    public const string BATTLE_BREAK_EVENT = "battle_break_event"; //打断表现

    public const string BATTLE_DEAD_EVENT = "battle_dead_event"; //死亡表现

    /// <summary>
    /// The value is battle_power_event, not the constant's name.
    /// </summary>
    public const string BATTLE_POWERINFO_EVENT = "battle_power_event"; //出气表现

    public const string BATTLE_STATE_EVENT = "battle_state_event"; //战斗眩晕表现

    /// <summary>
    /// The value is skill_cast_rightnow, which again differs from the constant's name.
    /// </summary>
    public const string SKILL_CAN_CAST_EVENT = "skill_cast_rightnow";   //行动时立刻进行该技能的施法,方便在buff消失事件中使用

    public const string BATTLE_END_EVENT = "battle_end_event"; //战斗结束

    public const string BATTLE_INIT = "battle_init"; //战斗创建

    public const string BATTLE_RUN_BACK = "battle_run_back";//撤退	

    public const string BATTLE_BREAK_SET_ACTIVE = "battle_break_set_active";  //长信楼公会无双 设置break特效位置

    public const string BATTLE_GVG_UI_OBJECT = "battle_gvg_ui_object";  //长信楼公会无双 创建 UI l

    /// <summary>
    /// Its string differs from BATTLE_GVG_UI_OBJECT, so a listener for one does not receive the
    /// other.
    /// </summary>
    public const string BATTLE_GVG_UI_IS_DIE_SHOW = "battle_gvg_ui_is_die_show";  //长信楼公会无双 创建 UI l
    /// <summary>
    /// Its value differs from BATTLE_END_EVENT, although both carry the same comment text.
    /// </summary>
    public const string BATTLE_END_SET_ACTIVE = "battle_end_set_active";  //战斗结束

    public BattleEvent() { }
}
