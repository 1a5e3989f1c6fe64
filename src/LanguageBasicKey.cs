/// <summary>
/// Fifteen named constants for basic language keys, with null_key first at value 0.
/// </summary>
public enum LanguageBasicKey
{
    null_key,
    dialog_pay_success,
    load_config_progress,
    modify_passward_success,
    sync_bundle_progress,
    sync_config_progress,
    title_nick_name,
    title_nohave_server,
    title_recent_login,
    title_recommand_server,
    title_role_chose,
    title_role_desc,
    title_xarea,
    title_xarea_now,
    unzip_ab_intro,
}
