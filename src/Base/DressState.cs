/*
 * Dress states, numbered 0–2: none, dressed, or can be put on.
 */
namespace Base
{
    public enum DressState
    {
        none,
        dressed,
        canPutOn,
    }
}
