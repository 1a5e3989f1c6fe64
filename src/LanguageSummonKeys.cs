/// <summary>
/// Two constants: summon_null_key at 0 and summon_free_tip at 1.
/// </summary>
public enum LanguageSummonKeys
{
    summon_null_key,
    summon_free_tip,
}
