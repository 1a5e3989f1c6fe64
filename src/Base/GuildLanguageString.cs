/*
 * Holds the language keys used by the guild screens as read-only string fields on a lazily created
 * singleton. Each field's value is a key string. In most fields the value equals the field name,
 * but a few differ, and the value is what a caller receives. GetInstance builds the object on
 * first use. Discard drops the static reference, so the next GetInstance builds a new object with
 * the same values.
 */
namespace Base
{
	/// <summary>
	/// All members except the singleton plumbing are readonly instance fields, so they are read
	/// through GetInstance and their values are fixed once the object is built.
	/// </summary>
	public  class GuildLanguageString
	{
		/// <summary>
		/// Stays null until the first GetInstance; Discard sets it back to null.
		/// </summary>
		private static GuildLanguageString instance_ = null;
		
		/// <summary>
		/// Field initialisers run in the private constructor, so every key below is set as soon as
		/// GetInstance first returns.
		/// </summary>
		public readonly string null_key = "null_key";
		/// <summary>
		/// Keys for the guild list, ranking, search and creation screens. Each value repeats its
		/// field name exactly.
		/// </summary>
		public readonly string guild_list = "guild_list";
		public readonly string guild_rank = "guild_rank";
		public readonly string reflesh_guild_list = "reflesh_guild_list";
		public readonly string find_guild = "find_guild";
		public readonly string create_guild = "create_guild";
		public readonly string input_guild_name = "input_guild_name";
		public readonly string search_guild = "search_guild";
		public readonly string no_suck_guild = "no_suck_guild";
		public readonly string create_guild_desc = "create_guild_desc";
		
