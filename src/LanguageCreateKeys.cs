/// <summary>
/// Declares only create_null_key, at value 0.
/// </summary>
public enum LanguageCreateKeys
{
    create_null_key,
}
