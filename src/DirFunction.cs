/*
 * Recursively deletes a folder, doing nothing if it does not exist.
 */
using System.IO;

public class DirFunction
{
    public static void DeleteFolder(string dir)
    {
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
    }
}
