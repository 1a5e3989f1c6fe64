/*
 * Keeps a local record of downloaded bundle and code-module files and works out which ones to
 * fetch. The record is a static dictionary keyed by config name. It is loaded lazily from a JSON
 * file under the local data root and rewritten in full after each successful download. Init clears
 * the cache and reloads it. StartCompareMd5 then fills the download list from the server reply,
 * the caller runs DownLoadConfigFile for each listed item, and IsError reports whether any
 * download failed. The dictionary and the code-module flag are static, so every instance shares
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The separately downloaded bundles and code modules. The reply of command 200 carries the base
/// url ("downloadUrl_new") and the list ("abConfigs": [{"configId", "configMD5"}]); files whose
/// MD5 differs from the local record are downloaded into the local bundle folder and recorded.
/// </summary>
public class ABConfigFileManager
{
    public const string AB_CONFIG_FILE_NAME = "ABConfigFile.json";
    /// <summary>
    /// Config names ending with this suffix count as code modules, and downloading one sets
    /// isDownAssemblyDLL_.
    /// </summary>
    private const string AB_DLL = "_dll";

    private static Dictionary<string, ABConfigFileItem> items_;
    private static bool isDownAssemblyDLL_;

    private List<ABConfigFileItem> downloadList_ = new List<ABConfigFileItem>();
    private bool isError_;

    public static string RecordPath()
    {
        return MiniLoadDLLASync.LocalDataRootPath() + AB_CONFIG_FILE_NAME;
    }

    public static Dictionary<string, ABConfigFileItem> GetABConfigFileItems()
    {
        // A null field means the record has not been read yet. A missing record file leaves the
        // dictionary empty rather than null.
        if (items_ == null)
        {
            items_ = new Dictionary<string, ABConfigFileItem>();
            JsonValue json = BJUtility.ReadJsonFromFile(RecordPath());
            if (json != null)
            {
                for (int i = 0; i < json.GetLength(); i++)
                {
                    ABConfigFileItem item = new ABConfigFileItem();
                    item.Init(json.Get(i));
                    // If two entries share a config name, the later one overwrites the earlier.
                    items_[item.GetConfigName()] = item;
                }
            }
        }
        return items_;
    }

    public static ABConfigFileItem GetABConfigFileItem(string name)
    {
        ABConfigFileItem item = null;
        GetABConfigFileItems().TryGetValue(name, out item);
        return item;
    }

    // True once a code module has been downloaded in this run: it is only used after a restart.
    public static bool IsDownAssemblyDLL()
    {
        return isDownAssemblyDLL_;
    }

    public void Init()
    {
        // Dropping the cache forces the next lookup to read the record file from disk again.
        items_ = null;
        GetABConfigFileItems();
        downloadList_.Clear();
        isError_ = false;
    }

    public IEnumerator StartCompareMd5(JsonValue json)
    {
        downloadList_.Clear();
        string downloadUrl = json.Get("downloadUrl_new").GetString();
        JsonValue configs = json.Get("abConfigs");
        for (int i = 0; i < configs.GetLength(); i++)
        {
            string configId = configs.Get(i).Get("configId").GetString();
            // The local record is looked up by the file name without its extension, so
            // "ui/main.ab" is found under "main". A file with no record compares against an empty
            // local MD5.
            ABConfigFileItem local = GetABConfigFileItem(Path.GetFileNameWithoutExtension(configId));
            string localMD5 = local == null ? string.Empty : local.GetLocalMD5();
            ABConfigFileItem item = new ABConfigFileItem(configId, localMD5, configs.Get(i).Get("configMD5").GetString());
            item.downloadUrl = downloadUrl;
            if (item.IsUpdate())
            {
                downloadList_.Add(item);
            }
        }
        // The whole comparison runs before this single yield, so the download list is complete
        // after the first step of the coroutine.
        yield return null;
    }

    public List<ABConfigFileItem> GetDownloadList()
    {
        return downloadList_;
    }

    public IEnumerator DownLoadConfigFile(ABConfigFileItem item)
    {
        using (WWW www = new WWW(item.GetConfigUrl()))
        {
            yield return www;
            // A failed download records nothing and sets isError_. Only Init clears isError_, so
            // one failure stays visible for the rest of the batch.
            if (www.error != null)
            {
                isError_ = true;
                BJDebug.Log("[ABConfigFileManager] download " + item.GetConfigId() + " fail: " + www.error);
                yield break;
            }
            string path = MiniLoadDLLASync.LocalBundleRootPath() + item.GetFullName();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, www.bytes);
            // The MD5 is recorded only after the bytes are on disk. If the write throws, the old
            // MD5 stays and the next comparison lists the file again.
            item.SetLocalMD5(item.GetConfigMD5());
            GetABConfigFileItems()[item.GetConfigName()] = item;
            if (item.GetConfigName().EndsWith(AB_DLL))
            {
                isDownAssemblyDLL_ = true;
            }
            // The whole record is saved after every file, so files finished before an interruption
            // are not fetched again.
            Save();
        }
    }

    public bool IsError()
    {
        return isError_;
    }

    static void Save()
    {
        JsonValue json = JsonValue.Array();
        foreach (ABConfigFileItem item in GetABConfigFileItems().Values)
        {
            json.Add(item.ToJsonValue());
        }
        Directory.CreateDirectory(MiniLoadDLLASync.LocalDataRootPath());
        BJUtility.WriteJsonToFile(json, RecordPath());
    }
}
