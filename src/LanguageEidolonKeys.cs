/// <summary>
/// Nine key constants, null_key at value 0 and stone_summon_success_tip last at 8.
/// </summary>
public enum LanguageEidolonKeys
{
    null_key,
    eidolon_content_incivilization,
    eidolon_forum_evaluation_content_60,
    eidolon_forum_hasbeen_praise,
    eidolon_forum_hasbeen_tread,
    eidolon_forum_perspective,
    eidolon_forum_praise_add_count,
    eidolon_forum_tread_add_count,
    stone_summon_success_tip,
}
