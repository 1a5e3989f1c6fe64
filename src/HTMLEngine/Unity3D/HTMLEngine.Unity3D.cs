/*
 * Sends HtLogger messages to Unity's console with a level tag, using LogWarning and LogError for
 * those two levels; any level value without a case produces no output.
 */
using UnityEngine;

namespace HTMLEngine.Unity3D
{
    public class Unity3DLogger : HtLogger
    {
        public override void Log(HtLogLevel level, string message)
        {
            switch (level)
            {
                case HtLogLevel.Debug:
                    Debug.Log("[DEBUG]" + message);
                    break;
                case HtLogLevel.Info:
                    Debug.Log("[INFO]" + message);
                    break;
                case HtLogLevel.Warning:
                    Debug.LogWarning("[WARN]" + message);
                    break;
                case HtLogLevel.Error:
                    Debug.LogError("[ERROR]" + message);
                    break;
            }
        }
    }
}
