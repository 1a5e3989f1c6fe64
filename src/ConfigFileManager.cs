using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Keeps the MD5 of every config file the game has downloaded (and of other files it writes and
/// wants to check later, such as the fishing logs) in one record file. The sync compares the
/// server's list ("downloadUrl", "configs": [{"configId", "configMD5"}]) with that record.
/// </summary>
public class ConfigFileManager
{
    public const string MD5_FILE_NAME = "ConfigMD5.json";

    private static ConfigFileManager instance_ = new ConfigFileManager();

    public bool isLoginOut = false;

    private JsonValue md5Json_;
    private string downloadUrl_ = string.Empty;
    private bool isError_;

    public static ConfigFileManager GetInstance()
    {
        return instance_;
    }

    public static string ConfigRootPath()
    {
        return BJUtility.GetWritablePath("Configs/");
    }

    public static string GetMd5(byte[] bytes)
    {
        using (MD5 md5 = MD5.Create())
        {
            return System.BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
        }
    }

    public void Init()
    {
        md5Json_ = JsonUtility.ToObject(BJUtility.ReadFile(ConfigRootPath() + MD5_FILE_NAME));
        if (md5Json_ == null || md5Json_.IsNull())
        {
            md5Json_ = JsonValue.Object();
        }
    }

    /// <summary>
    /// Recomputes the MD5 of every downloaded config, so a changed or deleted config no longer
    /// matches the server and is downloaded again. Other recorded files keep the MD5 they were saved with.
    /// </summary>
    public void UpdateConfigMD5()
    {
        if (md5Json_ == null)
        {
            Init();
        }
        foreach (string key in md5Json_.GetKeys())
        {
            string path = ConfigRootPath() + key;
            if (File.Exists(path))
            {
                md5Json_.Add(key, GetMd5(File.ReadAllBytes(path)));
            }
            else if (!File.Exists(BJUtility.GetWritablePath(key)))
            {
                md5Json_.Remove(key);
            }
        }
    }

    public List<string> GetDownloadList(JsonValue json)
    {
        if (md5Json_ == null)
        {
            Init();
        }
        isError_ = false;
        downloadUrl_ = json.Get("downloadUrl").GetString();
        List<string> list = new List<string>();
        JsonValue configs = json.Get("configs");
        for (int i = 0; i < configs.GetLength(); i++)
        {
            string configId = configs.Get(i).Get("configId").GetString();
            if (md5Json_.Get(configId).GetString() != configs.Get(i).Get("configMD5").GetString())
            {
                list.Add(configId);
            }
        }
        return list;
    }

    public IEnumerator DownLoadConfigFile(string configId)
    {
        using (WWW www = new WWW(downloadUrl_ + configId))
        {
            yield return www;
            if (www.error != null)
            {
                isError_ = true;
                BJDebug.Log("[ConfigFileManager] download " + configId + " fail: " + www.error);
                yield break;
            }
            byte[] bytes = www.bytes;
            string path = ConfigRootPath() + configId;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            md5Json_.Add(configId, GetMd5(bytes));
        }
    }

    public bool IsError()
    {
        return isError_;
    }

    public IEnumerator FinishSyncConfigs()
    {
        Save();
        isLoginOut = false;
        yield return null;
    }

    public void AddMd5File(string path)
    {
        if (md5Json_ == null)
        {
            Init();
        }
        md5Json_.Add(path, GetMd5(File.ReadAllBytes(BJUtility.GetWritablePath(path))));
        Save();
    }

    public bool IsEqualMd5(string path)
    {
        if (md5Json_ == null)
        {
            Init();
        }
        if (!File.Exists(BJUtility.GetWritablePath(path)) || !md5Json_.HasKey(path))
        {
            return false;
        }
        return md5Json_.Get(path).GetString() == GetMd5(File.ReadAllBytes(BJUtility.GetWritablePath(path)));
    }

    void Save()
    {
        Directory.CreateDirectory(ConfigRootPath());
        BJUtility.WriteFile(ConfigRootPath() + MD5_FILE_NAME, JsonUtility.ToString(md5Json_));
    }
}