		/// <summary>
		/// Keys for the guild's own screens: applying and cancelling, the activity entries,
		/// president and member roles and rights, applications, logs, members, wealth, management,
		/// joining and dismissing.
		/// </summary>
		public readonly string guild_name_tip = "guild_name_tip";	
		public readonly string guild_applyfor = "guild_applyfor";	
		public readonly string guild_cancal_applyfor = "guild_cancal_applyfor";	
		public readonly string guild_view = "guild_view";	
		public readonly string guild_turnplate = "guild_turnplate";	
		public readonly string guild_shop = "guild_shop";	
		public readonly string guild_boss = "guild_boss";	
		public readonly string guild_fight = "guild_fight";	
		public readonly string guild_function_open = "guild_function_open";	
		public readonly string guild_function_condition = "guild_function_condition";	
		public readonly string guild_presidert_name = "guild_presidert_name";	
		public readonly string guild_member_manage = "guild_member_manage";	
		public readonly string guild_manage = "guild_manage";	
		public readonly string guild_right_appointed_vicepresident = "guild_right_appointed_vicepresident";	
		public readonly string guild_right_appointed_member = "guild_right_appointed_member";	
		public readonly string guild_right_assignment_president = "guild_right_assignment_president";	
		public readonly string guild_right_expel_out_guild = "guild_right_expel_out_guild";	
		public readonly string guild_application_agree = "guild_application_agree";	
		public readonly string guild_application_refuse = "guild_application_refuse";	
		public readonly string guild_log_title = "guild_log_title";	
		public readonly string guild_contribute = "guild_contribute";	
		public readonly string guild_duty_president = "guild_duty_president";	
		public readonly string guild_duty_vicepresident = "guild_duty_vicepresident";	
		public readonly string guild_duty_member = "guild_duty_member";	
		public readonly string guild_member_list_title = "guild_member_list_title";	
		public readonly string guild_wealth_title = "guild_wealth_title";	
		public readonly string guild_persion_contribute = "guild_persion_contribute";	
		public readonly string guild_quit = "guild_quit";	
		public readonly string guild_quit_tip = "guild_quit_tip";	
		public readonly string guild_add_friend = "guild_add_friend";	
		public readonly string guild_visit = "guild_visit";	
		public readonly string guild_level = "guild_level";	
		public readonly string guild_wealth = "guild_wealth";	
		public readonly string guild_update = "guild_update";	
		public readonly string guild_apply_list_title = "guild_apply_list_title";	
		public readonly string guild_basic_info = "guild_basic_info";	
		public readonly string guild_apply_join = "guild_apply_join";	
		public readonly string guild_cancel_apply_join = "guild_cancel_apply_join";	
		public readonly string guild_name_title = "guild_name_title";	
		public readonly string guild_icon_name_title = "guild_icon_name_title";	
		public readonly string guild_input_name_tip = "guild_input_name_tip";	
		public readonly string guild_create = "guild_create";	
		public readonly string guild_manage_title = "guild_manage_title";	
		public readonly string guild_info = "guild_info";	
		public readonly string guild_member = "guild_member";	
		public readonly string guild_join_guild_manager = "guild_join_guild_manager";	
		public readonly string guild_change_badge = "guild_change_badge";	
		public readonly string guild_modify_bulletin = "guild_modify_bulletin";	
		public readonly string guild_confirm = "guild_confirm";	
		public readonly string guild_devote = "guild_devote";	
		public readonly string guild_task = "guild_task";	
		public readonly string guild_current_level = "guild_current_level";	
		public readonly string guild_update_need_wealth = "guild_update_need_wealth";	
		public readonly string guild_current_wealth = "guild_current_wealth";	
		public readonly string guild_join_apply = "guild_join_apply";	
		public readonly string guild_dismiss = "guild_dismiss";	
		public readonly string guild_formation = "guild_formation";	
		public readonly string guild_learn_from_each = "guild_learn_from_each";	
		/// <summary>
		/// Relative-time keys, from days down to seconds.
		/// </summary>
		public readonly string guild_day_ago = "guild_day_ago";	
		public readonly string guild_hour_ago = "guild_hour_ago";	
		public readonly string guild_minute_ago = "guild_minute_ago";	
		public readonly string guild_second_ago = "guild_second_ago";	
		/// <summary>
		/// The value is a store screen key rather than a guild_ key. Callers get this value, so
		/// renaming the field does not change which text is shown.
		/// </summary>
		public readonly string guild_refresh_title = "store_upper_middle_refresh_label";	
		/// <summary>
		/// Field name and key string differ here too; the field refers to an activity_state key.
		/// </summary>
		public readonly string guild_already_finish = "activity_state_1";	
		/// <summary>
		/// Title keys for guild activity screens: calling members, locking joins, rules,
		/// registering, defence and attack line-ups, logs, donations, experience, the shop refresh,
		/// worship, fruit, boss and fight views.
		/// </summary>
		public readonly string guild_title_call_member = "guild_title_call_member";	
		public readonly string guild_title_join_lock = "guild_title_join_lock";	
		public readonly string guild_title_rule = "guild_title_rule";	
		public readonly string guild_title_register = "guild_title_register";	
		public readonly string guild_title_setdefence = "guild_title_setdefence";
		public readonly string guild_title_enter_fight = "guild_title_enter_fight";
		public readonly string guild_title_badge_rank = "guild_title_badge_rank";
		public readonly string guild_title_setmember = "guild_title_setmember";
		public readonly string guild_title_defencelineup = "guild_title_defencelineup";
		public readonly string guild_title_attacklineup = "guild_title_attacklineup";
		public readonly string guild_title_leave = "guild_title_leave";
		public readonly string guild_title_attacklog = "guild_title_attacklog";
		public readonly string guild_title_msg = "guild_title_msg";
		public readonly string guild_title_player_donate = "guild_title_player_donate";
		public readonly string guild_title_guild_exp = "guild_title_guild_exp";
		public readonly string guild_title_donate = "guild_title_donate";
		public readonly string guild_title_shop_next_refresh_time = "guild_title_shop_next_refresh_time";
		public readonly string guild_title_worshipincentive = "guild_title_worshipincentive";
		public readonly string guild_title_rainbowfruit = "guild_title_rainbowfruit";
		public readonly string guild_title_darkhit = "guild_title_darkhit";
		public readonly string guild_title_lockdemon = "guild_title_lockdemon";
		public readonly string guild_title_guildboss = "guild_title_guildboss";
		public readonly string guild_title_worship = "guild_title_worship";
		public readonly string guild_title_incentive = "guild_title_incentive";
		/// <summary>
		/// Counter and prompt titles for daily limits, rewards and activity state.
		/// </summary>
		public readonly string guild_title_today_can_worshipincentivecounts = "guild_title_today_can_worshipincentivecounts";
		public readonly string guild_title_fail = "guild_title_fail";
		public readonly string guild_title_today_can_pickcounts = "guild_title_today_can_pickcounts";
		public readonly string guild_title_get_fruit_reward = "guild_title_get_fruit_reward";
		public readonly string guild_title_today_can_attack_counts = "guild_title_today_can_attack_counts";
		public readonly string guild_title_next_monster_attack_times  = "guild_title_next_monster_attack_times";
		public readonly string guild_title_monster_fighting_tip = "guild_title_monster_fighting_tip";
		public readonly string guild_title_president_not_open_activity = "guild_title_president_not_open_activity";
		public readonly string guild_title_activity_already_finish = "guild_title_activity_already_finish";
		public readonly string guild_title_icoming = "guild_title_icoming";
		/// <summary>
		/// The key string is not the field name; lookups use the string exactly as written here, so
		/// the language data must hold that same key.
		/// </summary>
		public readonly string guild_title_pickup = "guild_ttile_pickup";
		/// <summary>
		/// Title keys for the guild fight and city views: joining, state, fighting capacity,
		/// location, attack times, cost and buying.
		/// </summary>
		public readonly string guild_title_join = "guild_title_join";
		public readonly string guild_title_guild = "guild_title_guild";
		public readonly string guild_title_fight = "guild_title_fight";
		public readonly string guild_title_dont_turnon = "guild_title_dont_turnon";
		public readonly string guild_title_unknow = "guild_title_unknow";
		public readonly string guild_title_notinwar = "guild_title_notinwar";
		public readonly string guild_title_fightcapacity = "guild_title_fightcapacity";
		public readonly string guild_title_locatedat = "guild_title_locatedat";
		public readonly string guild_title_enemy_city_prefix = "guild_title_enemy_city_prefix";
		public readonly string guild_title_none = "guild_title_none";
		public readonly string guild_title_can_attack_times = "guild_title_can_attack_times";
		public readonly string guild_title_cost = "guild_title_cost";
		public readonly string guild_title_buy = "guild_title_buy";

