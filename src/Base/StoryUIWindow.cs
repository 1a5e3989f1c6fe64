/*
 * Nests WndType, where Normal is 1 and Elite follows as 2.
 */
namespace Base
{
    public class StoryUIWindow
    {
        public enum WndType
        {
            Normal = 1,
            Elite,
        }
    }
}
