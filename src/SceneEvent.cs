/// <summary>
/// Holds string constants that name events, grouped by feature: main scene, chat, store, guide,
/// loading, activities, guild, equipment, battle and more. The class has no other members. Each is
/// a C# const, so its value is compiled into every caller, and a changed value takes effect in a
/// caller only after that caller is rebuilt. A value does not always follow its identifier:
/// CAN_REFRESH_EQUIP_PANEL holds "canfresh", LOAD_CHAT holds "LoadChat" and EMBATTLE_CLICK_ITEM
/// holds "battle_click_item". So search by the constant's name rather than by a value guessed from
/// it.
/// </summary>
public class SceneEvent
{

    //Main Scene
    /**
     * 获取玩家信息，一般用于刷新界面首页。
     */ 
    public const string FETCH_PLAYER_INFO = "fetch_player_info";


    public const string COST_INFO_EVENT = "cost_info_event";

    public const string DROP_INFO_EVENT = "drop_info_event";

    public const string REFRESH_GIFT_EVENT = "refresh_gift_Event";

    //chat
    public const string FETCH_CHAT_INFO = "fetch_chat_info";

    /**
     * 聊天界面获取聊天信息后调用更新方法,同时Mainscene主界面也要收到响应。
     */ 
    public const string REFRESH_CHAT_AFTER_FETCH = "refresh_chat_after_fetch";

    //Store
    /**
     * 商店打开界面后,回调调用的事件,用于刷新界面。
     */ 
    public const string REFRESH_STORE_SUCCEED = "refresh_store_succeed";

    /**
     * 商店在点击立即购买按钮以后触发的事件，用于刷新界面存在的物品(去除已经购买过的物品),参数直接发string数组（StoreModule中的成员token）
     */ 
    public const string BUY_STORE_ITEM = "buy_store_item";

    public const string BUY_GUILD_SHOP_ITEM = "BUY_GUILD_SHOP_ITEM";
    /**
     * 逐个弹出"立即挑战"，"自动挑战"等按钮的事件
     */ 
    public const string OP_BUTTON_ANIMATION = "op_button_animation";

    /**
     * 设置队伍界面点击英雄的事件，用于反响刷新界面。
     */ 
    public const string EMBATTLE_CLICK_ITEM = "battle_click_item";

    /**
     * 引导开始的事件
     */
    public const string GUIDE_INIT_EVENT = "guide_init_event";
    /**
     * 引导网络检测事件
     */
    public const string GUIDE_NETWORK_EVENT = "guide_network_event";
    /**
     * 传参
     */
    public const string GUIDE_SEND_EVENT = "guide_send_event";

    public const string GUIDE_START_EVENT = "guide_start_event";
    public const string GUIDE_ALL_END_EVENT = "guide_all_end_event";

    public const string UI_CLOSE = "ui_close";

    public const string UI_INIT_COMPLETE = "ui_init_complete";

    public const string END_BATTLE_SUNCCESS = "end_battle_sunccess";

	/**
	 * 卖出界面关闭的时候。
	 */ 
	public const string CLOSE_SELL_PANEL = "close_sell_panel";

    /**
     * 重构材料界面
     */
    public const string ANEW_LOAD = "anew_load";

    /**
    * 刷新临时背包
    */
    public const string REFRESH_TEMP_ITEM = "refresh_temp_item";


	public const string CLOSE_TEMP_PANEL = "close_temp_panel";

    /**
     * 发送要进入新场景的事件，BJE收到以后将按FadeOut的玩家进度开始执行载入操作
     */
    public const string START_NEW_SCENE1 = "start_new_scene1";
    public const string START_NEW_SCENE2 = "start_new_scene2";

    public const string PRE_START_NEW_SCENE = "pre_start_new_scene";

    /**
     * 发送离开某个场景的事件，接收Object会释放掉自己
     */
    public const string END_SCENE = "end_scene";

    //artena
    public const string ARENA_UNIT_TIP = "arena_unit_tip";
    //notif icon
    public const string NOTIF_UI = "notif_ui";
	
	public const string DISAPPEAR_AND_ICONNOTIF = "disappear_and_iconNotif";

