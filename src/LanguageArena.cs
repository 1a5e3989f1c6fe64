/// <summary>
/// Holds the text keys for the arena record's elapsed-time strings, each named after itself.
/// </summary>
public class LanguageArena
{
	public const string arena_record_time_sec = "arena_record_time_sec";
	public const string arena_record_time_min = "arena_record_time_min";
	public const string arena_record_time_hour = "arena_record_time_hour";
	public const string arena_record_time_day = "arena_record_time_day";
	
}