		/// <summary>
		/// Tip keys for the results of guild requests: applying, quitting, fetching info, creating,
		/// joining, refusing, setting duties, kicking out and cancelling applications.
		/// </summary>
		public readonly string tip_guild_send_apply_seccess = "tip_guild_send_apply_seccess"; 
		public readonly string tip_guild_send_apply_fail = "tip_guild_send_apply_fail"; 
		public readonly string tip_quit_guild_fail = "tip_quit_guild_fail";
		public readonly string tip_get_guild_info_fail = "tip_get_guild_info_fail";
		public readonly string tip_get_guild_application_list_fail = "tip_get_guild_application_list_fail";
		public readonly string tip_guild_name_not_fit = "tip_guild_name_not_fit";
		public readonly string tip_create_guild_fail = "tip_create_guild_fail";
		public readonly string tip_join_guild_fail = "tip_join_guild_fail";
		public readonly string tip_refuse_join_guild_fail = "tip_refuse_join_guild_fail";
		public readonly string tip_set_member_duty_fail = "tip_set_member_duty_fail"; 
		public readonly string tip_kick_out_guild_fail = "tip_kick_out_guild_fail";
		public readonly string tip_get_apply_guild_list_fail = "tip_get_apply_guild_list_fail"; 
		public readonly string tip_send_cancel_apply_guild_fail = "tip_send_cancel_apply_guild_fail"; 
		public readonly string tip_send_cancel_apply_guild_success = "tip_send_cancel_apply_guild_success"; 
		/// <summary>
		/// Tip keys for name and bulletin checks, membership limits, cool-down and duplicate
		/// actions.
		/// </summary>
		public readonly string tip_guild_name_format_error = "tip_guild_name_format_error"; 
		public readonly string tip_dismiss_guild = "tip_dismiss_guild"; 
		public readonly string tip_name_length_not_fit = "tip_name_length_not_fit"; 
		public readonly string tip_already_join_guild = "tip_already_join_guild"; 
		public readonly string tip_you_already_join_guild = "tip_you_already_join_guild"; 
		public readonly string tip_guild_name_contain_sensitive_word = "tip_guild_name_contain_sensitive_word"; 
		public readonly string tip_guild_desc_contain_sensitive_word = "tip_guild_desc_contain_sensitive_word"; 
		public readonly string tip_guild_name_repeat = "tip_guild_name_repeat"; 
		public readonly string tip_quit_guild_cool_time = "tip_quit_guild_cool_time"; 
		public readonly string tip_guild_member_already_max = "tip_guild_member_already_max"; 
		public readonly string tip_guild_vicepresident_count_max = "tip_guild_vicepresident_count_max"; 
		public readonly string tip_guild_have_other_member = "tip_guild_have_other_member"; 
		public readonly string tip_guild_bulletin_too_long = "tip_guild_bulletin_too_long"; 
		public readonly string tip_guild_still_close = "tip_guild_still_close"; 
		public readonly string tip_already_is_friend = "tip_already_is_friend"; 
		public readonly string tip_already_cancel_apply = "tip_already_cancel_apply"; 
		/// <summary>
		/// Tip keys for confirmations and for donating, including the currency shortage messages.
		/// </summary>
		public readonly string tip_confirm_assign_president = "tip_confirm_assign_president"; 
		public readonly string tip_get_guild_msg_fali = "tip_get_guild_msg_fali"; 
		public readonly string tip_today_can_donate_counts = "tip_today_can_donate_counts";
		public readonly string tip_guild_donate_fail = "tip_guild_donate_fail";
		public readonly string tip_not_enough_coin = "tip_not_enough_coin";
		public readonly string tip_not_enough_diamon = "tip_not_enough_diamon"; 
		public readonly string tip_not_enough_guildDonate = "tip_not_enough_guildDonate";
		public readonly string tip_donate_success = "tip_donate_success"; 
		public readonly string tip_not_enough_donate_count = "tip_not_enough_donate_count"; 
		/// <summary>
		/// Tip keys for the worship, rainbow fruit, lock demon, darkhit, boss and fight activities,
		/// covering failed fetches, limits, timing and sign-up state.
		/// </summary>
		public readonly string tip_get_worshipincentiveinfo_fail = "tip_get_worshipincentiveinfo_fail"; 
		public readonly string tip_pick_guild_rainbowfruit_fail = "tip_pick_guild_rainbowfruit_fail"; 
		public readonly string tip_get_guild_rainbowfruit_info_fail = "tip_get_guild_rainbowfruit_info_fail"; 
		public readonly string tip_today_pick_count_not_enough = "tip_today_pick_count_not_enough"; 
		public readonly string tip_get_lockdemon_info_fail = "tip_get_lockdemon_info_fail"; 
		public readonly string tip_join_lockdemon_fali = "tip_join_lockdemon_fali"; 
		public readonly string tip_lockdemon_callmember_fail = "tip_lockdemon_callmember_fail"; 
		public readonly string tip_lockdemon_callmember_success = "tip_lockdemon_callmember_success"; 
		public readonly string tip_lockdemon_already_join = "tip_lockdemon_already_join"; 
		public readonly string tip_operator_to_ofter = "tip_operator_to_ofter"; 
		public readonly string tip_get_darkhit_info_fail = "tip_get_darkhit_info_fail"; 
		public readonly string tip_attack_counts_not_enough = "tip_attack_counts_not_enough"; 
		public readonly string tip_monster_not_exist = "tip_monster_not_exist"; 
		public readonly string tip_monster_just_be_attack = "tip_monster_just_be_attack"; 
		public readonly string tip_get_guild_boss_info_fail = "tip_get_guild_boss_info_fail"; 
		public readonly string tip_guild_boss_can_open_hour = "tip_guild_boss_can_open_hour"; 
		public readonly string tip_guild_boss_not_in_open_time = "tip_guild_boss_not_in_open_time"; 
		public readonly string tip_open_activity_fail = "tip_open_activity_fail"; 
		public readonly string tip_is_sure_open_guild_boss = "tip_is_sure_open_guild_boss"; 
		public readonly string tip_open_activity_success = "tip_open_activity_success"; 
		public readonly string tip_guild_boss_already_open = "tip_guild_boss_already_open"; 
		public readonly string tip_get_guild_fight_info_fail = "tip_get_guild_fight_info_fail"; 
		public readonly string tip_your_guild_not_sign = "tip_your_guild_not_sign"; 
		public readonly string tip_your_guild_already_sign = "tip_your_guild_already_sign"; 
		public readonly string tip_cant_sign_tip = "tip_cant_sign_tip"; 
		public readonly string tip_guild_fight_already_begin = "tip_guild_fight_already_begin"; 
		public readonly string tip_fight_aleady_finish = "tip_fight_aleady_finish";
		public readonly string tip_battlefield_open_time = "tip_battlefield_open_time"; 
		public readonly string tip_guild_fight_signup_fail = "tip_guild_fight_signup_fail"; 
		public readonly string tip_guild_aleady_signup = "tip_guild_aleady_signup"; 
		/// <summary>
		/// The tips in this run use a guild_tip_ prefix rather than tip_, so the prefix alone does
		/// not mark every tip key.
		/// </summary>
		public readonly string guild_tip_module_not_open = "guild_tip_module_not_open"; 
		public readonly string guild_tip_set_fail = "guild_tip_set_fail"; 
		public readonly string guild_tip_auto_set_fail = "guild_tip_auto_set_fail"; 
		public readonly string guild_tip_get_badge_info_fail = "guild_tip_get_badge_info_fail"; 
		public readonly string guild_tip_is_sure_auto_set_member = "guild_tip_is_sure_auto_set_member"; 
		public readonly string guild_tip_signupend_fight_not_begin = "guild_tip_signupend_fight_not_begin"; 
		public readonly string guild_tip_get_city_battle_log_fail = "guild_tip_get_city_battle_log_fail"; 
		public readonly string guild_tip_attack_not_badge_city = "guild_tip_attack_not_badge_city"; 
		public readonly string guild_tip_get_attack_info_fail = "guild_tip_get_attack_info_fail"; 
		public readonly string guild_tip_not_defence_direct_victory = "guild_tip_not_defence_direct_victory"; 
		public readonly string guild_tip_buy_fail = "guild_tip_buy_fail"; 

