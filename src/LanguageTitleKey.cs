/// <summary>
/// Declares only null_key, at value 0.
/// </summary>
public enum LanguageTitleKey
{
    null_key,
}
