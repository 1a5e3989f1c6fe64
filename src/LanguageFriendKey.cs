/// <summary>
/// Fourteen friend key constants; unlike most key enums here there is no null key, so value 0 is
/// can_not_ddd_self.
/// </summary>
public enum LanguageFriendKey
{
    can_not_ddd_self,
    friend_find_title,
    friend_list_title,
    friend_request_title,
    has_been_friend,
    has_send_friend_request,
    no_blacklist_tip,
    tip_friend_agree_to_add,
    tip_friend_fail_add_count_to_max,
    tip_friend_fail_add_opposite_count_to_max,
    tip_friend_no_find_by_name,
    tip_friend_please_input_name,
    tip_friend_send_add_request,
    tip_space,
}
