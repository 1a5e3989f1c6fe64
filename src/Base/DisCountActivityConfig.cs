/*
 * Holds a nested enum of discount activity ids numbered 0 to 2.
 */
namespace Base
{
    public class DisCountActivityConfig
    {
        public enum DiscountActivityId
        {
            ruins,
            energy,
            eidolon
        }
    }
}
