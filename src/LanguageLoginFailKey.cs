/// <summary>
/// Twelve login failure keys with no null entry, so account_is_ban has value 0.
/// </summary>
public enum LanguageLoginFailKey
{
    account_is_ban,
    dialog_password_different,
    dialog_server_full,
    dialog_sign_up_fail_14_notify,
    dialog_sign_up_fail_16_notify,
    sign_up_fail_1,
    sign_up_fail_2,
    sign_up_fail_3,
    sign_up_fail_4,
    sign_up_fail_5,
    sign_up_fail_6,
    sign_up_fail_7,
}
