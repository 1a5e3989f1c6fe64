/// <summary>
/// Holds Resources paths for game audio as constants, plus audioPathArray, a flat list in which
/// each logical name is followed by its path. AudioManager turns that list into its lookup
/// dictionary for ChangeMusic, PlaySoundByName and its music fallback, which needs the "mainScene"
/// entry to exist. Some paths appear only inside the list, such as "up_level" and "pvp".
/// guideBattleEndSound is used as a lookup key rather than a path.
/// </summary>
public class AudioPath
{
    public const string defaultS = "Audio/sound_effect/button1";
    public const string battle_win = "Audio/music/win_battle_1";
    public const string battle_lose = "Audio/music/lose_battle_b_1";
    public const string rune_complete = "Audio/sound_effect/runeeffect";
    public const string reward_show_ = "Audio/sound_effect/reward_show";
    public const string up_star = "Audio/sound_effect/up_star";
    public const string level_up = "Audio/sound_effect/level_up";
    public const string equip_up = "Audio/sound_effect/equip_up";
    public const string eidolonInfo = "Audio/sound_eidolon/player";
    public const string storyChapter = "Audio/story_chapter/chapter";
    public const string mutiSummon = "Audio/sound_eidolon/player";
    public const string charactorRand = "Audio/sound_eidolon/";
    public const string guideBattleEndSound = "guideBatEndSound";
    public const string zhaohuan2 = "Audio/sound_effect/zhaohuan2";

    public static string[] audioPathArray = new string[]{
        "defaultS", AudioPath.defaultS,
        "battle_lose", AudioPath.battle_lose,            //战斗失败
        "battle_win", AudioPath.battle_win,				//战斗胜利
        "up_level", "Audio/music/up_level_b_2",
        "zhaohuan2", AudioPath.zhaohuan2,
        "yuanguyiji", "Audio/music/yuanguyiji",
        "mainScene", "Audio/music/main_scence_b_1",
        "pvp", "Audio/music/arena_music_1",
        "normalBattle", "Audio/music/normal_battle_b_1",
        "nightmareBattle", "Audio/music/falcom_sorry",
        AudioPath.guideBattleEndSound, "Audio/story_chapter/dragon_battle_win",
        "fishMusic", "Audio/Fish/fish_bg"
    };
}
