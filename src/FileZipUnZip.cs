/*
 * Packs a folder into a zip with FastZip and extracts zip data held in a byte array into a target
 * folder, either all at once or as a coroutine that yields after each file. Both extractors wrap
 * the bytes in a MemoryStream, walk the ZipFile's entries and skip directory entries. Each entry
 * name is resolved under the target folder, and IsInsideFolder drops any entry whose resolved path
 * falls outside it. Entry data is then copied in 4 KB chunks, and a progress delegate receives the
 * running count of written files and a total.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Core;

public class FileZipUnZip
{
    
    public FileZipUnZip()
    {
    }

    public void PackFiles( string filename,string directory)
    {
        try
        {
            FastZip fastzip = new FastZip();
            fastzip.CreateEmptyDirectories = true;       
            // Recurses into subfolders; the empty filter passes every file, and
            // CreateEmptyDirectories keeps empty folders as directory entries.
            fastzip.CreateZip(filename, directory, true, string.Empty);
            fastzip = null;
        }
        catch (System.Exception)
        {

            throw;
        }
    }

    public Stream BytesToStream(byte[] bytes)
    {
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Both paths are made absolute before comparing, and a separator is appended to the root so a
    /// sibling such as "/data/resx/a" does not count as inside "/data/res". The comparison is
    /// ordinal, so it is case-sensitive; an entry named "../a.txt" resolves above the root and
    /// returns false.
    /// </summary>
    private static bool IsInsideFolder(string baseDir, string path)
    {
        string root = Path.GetFullPath(baseDir);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(root, System.StringComparison.Ordinal);
    }
    public IEnumerator UnpackFilesAsync(byte[] bytes, string dir, SystemDelegate.DoubleIntDelegate fileFinishDel)
    {
        // CodePage is a static SharpZipLib setting that controls how entry names are decoded, so
        // it is set before the ZipFile is opened and stays in effect for archives opened later.
        ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = 0;
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        else
        {
            // An existing target folder is deleted and recreated, so the coroutine always extracts
            // into an empty folder; UnpackFiles keeps existing files instead.
            DirFunction.DeleteFolder(dir);
            Directory.CreateDirectory(dir);
        }
        Stream stream = BytesToStream(bytes);
        Debug.Log("reading bytes ");
        ZipFile zf = new ZipFile(stream);
        int index = 0;
        int count = 0;
        // The first pass only counts entries whose name does not contain ".manifest"; directory
        // entries are counted too, and this count is the total passed to fileFinishDel.
        foreach (ZipEntry item in zf)
        {
            string entryFileName = item.Name;
            if (entryFileName.Contains(".manifest"))
            {
                continue;
            }
            else
            {
                count++;
            }
        }
        foreach (ZipEntry zipEntry in zf)
        {
            if (!zipEntry.IsFile)
            {
                // Ignore directories  
                continue;
            }
            {
                string entryFileName = zipEntry.Name;
                // Contains matches anywhere in the name, so "a.manifest.bak" is skipped as well.
                if (entryFileName.Contains(".manifest"))
                {
                    continue;
                }

                // The unpacked length is available in the zipEntry.Size property.  
                byte[] buffer = new byte[4096];
                // 4K is optimum  
                Stream zipStream = zf.GetInputStream(zipEntry);

                string fullZipToPath = Path.Combine(dir, entryFileName);
                // Entries that would land outside dir are logged and skipped without counting
                // toward index.
                if (!IsInsideFolder(dir, fullZipToPath))
                {
                    Debug.LogWarning("skip zip entry outside target folder: " + entryFileName);
                    continue;
                }
                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (directoryName.Length > 0)
                    Directory.CreateDirectory(directoryName);

                // Unzip file in buffered chunks. This is just as fast as unpacking   
                // to a buffer the full size of the file, but does not waste memory.  
                // The "using" will close the stream even if an exception occurs.  
                using (FileStream streamWriter = File.Create(fullZipToPath))
                {
					ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, buffer);
				}
                // index counts only files written, so with three written files the delegate sees
                // (1, count), (2, count) and (3, count).
                index++;
                if (fileFinishDel != null)
                {
                    fileFinishDel(index, count);
                }
                // Yields once after each written file and once more after the GC.Collect below,
                // spreading extraction over frames; skipped entries continue before either yield.
                yield return 1;
            }
            System.GC.Collect();
            yield return 1;
        }
        if (zf != null)
        {
            // Owning the stream makes Close dispose the MemoryStream around the byte array as
            // well.
            zf.IsStreamOwner = true;
            zf.Close();
        }
        System.GC.Collect();
        yield return 1;
    }


    /// <summary>
    /// Extracts synchronously into dir without clearing it first; File.Create overwrites files of
    /// the same name. Unlike the coroutine, it also writes entries containing ".manifest". Returns
    /// true once all entries are processed; exceptions from reading or writing reach the caller.
    /// </summary>
    public bool UnpackFiles(byte[] bytes, string dir, SystemDelegate.DoubleIntDelegate fileFinishDel)
    {
        ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = 0;
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        Debug.Log("reading bytes ");
        ZipFile zf = new ZipFile(BytesToStream(bytes));
        int index = 0;
        foreach (ZipEntry zipEntry in zf)
        {
            if (!zipEntry.IsFile)
            {
                // Ignore directories  
                continue;
            }
            string entryFileName = zipEntry.Name;
            Debug.Log("entryFileName name " + entryFileName);
            // The unpacked length is available in the zipEntry.Size property.  
            byte[] buffer = new byte[4096];
            // 4K is optimum  
            Stream zipStream = zf.GetInputStream(zipEntry);

            string fullZipToPath = Path.Combine(dir, entryFileName);
            if (!IsInsideFolder(dir, fullZipToPath))
            {
                Debug.LogWarning("skip zip entry outside target folder: " + entryFileName);
                continue;
            }
            string directoryName = Path.GetDirectoryName(fullZipToPath);
            if (directoryName.Length > 0)
                Directory.CreateDirectory(directoryName);

            // Unzip file in buffered chunks. This is just as fast as unpacking   
            // to a buffer the full size of the file, but does not waste memory.  
            // The "using" will close the stream even if an exception occurs.  
            using (FileStream streamWriter = File.Create(fullZipToPath))
            {
              
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, buffer);

            }

            // True when index is a multiple of 150, for example 0, 150 and 300; it is checked
            // before the increment, so the log shows 0/N, 150/N and so on.
            if (index == (index / 150) * 150)
                Debug.Log(index + "/" + zf.Count);
            index++;
            if (fileFinishDel != null)
            {
                // The total here is zf.Count, which includes directory entries and skipped ones,
                // so index can finish below it.
                fileFinishDel(index, (int)zf.Count);
            }

        }
        if (zf != null)
        {
            zf.IsStreamOwner = true;
            zf.Close();
        }
        System.GC.Collect();
        return true;
    }
}
