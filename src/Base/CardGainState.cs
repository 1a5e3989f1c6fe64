/*
 * Whether a card can be gained: 0 means no, 1 means yes.
 */
namespace Base
{
    public enum CardGainState
    {
        CanNotGain = 0,
        CanGain = 1,
    }
}
