/*
 * Scans a directory tree under a resource root and collects file names as candidates.
 * RecursionCollectDir walks every subdirectory depth-first and records in dirList those whose path
 * contains one of the backslash-wrapped fragments in resPaths. LoadFileInDir adds the lowercased
 * last path segment of each non-.meta file in one directory to candidateList, which GetCandidates
 * returns directly. GetFirstName and GetLastName split a name on a single character.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LoadContainerWhenTest
{
    bool isDone;
    string resRootPath = "Assets/Res";
    /// <summary>
    /// Because each fragment ends in a backslash, it matches only paths past the named folder, e.g.
    /// Res\character\hero matches while Res\character does not.
    /// </summary>
    string[] resPaths = new string[] { "\\_common\\", "\\character\\" };
    List<string> dirList = new List<string>();
    List<string> candidateList = new List<string>();

    public List<string> GetCandidates()
    {
        return candidateList;
    }

    public bool IsDone()
    {
        return isDone;
    }

    public void DoLoadCommonRes()
    {
        if (isDone)
        {
            return;
        }
    }

    void RecursionCollectDir(string rootDir)
    {
        string[] dirs = Directory.GetDirectories(rootDir, "*.*", SearchOption.TopDirectoryOnly);
        foreach (string dir in dirs)
        {
            bool isMatched = false;
            foreach (string resPath in resPaths)
            {
                if (dir.Contains(resPath))
                {
                    isMatched = true;
                    break;
                }
            }
            if (isMatched)
            {
                dirList.Add(dir);
            }
            // Recursion continues into every subdirectory whether or not it matched, so matches at
            // any depth are found.
            RecursionCollectDir(dir);
        }
    }

    void LoadFileInDir(string dirName)
    {
        string[] files = Directory.GetFiles(dirName);
        foreach (string file in files)
        {
            // A path with no backslash yields an empty name. A name without a dot also fails the
            // meta test below, so such a file is kept.
            string fileName = GetLastName(file, '\\');
            if (GetLastName(fileName, '.') != "meta")
            {
                candidateList.Add(fileName);
            }
        }
    }

    public void LoadFileByName(string fileName)
    {
        string name = GetFirstName(fileName, '.');
    }

    string GetFirstName(string assetBundleName, char splitStr)
    {
        // A name with no separator returns empty, e.g. "readme" gives "" while "hero.prefab" gives
        // "hero".
        string[] parts = assetBundleName.Split(new char[] { splitStr });
        if (parts.Length < 2)
        {
            return string.Empty;
        }
        return parts[0].ToLower();
    }

    string GetLastName(string assetBundleName, char splitStr)
    {
        // The last segment is lowercased, so "a.Meta" gives "meta" and the meta filter ignores
        // case.
        string[] parts = assetBundleName.Split(new char[] { splitStr });
        if (parts.Length < 2)
        {
            return string.Empty;
        }
        return parts[parts.Length - 1].ToLower();
    }

    string GetAbsolutePath(string RP)
    {
        string path = string.Empty;
        if (!string.IsNullOrEmpty(RP))
        {
            // Replace removes every occurrence of "Assets" from the data path, e.g. "/p/Assets"
            // becomes "/p/" before RP is appended; separators are then turned into forward
            // slashes.
            path = Application.dataPath.Replace("Assets", string.Empty) + RP;
            path = path.Replace("\\", "/");
        }
        return path;
    }
}
