/*
 * Wraps the engine's Debug log so that plain, colored and warning messages can be switched off
 * with EnableDebug, while errors are always logged.
 */
using UnityEngine;

public class BJDebug
{
    public static bool EnableDebug = true;

    public static void Log(object message)
    {
        if (EnableDebug)
        {
            Debug.Log(message);
        }
    }

    public static void LogCG(object message)
    {
        if (EnableDebug)
        {
            // The message is wrapped in rich-text color tags, which colored log viewers render.
            Debug.Log("<color=green>" + message + "</color>");
        }
    }

    public static void LogCR(object message)
    {
        if (EnableDebug)
        {
            Debug.Log("<color=red>" + message + "</color>");
        }
    }

    public static void LogWarning(object message)
    {
        if (EnableDebug)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogErrorWithStackTrace(object message)
    {
        // The appended trace is the current call stack, which includes this method's own frame.
        Debug.LogError(message + "\n" + System.Environment.StackTrace);
    }
}
