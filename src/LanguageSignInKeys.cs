/// <summary>
/// Declares only signIn_null_key, at value 0.
/// </summary>
public enum LanguageSignInKeys
{
    signIn_null_key,
}
