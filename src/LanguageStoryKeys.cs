/// <summary>
/// Declares only null_key, at value 0.
/// </summary>
public enum LanguageStoryKeys
{
    null_key,
}
