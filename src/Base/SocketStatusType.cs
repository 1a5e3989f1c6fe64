/*
 * Enum of socket status codes with a single member valued 0.
 */
namespace Base
{
    public enum SocketStatusType
    {
        SIGN_IN_SIGN_IN_ERROR_CANT_NOT_SIGN,
    }
}
