/*
 * Severity levels passed along with each message to the logger.
 */
namespace HTMLEngine
{
    public enum HtLogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
    }
}
