using UnityEngine;

/// <summary>
/// The app's external files folder on Android, used when the engine reports no persistent data
/// path.
/// </summary>
public class BJAndroidFileUtility
{
    public static string persistentDataPath
    {
        get
        {
            return "/sdcard/Android/data/" + Application.identifier + "/files";
        }
    }
}
