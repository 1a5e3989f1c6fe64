/*
 * Keeps one config file's identity along with two MD5 values: the one recorded locally and the one
 * the config list expects. It reads and writes these as JSON and decides whether the file must be
 * downloaded by comparing the two. configName_ and configFullName_ are always derived from
 * configId_, in the three-argument constructor and in Init. Call one of those before asking for
 * names or the MD5 file name. The default constructor leaves every field null.
 */
using System;
using System.IO;

using UnityEngine;

// asset bundle 文件数据
public class ABConfigFileItem
{
    public const string CONFIG_MD5 = "_MD5.json";
    public string GetConfigMD5Name()
    {
        // Appends the suffix to the extension-less name, so a configId of "cfg/items.json" gives
        // "items_MD5.json".
        return (configName_ + CONFIG_MD5);

    }

    public ABConfigFileItem()
	{
	}

    public ABConfigFileItem(string configName, string configMD5)
    {

    }
	
	public ABConfigFileItem(string configName, string localMD5, string configMD5)
	{
		configId_ = configName;
		localMD5_ = localMD5;
		configMD5_ = configMD5;
		// From "cfg/items.json" this gives "items" here and "items.json" on the next line.
		configName_ = Path.GetFileNameWithoutExtension(configId_);
        configFullName_ = Path.GetFileName(configId_);
    }

	public  bool Init(JsonValue jsonData)
	{
		configId_ = jsonData.Get("configId").GetString();
		localMD5_ = jsonData.Get("localMD5").GetString();
		configMD5_ = jsonData.Get("configMD5").GetString();
		configName_ = Path.GetFileNameWithoutExtension(configId_);
        configFullName_ = Path.GetFileName(configId_);
        return true;
	}

	public  JsonValue ToJsonValue()
	{
		JsonValue result = new JsonValue();
		result.Add("configId", configId_);
		result.Add("localMD5", localMD5_);
		result.Add("configMD5", configMD5_);
		// configName is written out, but Init never reads it back; it rebuilds the name from
		// configId instead.
		result.Add("configName", configName_);
		
		return result;
	}
	
	public string GetConfigId()
	{
		return configId_;
	}
	
	public  string GetConfigName()
	{
		return configName_;
	}
    public string GetFullName()
    {
        return configFullName_;
    }
    
    public  string GetConfigMD5()
	{
		return configMD5_;
	}
	
	public  string GetLocalMD5()
	{
		return localMD5_;
	}
	
	public  void SetLocalMD5(string md5)
	{
		localMD5_ = md5;
	}

    public string GetConfigUrl()
    {
        // Plain concatenation inserts no separator, so downloadUrl has to carry its own trailing
        // one.
        return (downloadUrl + configId_);
    }

	public  bool IsUpdate()
	{
		// A null or empty local MD5 means no local copy is recorded, so an update is reported
		// whatever configMD5_ holds.
		if (string.IsNullOrEmpty(localMD5_))
        {
            return true;
        }
        // The comparison is exact and case-sensitive, so "ABC" and "abc" count as different and
        // trigger an update.
        return !localMD5_.Equals(configMD5_);
	}
	
	private string configId_;
	private string configName_;
    private string configFullName_;
    private string configMD5_;
    private string localMD5_; 
    public string downloadUrl;
    public string extension;
}
