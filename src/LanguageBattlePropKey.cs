/// <summary>
/// One constant, null_key, at value 0; no other keys are declared.
/// </summary>
public enum LanguageBattlePropKey
{
    null_key,
}
