/*
 * Two display states of the chat panel: mini and complete.
 */
namespace Base
{
    public enum ChatPanelState
    {
        mini,
        complete
    }
}
