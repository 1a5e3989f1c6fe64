/*
 * Collects every file under a folder, recursively, into named groups and writes each group as a
 * zip whose entry names are paths relative to that folder, with forward slashes. PackFiles resets
 * the group map, stores the output prefix and source folder, and lets AnalyzeFolder fill the map.
 * It then streams each listed file into the archive. Every file is grouped under the key built
 * from ZIP_PREFIX and mCurIndex, and the shown code leaves mCurIndex at 1, so all files land in
 * one group.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System;

/// <summary>
/// 文件压缩
/// </summary>
public class FileZipCompress
{
    private long mTotalSize = 0;
    private const string ZIP_PREFIX = "data";
    private string mOutPath;
    //文件目录
    private string mTargetPath;
    //80M分割
    private const int SIZE_PER_PACK = 80 * 1000000;
    private int mCurIndex = 1;

    /// <summary>
    /// Maps each group key to absolute file paths, in the order AnalyzeFolder found them; cleared
    /// at the start of each PackFiles call.
    /// </summary>
    private Dictionary<string, List<string>> mZipMap = new Dictionary<string, List<string>>();
    public FileZipCompress()
    {
    }

    public void PackFiles( string outPath, string directory)
    {
        mZipMap.Clear();
        mOutPath = outPath;
        mTargetPath = directory;
        AnalyzeFolder(directory);
        foreach (var kv in mZipMap)
        {
            // The archive path is mOutPath joined to "data.zip" by plain concatenation, so outPath
            // needs its own trailing separator.
            var fileStreamOut = File.Create(mOutPath + ZIP_PREFIX + ".zip");
            ZipOutputStream zipOutStream = new ZipOutputStream(fileStreamOut);
            foreach (var filename in kv.Value)
            {
                FileInfo fi = new FileInfo(filename);

                string entryName = ZipEntry.CleanName(GetProjectRelativePath(filename, mTargetPath));
                ZipEntry newEntry = new ZipEntry(entryName);
                newEntry.DateTime = fi.LastWriteTime;
                newEntry.Size = fi.Length;
                zipOutStream.PutNextEntry(newEntry);
                byte[] buffer = new byte[4096];
                using (FileStream streamReader = System.IO.File.OpenRead(filename))
                {
                    StreamUtils.Copy(streamReader, zipOutStream, buffer);
                }
                zipOutStream.CloseEntry();
            }
            // Owning the stream makes Close also close the file stream created above.
            zipOutStream.IsStreamOwner = true;
            zipOutStream.Close();
        }

    }

    public static string GetProjectRelativePath(string AP, string targetFolder)
    {
        string URP = string.Empty;
        if (!string.IsNullOrEmpty(AP))
        {
            URP = AP.Replace(targetFolder, string.Empty);
            URP = URP.Replace("\\", "/");
        }
        return URP;
    }

    /// <summary>
    /// Depth first: the files of a folder are listed before its subfolders are visited, which sets
    /// the entry order in the archive. mTotalSize adds up the byte length of each file seen.
    /// </summary>
    private void AnalyzeFolder(string path)
    {
        string[] files = Directory.GetFiles(path);
        foreach (var file in files)
        {
            FileInfo fi = new FileInfo(file);
            mTotalSize += fi.Length;
            string key = ZIP_PREFIX + mCurIndex;
            if (!mZipMap.ContainsKey(key))
            {
                mZipMap.Add(key, new List<string>());
            }
            List<string> filesPath = mZipMap[key];
            filesPath.Add(file);
        }

        string[] dirs = Directory.GetDirectories(path);
        foreach (var dir in dirs)
        {
            AnalyzeFolder(dir);
        }
    }
}
