/// <summary>
/// Two constants: mail_null_key at 0 and mail_for_reply_btn at 1.
/// </summary>
public enum LanguageMailKeys
{
    mail_null_key,
    mail_for_reply_btn,
}
