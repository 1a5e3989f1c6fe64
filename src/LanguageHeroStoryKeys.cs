/// <summary>
/// Three constants: null_key at 0 and two heroStory_difficulity keys.
/// </summary>
public enum LanguageHeroStoryKeys
{
    null_key,
    heroStory_difficulity_limitChallengeTime,
    heroStory_difficulity_limitLv,
}