    //---- role hero---
    public const string UPGRADE_LEVEL = "upgrade_level";
    /**
     * 刷新职业英雄属性
     */ 
    public const string RESFRESH_HERO_PROP = "refresh_hero_prop";
    /**
	 * 刷新卡包数据
	 */
    public const string TASK_INIT = "TASK_INIT";

    /**
	 * 刷新卡包数据
	 */
    public const string DAILY_INIT = "daily_init";


    /* 大天使 data change */
    public const string EIDOLON_TALENT_NOTICE = "eidolon_talent_notice";
    /* 大天使抽取数据更新 */
    public const string CHANGE_EIDOLON_LOT_INIT = "change_eidolon_lot_init";

    /* syn_build */
    public const string SYNC_BUILD_NOTIFY_EVENT = "sync_build_notify_event";

    //新的神影 
    public const string ADD_NEW_EIDOLON = "add_new_eidolon";

    //返回刷新印环
    public const string BACK_REFRESH_PANEL = "back_refresh_panel";

    //返回刷新神影图鉴
    public const string BACK_REFRESH_EIDOLONHANDBOOK_PANEL = "back_refresh_eidolonhandbook_panel";

    //返回刷新神影图鉴左边列表
    public const string BACK_REFRESH_EIDOLONHANDBOOK_PANEL_LIST = "back_refresh_eidolonhandbook_panel_list";

    //刷新仓库的物品
    public const string REFRESH_WAREHOUSE_ITEM = "refresh_warehouse_item";

	/**
	 * 退出游戏
	 */
	public const string LOGOUT = "logout";


	/**
	 * 活动数据更新
	 */ 
	public const string ACTIVITY_UPDATE = "activity_update";

    //UI 界面进行充值成功回调监听
    public const string CHARGE_SUCCESS = "charge_success";

    /**
     * 请求活动配置
     */
    public const string REQUEST_ACTIVITY_UPDATE = "request_activity_update";

	/**
	 * 活动领取状态改变
	 */
	public const string ACTIVITY_RECEIVE_STATE_CHANGE = "activity_receive_state_change";
   
    /**
	 * 其他活动红点更新相关字段
	 */ 
	public const string OTHER_ACTIVITY_NOTIF_UPDATE = "other_activity_notif_update";

	//--------数据更新的时候才会出发的
	public const string OTHER_ACTIVITY_TAB_NOTIF_UPDATE = "other_activity_tab_notif_update";
	public const string NP_ACTIVITY_TAB_NOTIF_UPDATE = "np_activity_tab_notif_update";

    //---------数值更新的时候,红点数据更新/预留-----------------
    public const string NP_ACTIVITY_CUR_VALUE_UPDATE = "np_activity_cur_value_update";
    //---------数值更新的时候,红点数据更新/预留-----------------
    public const string NP_ACTIVITY_DATA_UPDATE = "np_activity_data_update";

    public const string NP_ACTIVITY_PANEL_CLOSE = "np_activity_panel_close";
    /**
	 * 打开默认的界面发出的事件
	 */ 
	public const string OPEN_DEFAULT_PANEL = "open_default_panel";

    //恢复战斗里UI
    public const string RECOVERY_UI_IN_BATTLE = "recovery_ui_in_battle";

    //成就值改变
    public const string ACHIEVE_VALUE_CHANGED = "achieve_value_changed";

    public const string CLOSE_BUTTON = "close_button";

    public const string OPEN_BUTTON = "open_button";

    public const string FIRST_PAY_ACTIVITY_CLOSE = "first_pay_act_close";

	//Vip信息更新
	public const string VIP_INFO_UPDATE = "vip_info_update";

	//玩家信息更新
	public const string PLAYER_INFO_UPDATE  = "player_info_update";

	//离开公会后恢复3D UI
	public const string LEAVE_GUILD_RECOVERY_3D_UI  = "leave_guild_recovery_3d_ui";

	//聊天 音量开关
	public const string UPDATE_AUDIO_MUTE_STATE = "update_audio_mute_state";
    //公会成员变更的时候，广播此事件 
	public const string UPDATE_GUILD_MEMBERS = "update_guild_members";

