/*
 * Decides whether the packed data changed by comparing the hash saved under "zipMd5" in the
 * "ZipMd5" file with the hash in the ZipData resource. IsUpdate stores the new hash in Md5 only
 * when it returns true, and SaveSysCfg writes Md5 back, so saving belongs after a true IsUpdate.
 */
using Newtonsoft.Json;
using UnityEngine;


public class ZipConfig {
    private const string FILE_NAME_URL = "DataConfig.ini";
    private const string ZIP_MD5_KEY = "zipMd5";
    public static string Md5 {
        get;
        set;
    }
    public static bool IsUpdate() {
        JsonValue sysCfg = BJUtility.ReadJsonFromFile( "ZipMd5" );
		string oldMd5 = string.Empty;
		if (sysCfg != null) {
			oldMd5 = sysCfg.Get(ZIP_MD5_KEY).GetString();
		}
        Debug.Log("old md5 is " + oldMd5);
		string newMd5 = GetPackMd5();
		Debug.Log("new md5 is " + newMd5);
        // An empty resource hash never signals an update; with no saved file, oldMd5 stays empty,
        // so any non-empty hash does.
        if (string.IsNullOrEmpty(newMd5) || newMd5.Equals(oldMd5)) {
            return false;
        }
        Md5 = newMd5;
        return true;
    }
    public static void SaveSysCfg() {
        Debug.Log("save sys config ");
        JsonValue cfg = BJUtility.ReadJsonFromFile( "ZipMd5" );
        if (cfg == null) {
            cfg = new JsonValue();
        }
        // If IsUpdate has not returned true, Md5 may still be null when written.
        cfg.Add(ZIP_MD5_KEY, Md5);
        BJUtility.WriteJsonToFile(cfg, "ZipMd5");
    }
    public static void SaveStreamingCfg(string md5) {
        BJDebug.Log("new md5 is " + md5);
    }

    private static string GetPackMd5() {
        TextAsset cfgAsset = Resources.Load("ZipData") as TextAsset;
		if (cfgAsset == null) {
			return string.Empty;
		}
		string jsonString = cfgAsset.text;
		JsonValue jsonObject = JsonUtility.ToObject( jsonString );
		if (jsonObject == null) {
			return string.Empty;
		}
		return jsonObject.Get(ZIP_MD5_KEY).GetString(); 
    }   
}