		/// <summary>
		/// Log-entry keys: role changes, new members, kicked-out members, quitting, devote, update
		/// and apply-limit changes.
		/// </summary>
		public readonly string log_president_change = "log_president_change"; 
		public readonly string log_vicepresident_change = "log_vicepresident_change"; 
		public readonly string log_member_change = "log_member_change"; 
		public readonly string log_new_member = "log_new_member"; 
		public readonly string log_kickedout = "log_kickedout"; 
		public readonly string log_quit = "log_quit"; 
		public readonly string log_devote = "log_devote"; 
		public readonly string log_update = "log_update"; 
		public readonly string log_apply_limit_change = "log_apply_limit_change"; 

		/// <summary>
		/// Private, so GetInstance is the only way to obtain an object.
		/// </summary>
		private GuildLanguageString()
		{	
		}
		/// <summary>
		/// Creates the object on the first call, with no locking, and returns the same object on
		/// every later call until Discard runs.
		/// </summary>
		public static GuildLanguageString GetInstance()
		{			
			if(instance_== null)
			{
				instance_ = new GuildLanguageString();				
			}
			return instance_; 
			
		}
		/// <summary>
		/// Only the static reference is cleared. Objects already returned keep their readonly
		/// values, and the next GetInstance creates a new object with identical keys.
		/// </summary>
		public void Discard()
		{
			
			instance_ = null;		
		}
		



	}
}
