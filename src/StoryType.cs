/// <summary>
/// Two story kinds numbered from 1, so the value 0 matches neither.
/// </summary>
public enum StoryType
{
    normalStory = 1,
    difficultyStory = 2,
}