    /**
     * 合成英雄上阵
     */
    public const string UNIT_INIT_COMPLETE = "unit_init_complete";

    /**
     * 战斗结束进入动画播放阶动画段
     */
    public const string UI_RECORD_FINISH = "ui_record_finish";

    public const string EIDOLON_STORY_REFRESH = "eidolon_story_refresh";
    public const string SDK_LOGIN_CALLBACK = "sdk_login_callback";
    public const string EIDOLON_INFO_REFRESH = "eidolon_info_refresh";
    public const string HERO_MODEL_CHANG_EQUIPMENT = "hero_model_chang_equipment";

    //event during result
    public const string CHANG_EQUIPMENT = "chang_equipment";
    //1、刷新阵容界面
    public const string EMBATTLE_CHANGE = "embattle_change";

    //2、引导指南针提示
    public const string EMBATTLE_ADVIACE_SHOW = "embattle_adviace_show";

    //3、引导阵容刷新
    public const string EMBATTLE_GUIDE_CHANGE = "embattle_guide_change";
    //4、故事界面星级提示监听
    public const string STORY_STAR_TIP = "story_star_tip";


    //事件刷新神影主界面tag提示
    public const string EIDOLON_TIP_CHANGE = "eidolon_tip_change";
    //事件刷新装备主界面tag提示 
    public const string EQUIP_TIP_CHANGE = "equip_tip_change";
    //点击角色主界面是否可操作监听
    public const string SHIELD_PLAYER_ACTION = "shield_player_action";
    //湖人神影故事完成
    public const string EIDOLON_MAP_UPDATE = "eidolon_map_update";

    //事件刷新神影详情界面
    public const string EIDOLON_TIP_ALL_CHANGE = "eidolon_tip_all_change";
    //刷新神影详情需要刷新印环
    public const string EIDOLON_TIP_RUNE = "eidolon_tip_rune";



    public const string ADD_BUILD_SUCCESS = "add_build_success";

    //事件刷新英雄主界面主界面tag提示
    public const string HERO_TIP_CHANGE = "hero_tip_change";
    public const string BATTLE_FINISH_ENTER = "battle_finish_enter";

    public const string AWAKE_TIP_CHANGE = "awake_tip_change";

    public const string AWAKE_INFO_REFRESH = "awake_info_refresh";
	//任务提示
	public const string TASK_TIP="task_tip";

	public const string TASK_UI_TIP="task_ui_tip";
    //刷新神影关卡数据
    public const string REFRESH_NEW_CHPTER_INFO = "refresh_new_chapter_info";

    /**
     *是否正在引导状态变化
     */
    public const string GUIDING_STATE_CHANGE = "guiding_state_change";

    /**
     * 神影试炼更新
     */
    public const string REFRESH_EIDOLON_TRIALS_UI = "refresh_eidolon_trials_ui";

    /**
     * changeTeam后更新embattleAttackPanel
     */
    public const string REFRESH_ATTACK_TEAM = "refresh_attack_team";

    /**
     *穿上装备事件
     */
    public const string PUTON_EQUIP = "puton_equip";
    /**
     *脱下装备事件
     */
    public const string TAKEOFF_EQUIP = "takeoff_equip";
    /**
     *发出角色战力改变事件
     */
    public const string BATTLEVAL_CHANGE = "battleValChange";

    /**
     * 试炼 tip
     */
    public const string TRIALS_TIP = "trials_tip";


	/**
	 * 活动刷新状态
	 */ 
	public const string REFRESH_ACTIVITY ="refresh_activity";

	/// <summary>
	/// 加载登录Scene公共资源完成
	/// </summary>
	public const string LOAD_COMMON_RES_FINISH = "load_common_res_finish";

	/// <summary>
	/// 加载策划表完成
	/// </summary>
	public const string LOAD_CONFIG_FINISH = "load_config_finish";
	/// <summary>
	/// 加载公共资源AB文件
	/// </summary>
	public const string LOAD_COMMON_AB_FINISH = "load_common_ab_finish";
	/// <summary>
	/// 检测版本完成
	/// </summary>
	public const string CHECK_VERSION_FINISH = "check_version_finish";
	/// <summary>
	/// 完成ab同步
	/// </summary>
	public const string SYNC_AB_FINISH = "sync_ab_finish";
	/// <summary>
	/// 完成配置同步
	/// </summary>
	public const string SYNC_CONFIG_FINISH = "sync_config_finish";
	/// <summary>
	/// 进入游戏
	/// </summary>
	public const string START_GAME = "start_game";

