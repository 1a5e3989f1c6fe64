/*
 * Forwards log messages to one registered logger; with none registered they are dropped, and
 * registering again replaces it.
 */
namespace HTMLEngine
{
    public static class HtEngine
    {
        private static HtLogger logger;

        public static void RegisterLogger(HtLogger htLogger)
        {
            logger = htLogger;
        }

        public static void Log(HtLogLevel level, string message)
        {
            if (logger != null)
            {
                logger.Log(level, message);
            }
        }
    }
}
