/*
 * Holds LogCG, a static helper that passes a message to BJDebug.Log.
 */
namespace Base
{
    public class SelroVel
    {
        public static void LogCG(string msg)
        {
            BJDebug.Log(msg);
        }
    }
}