	//----------------WorldMap-------------------
	//数据更新成功
	public const string STORY_MAP_INFO_REFRESH = "story_map_info_refresh";
	public const string REFRESH_HERO_DATA = "refresh_hero_data";
	//强制画地图后发送此事件
	public const string STORY_MAP_INFO_REFRESH_OK = "story_map_info_refresh_ok";
	//友方神影切换
	public const string SWITCH_EIDOLON = "switch_eidolon";
    //合战界面刷新
    public const string GRAPPLE_EMBATTLE_REFRESH = "grapple_embattle_refresh";
    //合战界面状态切换
    public const string GRAPPLE_REFRESH_STATE = "grapple_refresh_state";
    //合战界面阵容拖动
    public const string GRAPPLE_TEAM_DRAG_EVENT = "grapple_team_drag_event";
    //合战界面战败
    public const string GRAPPLE_BATTLE_LOST_EVENT = "grapple_battle_lost_event";

    //神影详细界面prefab创建完成
    public const string EIDOLON_INFO_CLICK_CREATED_PREFAB = "eidolon_info_click_created_prefab";

    //关闭修改dragonvein面板数据刷新
    public const string DRGON_ITEM_REFRESH_INFO = "drgon_item_refresh_info";


    #region 科技的notif tip
    //压制神
    public const string ARENA_EIDOLON_NOTIF = "arena_eidolon_notif";
    //合战神
    public const string EIDOLON_GRAPPLE_NOTIF = "eidolon_grapple_notif";
    //夺宝奖励
    public const string ROB_REWARD_NOTIF = "rob_reward_notif";
    //公会任务
    public const string GUILD_TASK_NOTIF = "guild_task_notif";
    //公会申请
    public const string GUILD_APPLY_NOTIF = "guild_apply_notif";
    //任务界面的tip
    public const string GUILD_TASK_INIT = "GUILD_TASK_INIT";

    //公会值
    public const string GUILD_POINT_NOTIF = "guild_point_tip";
    //公会捐献
    public const string GUILD_DONATE_NOTIF = "guild_donate_tip";

    //公会值不足
    public const string GUILD_POINT_DONT_HAVE = "guild_point_dongt_have";

    public const string VIP_LV_UP = "vip_lv_up";

    public const string LOGIN_OVER = "login_over";
    #endregion


    //emmbettle 刷新EmbattleLiteItem 
    public const string EMBATTLE_CHANGE_EVENT = "embattle_change_event";

    //主线任务值改变通知
    public const string MAIN_TASK_VALUE_UPDATE = "main_task_value_update";

    //日常任务值改变通知
    public const string DAILY_TASK_VALUE_UPDATE = "daily_task_value_update";
    //刷新主面板主线任务提示
    public const string REFRESH_BASE_PANEL_MAIN_TASK_TIP = "refresh_base_panel_main_task_tip";

    //聊天界面创建完成
    public const string LOAD_CHAT = "LoadChat";

    //主页面 时装刷新
    public const string REFRESH_HERO_FASHION_MODEL = "refresh_hero_fashion_model";

    //界面上的随从切换
    public const string REFRESH_INTERLUDE_FOLLOWER = "refresh_interlude_follower";

    //the event of fashion add
    public const string FASHION_ADD_EVENT = "fashion_add_event";
    //the event of ornament refresh
    public const string ORNAMENT_EVENT = "ornament_event";
    //the event of rob once more(guode+1 is success)
    public const string ROB_ONCE_MORE = "rob_once_more";
    //event of rob once more callback
    public const string ROB_ONCE_MORE_CALLBACK = "rob_once_more_callback";
    //the event of advance medal init material
    public const string ADVANCE_MEDAL_INIT_MATERIAL = "advance_medal_init_material";

    //红点刷新通知
    public const string REFRESH_CHAT_RED = "refresh_chat_red";
    //消息已读刷新红点
    public const string RECEIVE_MSG_AND_REFRESH_RED = "receive_msg_and_refresh_red";

    //刷新好友申请界面
    public const string NEED_REFRESH_FRIEND_REQUEST = "need_refresh_friend_request";

    //故事界面刷新
    public const string STORY_EIDOLON_NOTIF = "story_eidolon_notif";

    //app分享完成
    public const string APP_SHARE_OVER = "app_share_over";

    //show chatpanel
    public const string SHOW_CHAT_PANEL = "show_chat_panel";

    //main city button state
    public const string CALL_BTN_STATE = "call_btn_state";

    //honor state
    public const string HERO_HONOR_STATE_CHANGE = "hero_honor_state_change";

    //honor id
    public const string HERO_HONOR_ID_CHANGE = "hero_honor_id_change";

    //open growthfund event
    public const string OPEN_GROWTH_FUND_EVENT = "open_growth_fund_event";

    //offlinereward event
    public const string OFFLINE_REWARD_GET_EVENT = "offline_reward_get_event";

    public const string UPDATE_WORLD_MAP_TASK = "update_world_map_task";

    // 对话NPC
    public const string CHAT_WITH_NPC = "chat_with_npc";
    public const string ON_EQUIPMENT_ITEM_CLICK = "on_equipment_cilck";

    public const string REFRESH_LIMEUP_LIST = "refreshLineup";

	public const string EQUIP_TIP = "equip_tip";

    //神影进阶提示
    public const string EIDOLON_IS_CAN_PROMOTE = "eidolon_is_can_promote";

    //公会名称
    public const string GUILD_NAME = "guild_name";

    public const string EQUIP_PANEL_EIDOLON_CLICK = "equip_eidolon_clickItem";

    //逻辑层发出修改了玩家名字，通知3DUI刷新名字
    public const string MODIFY_PLAYER_NAME = "modify_player_name";

    //vip等级升级
    public const string VIP_LV_UPGRADE = "vip_lv_upgrade";

    public const string AddMainTaskInfo = "add_main_task_info";


    /*当最上面的界面收到此消息的时候，刷新一下背包*/
    public const string CAN_REFRESH_EQUIP_PANEL = "canfresh";
    //装备或者卸载装备
    public const string EQUIP_PANEL_EQUIP_CHANGE = "Equipment_panel_equipment_change";
    /**
     * 拖动战场
     */
    public const string DRAG_BATTLE_CAMERA = "drag_battle_camera";

    //进入体力不足界面后点击试用vip时调用
    public const string REFRESH_OFFLINE_BTN = "refresh_offline_btn";

    //输出公会财富的时候用这个参数
    public const string GUILD_WEALTH_CHANGE = "Guild_wealth_change";

    //挂机完成时候会关闭印环面板
    public const string CLOSE_RUNE_PANELS = "close_rune_panels";

    /*告诉前世今生界面有数据进来了*/
    public const string SET_TITLE_TYPE = "set_title_type";

    /*为了数据的即使性，给结婚界面加一个设置两个角色名称的广播*/
    public const string SET_COUPLE_NAME = "set_couple_name";

    /*结婚任务清空数据后的界面刷新*/
    public const string REFRESH_MARRIED_TASK = "refresh_married_task";

    //刷新噩梦副本次数
    public const string REFRESH_NIGHTMARE_COUNT = "refresh_nightnare_count";

    //发出刷新噩梦副本按钮状态
    public const string REFRESH_FB_BTN_ACTIVE = "refresh_fb_btn_active";

    //公会领地拖拽结束
    public const string DRAG_GUILD_LAND_OCCUPY_END = "drag_guild_land_occupy_end";

    // 同步神影得到状态
    public const string EIDOLON_CAN_SUMMON = "eidolon_can_summon";
    //暂停与继续战斗
    public const string BATTLE_PAUSE_OR_CONTINUE = "battle_pause_or_continue";
    public const string BATTLE_CONTINUE = "battle_continue";
    //结束战斗并关闭
    public const string BATTLE_END_CLOSE = "battle_end_close";
}
