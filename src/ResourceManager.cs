/*
 * Locates, loads, compares and downloads the asset bundle catalog and bundles for hot update.
 * Static helpers build paths under the writable "Data/" folder, the streaming assets folder and a
 * remote base URL, each followed by AssetBundles and the platform folder. LoadLocalResConfig reads
 * the catalog bundle from the writable folder, or else from streaming assets, and
 * DownloadResConfigBundle fetches the remote catalog from the URL set by SetDownloadUrl.
 * GetUpgradeListAndDeleteUnUsed compares the precached folder with both catalogs to choose bundles
 * for DownloadBundle and files to delete. SyncResConfig then stores the downloaded catalog
 * locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using JALDERO.v1;
using JALDERO.v1.File;

public class ResourceManager : MonoBehaviour
{
	/// <summary>
	/// Relative path of the catalog bundle below a bundle root, shared by the local, streaming and
	/// remote locations.
	/// </summary>
	public const string RES_CONFIG_NAME = "resconfig/resconfig.unity3d";
	public const string LOCAL_RES_CONFIG_NAME = "resconfig/resconfig";

	private DelegateDefines.VoidVoidDelegate onFinishEnd;
	private ResConfig mLocalResConfig;
	private ResErrorCode mErrorCode;
	private string mDownloadBaseUrl;
	private ResConfig mRemoteResConfig;
	/// <summary>
	/// Raw bytes of the last successfully downloaded catalog, kept so SyncResConfig can write them
	/// to disk.
	/// </summary>
	private byte[] mRemoteResConfigBytes;
    /// <summary>
    /// When left empty, RemoteDataBaseUrl falls back to the writable local folder as a WWW path.
    /// </summary>
    public string url = string.Empty;
    private string BundleName_;


	public ResConfig LocalResConfig
	{
		get
		{
			// Loaded lazily on first access; ClearLocalResConfig resets it so the next access
			// loads again.
			if (mLocalResConfig == null)
			{
				LoadLocalResConfig();
			}
			return mLocalResConfig;
		}
	}

	public void ClearLocalResConfig()
	{
		mLocalResConfig = null;
	}

	/// <summary>
	/// Stays the object LoadLocalResConfig first assigned from the local catalog until
	/// DownloadResConfigBundle replaces it.
	/// </summary>
	public ResConfig RemoteResConfig
	{
		get
		{
			return mRemoteResConfig;
		}
	}

    /// <summary>
    /// 本地RC配置文件
    /// </summary>
    /// <returns></returns>
    public static string LocalResConfigPath()
    {
        return LocalBundleRootPath() + RES_CONFIG_NAME;
    }

    /// <summary>
    /// 当前ab的跟路径
    /// </summary>
    /// <returns></returns>
	public static string LocalBundleRootPath()
	{
		return LocalDataRootPath() + "AssetBundles/" + BJUtility.GetPlatformFolder();
	}
    /// <summary>
    /// 考虑AB热更的根路径
    /// </summary>
    public static string LocalBundleRootWWWPath()
    {
        return BJUtility.GetWritableWWWPath("Data/AssetBundles/" + BJUtility.GetPlatformFolder());
    }

    public static string LocalRelativePath()
    {
        return "Data/AssetBundles/" + BJUtility.GetPlatformFolder();
    }

    public static string LocalDataRootPath()
    {
        return BJUtility.GetWritablePath("Data/");
    }

    public static string LocalLuasRootPath()
    {
        return LocalDataRootPath() + "Luas/";
    }

    public static string LocalCsvsRootPath()
    {
        return LocalDataRootPath() + "Csvs/";
    }

    public static string StreamingResConfigPath()
    {
        return StreamingBundleRootPath() + RES_CONFIG_NAME;
    }

    public static string StreamingBundleRootPath()
    {
        return StreamingRootPath() + "AssetBundles/" + BJUtility.GetPlatformFolder();
    }

	public static string StreamingRootWWWPath()
	{
		return BJUtility.GetStreamingWWWAssetPath("Data/AssetBundles/" + BJUtility.GetPlatformFolder());
	}

    public static string StreamingRootPath()
    {
        return BJUtility.GetStreamingAssetPath("Data/");
    }

    public static string RemoteDataBaseUrl()
    {
        // Reads url from the instance reached through ioo.resourceManager, not from this object.
        if (ioo.resourceManager.url.Equals(string.Empty))
            return BJUtility.GetWritableWWWPath("Data/");
        else
            return ioo.resourceManager.url;
    }

    public static string RemoteBundleRootUrl()
    {
        return RemoteDataBaseUrl() + "AssetBundles/" + BJUtility.GetPlatformFolder();
    }

    public static string RemoteResConfigPath()
    {
        return RemoteBundleRootUrl() + RES_CONFIG_NAME;
    }

    public static string RemoteLuasRootUrl()
    {
        return RemoteDataBaseUrl() + "Luas/";
    }

    public static string RemoteCsvsRootUrl()
    {
        return RemoteDataBaseUrl() + "Csvs/";
    }

	public void ClearErrorCode()
	{
		// Call this before a batch of downloads, since each failure only sets mErrorCode and a
		// success never resets it.
		mErrorCode = ResErrorCode.res_sync_normal;
	}

    /// <summary>
    /// 获取错误信息
    /// </summary>
    /// <returns></returns>
	public bool IsError()
	{
		return mErrorCode != ResErrorCode.res_sync_normal;
	}

	public ResErrorCode GetErrorCode()
	{
		return mErrorCode;
	}

	void OnDestroy()
	{
		BJDebug.Log("~ResourceManager was destroy!");
	}

    /// <summary>
    /// 这个是做热更新用的，不支持同事ab。
    /// </summary>
    /// <param name="ds"></param>
    /// <param name="subPath"></param>
    /// <returns></returns>
    public static string GetAssetBundleUrl(DataSource ds, string subPath)
    {
        string url = string.Empty;
        url = LocalBundleRootPath();
        // A null subPath is treated as empty, so the bundle root itself is returned.
        subPath = subPath == null ? string.Empty : subPath;
        return url + subPath;
    }

	/// <summary>
	/// 读取本地AB包配置
	/// </summary>
	public void LoadLocalResConfig()
	{
		// 读取本地原AB资源配置
		byte[] bytesFromMe = null;
		TextAsset textAsset = null;

        BJDebug.LogCR("it is " + LocalResConfigPath());
        
        // 读取本地原AB资源配置
        if (System.IO.File.Exists(LocalResConfigPath()))
        {
			// The writable copy, which SyncResConfig writes, takes priority over the streaming
			// copy.
			bytesFromMe = FileReadWrite.Instance.ReadAllBytes(LocalResConfigPath(), false);
        }
        else
        {
        //     Local excute,find the RC from streaming Assets
            if (PlatformMetaData.Instance.isUseAssetBundle)
            {
                var resPath = StreamingResConfigPath();
                BJDebug.LogCR("find is Exist  file :" + resPath);
                try
                {
                    // The streaming catalog is read only when bundles are in use and
                    // abPackConfig.isNeedCopyToRC is set; load errors are logged and leave
                    // mLocalResConfig as it was.
                    if (PlatformMetaData.Instance.abPackConfig.isNeedCopyToRC)
                    {
                        AssetBundle bundleTmp = AssetBundle.LoadFromFile(StreamingResConfigPath());
                        if (bundleTmp != null)
                        {
                            mLocalResConfig = bundleTmp.LoadAsset("resConfig",
                                typeof(ResConfig)) as ResConfig;
                            bundleTmp.Unload(false);
                        }
                    }
                }
                catch (System.Exception)
                {
                    BJDebug.LogCR("find is Exist  file  error!!");
                }
            }
        }
		if (bytesFromMe != null)
		{
			// The catalog is a bundle whose asset named "resConfig" holds the ResConfig;
			// Unload(false) frees the bundle but keeps the loaded asset.
			AssetBundle bundle = BJUtility.LoadABFromMemory(bytesFromMe);
			if (bundle != null)
			{
				mLocalResConfig = bundle.LoadAsset("resConfig", typeof(ResConfig)) as ResConfig;
				bundle.Unload(false);
			}
		}
		// 卸载AB资源
		if (textAsset != null)
		{
			Resources.UnloadAsset(textAsset);
		}
		// Falls back to an empty catalog, so the LocalResConfig property never returns null.
		if (mLocalResConfig == null)
		{
			mLocalResConfig = new ResConfig();
			BJDebug.LogCG("error could not find the res config ");
		}
		//init remote
		if (mRemoteResConfig == null)
		{
			// Aliasing makes RemoteResConfig the first loaded local catalog until a download
			// replaces it.
			mRemoteResConfig = mLocalResConfig;
            BJDebug.LogCR("remote equal the local");
		}
		BJDebug.LogCR("the asset config is " + mLocalResConfig.assetBundleConfigs.Count); 
        
	}
    /// <summary>
    /// 生成目录
    /// </summary>
    /// <returns></returns>
	public IEnumerator CreateFile()
	{
		ResConfig resConfig = LocalResConfig;
		if (resConfig == null)
		{
			Debug.Log("could not find the resconfig ");
			yield break;
		}
		BJDebug.Log("has unzip files!");
		// Reloads the catalog from disk even if the property above has just loaded it.
		LoadLocalResConfig();
		yield return null;
	}

    /// <summary>
    /// 获取升级列表，比较，同时删掉AssetBundle多余的文件
    /// 开始计算
    /// </summary>
    /// <returns></returns>
	public Dictionary<string, assetbundleConfig> GetUpgradeListAndDeleteUnUsed()
	{
        List<string> deleteList = new List<string>();
		Dictionary<string, assetbundleConfig> upgradeList = new Dictionary<string, assetbundleConfig>();
		BJDebug.Log("start to find the upgrade list ");
        string rootPath = ResourceManager.LocalBundleRootPath() + "precached/";
        // File.Exists is false for a directory path, so this block runs on each call;
        // CreateDirectory leaves existing folders alone, so this only makes sure the precached,
        // dynamic and resconfig folders exist before GetFiles reads precached.
        if (!System.IO.File.Exists(rootPath))
        {
            var path = ResourceManager.LocalBundleRootPath();
            var localResConfigPath = path + "resconfig/";
            var dynamicPath = path + "dynamic/";
            var precachedPath = path + "precached/";
            System.IO.Directory.CreateDirectory(precachedPath);
            System.IO.Directory.CreateDirectory(dynamicPath);
            System.IO.Directory.CreateDirectory(localResConfigPath);
        }
        // Only the top-level files of precached are examined; subfolders are not scanned.
        var files = Directory.GetFiles(rootPath, "*.*", SearchOption.TopDirectoryOnly);
        //add res config 
        List<string> localFileMap = new List<string>();
        for (int i = 0; i < files.Length; i++)
        {
            var file = files[i];
            if (!localFileMap.Contains(file))
            {
                localFileMap.Add(file);
            }
        }
        var localMap = LocalResConfig.GetConfigMap();
        // Candidate names: every bundle in the local catalog, extended below with the names of
        // files on disk.
        List<string> localResConfigKeyList = new List<string>(localMap.Keys);

        foreach (var filePath in localFileMap)
        {
            // Sidecar files with these extensions are not bundles, so they are neither compared
            // nor deleted.
            if (filePath.EndsWith(".meta") || filePath.EndsWith(".manifest") )
            {
                continue;
            }
            var bundleName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            if (!localResConfigKeyList.Contains(bundleName))
            {
                localResConfigKeyList.Add(bundleName);
            }

            assetbundleConfig remoteAB = null;
            var remoteMap = RemoteResConfig.GetConfigMap();
            remoteMap.TryGetValue(bundleName, out remoteAB);
            //Local
            if (remoteAB == null)
            {
                // A file whose name the remote catalog lacks is queued for deletion, with
                // backslashes turned into slashes.
                deleteList.Add(filePath.Replace("\\", "/"));
                continue;
            }
            
            assetbundleConfig localAB = null;
            localMap.TryGetValue(bundleName, out localAB);

            // Equal hashes mean the file is current. Otherwise a download is queued only when
            // there is no local entry or its CRC or Length differs; for example, local CRC "x"
            // with Length 100 against remote CRC "x" with Length 120 is queued because of the
            // length.
            if (localAB != null && localAB.hashValue == remoteAB.hashValue)
            {
                continue;
            }

            if (localAB != null)
            {
                BJDebug.LogCG(localAB.bundleName + " old value:" + localAB.crc + " new value:" + remoteAB.crc);
                BJDebug.LogCG(localAB.bundleName + " old Length:" + localAB.Length + " new Length:" + remoteAB.Length);
            }
            if (localAB == null || localAB.crc != remoteAB.crc || localAB.Length != remoteAB.Length)
            {
                if (localAB != null)
                    BJDebug.LogCR(remoteAB.bundleName + " " + localAB.bundleName + " old value:" + localAB.hashValue + " new value:" + remoteAB.hashValue);
                // Keys are remote paths; Add throws if two disk files, such as "a.unity3d" and
                // "a.bytes", resolve to the same bundle name and both need downloading.
                upgradeList.Add(remoteAB.path, remoteAB);
            }
        }
        //download

        foreach (var bundleName in localResConfigKeyList)
        {
            // This second pass applies the same hash, CRC and length rules to catalog names
            // without a file on disk; the indexer below lets an already queued path be set again
            // without throwing.
            if (deleteList.Contains(bundleName) || upgradeList.ContainsKey(bundleName))
            {
                continue;
            }
            assetbundleConfig remoteAB = null;
            var remoteMap = RemoteResConfig.GetConfigMap();
            remoteMap.TryGetValue(bundleName, out remoteAB);
            if (remoteAB != null)
            {

                assetbundleConfig localAB = null;
                localMap.TryGetValue(bundleName, out localAB);

                if (localAB != null && localAB.hashValue == remoteAB.hashValue)
                {
                    continue;
                }
                if (localAB != null)
                {
                    BJDebug.LogCG(localAB.bundleName + " old value:" + localAB.crc + " new value:" + remoteAB.crc);
                    BJDebug.LogCG(localAB.bundleName + " old Length:" + localAB.Length + " new Length:" + remoteAB.Length);
                }
                if (localAB == null || localAB.crc != remoteAB.crc || localAB.Length != remoteAB.Length)
                {
                    if (localAB != null)
                        BJDebug.LogCR(remoteAB.bundleName + " " + localAB.bundleName + " old value:" + localAB.hashValue + " new value:" + remoteAB.hashValue);
                 
                    upgradeList[remoteAB.path] = remoteAB;
                }
            }
        }

        //下载preload里有而精简包里没有的文件
        foreach (assetbundleConfig remoteABConfig in RemoteResConfig.assetBundleConfigs)
        {
            // Remote bundles under precached whose file name appears neither in the local catalog
            // nor on disk are new and are always queued.
            if (remoteABConfig.path.StartsWith("precached"))
            {
                string localBundleName = localResConfigKeyList.Find((s) => { return s == System.IO.Path.GetFileName(remoteABConfig.bundleName); });
                if (string.IsNullOrEmpty(localBundleName))
                {
                    upgradeList[remoteABConfig.path] = remoteABConfig;
                }
            }
        }
        // 删除本地AB资源包
        foreach (string deletePath in deleteList)
        {
            BJDebug.LogCG("delete:" + deletePath);
            // Each deleted bundle is unloaded through BJABManager by its name before its file is
            // removed.
            BJABManager.GetInstance().UnloadByKey(System.IO.Path.GetFileNameWithoutExtension(deletePath), true, false);
            File.Delete(deletePath);
        }
		return upgradeList;
	}

    public void SyncResConfig()
    {
        // Writes the bytes kept by the last successful DownloadResConfigBundle to the local
        // catalog path, then reloads so the downloaded catalog becomes the local one.
        FileReadWrite.Instance.WriteAllBytes(LocalResConfigPath(), mRemoteResConfigBytes, false);    
        LoadLocalResConfig();
    }

    /// <summary>
    /// 下载的服务器端地址
    /// </summary>
    /// <param name="downloadUrl"></param>
	public void SetDownloadUrl(string downloadUrl)
	{
		mDownloadBaseUrl = downloadUrl;
	}

	public string GetDownloadUrl()
	{
		return mDownloadBaseUrl;
	}

	public IEnumerator DownloadResConfigBundle(UISlider progress)
	{
        
        // Loading the local catalog first also fills RemoteResConfig if it is still null.
        LoadLocalResConfig();
		BJDebug.LogCR("get resConfig from " + mDownloadBaseUrl + RES_CONFIG_NAME);
		using (WWW www = new WWW(mDownloadBaseUrl + RES_CONFIG_NAME))
		{
			while (!www.isDone)
			{
				// Polled each frame; the slider must not be null.
				progress.value = www.progress;
				yield return 1;
			}
			if (www.error != null)
			{
				// Any WWW error is recorded as res_sync_time_out; RemoteResConfig and the stored
				// bytes keep their previous values.
				mErrorCode = ResErrorCode.res_sync_time_out;
				BJDebug.LogCR(www.error);
			}
			else
			{
				// The bytes are kept for SyncResConfig, and the catalog asset is read from them in
				// memory without touching disk.
				mRemoteResConfigBytes = www.bytes;
                AssetBundle bundle = BJUtility.LoadABFromMemory(mRemoteResConfigBytes);
				mRemoteResConfig = bundle.LoadAsset<ResConfig>("resConfig");
				bundle.Unload(false);
				BJDebug.LogCG("ab loading done");
			}
		}
	}

	/// <param name="downloadName">相对路径</param>
	/// <param name="updateCallback"></param>
	/// <returns></returns>
	public IEnumerator DownloadBundle(string downloadName, SystemDelegate.FloatDelegate updateCallback)
	{
		byte[] bytes = null;
		using (WWW www = new WWW(mDownloadBaseUrl + downloadName))
		{
			while (!www.isDone)
			{
				if (updateCallback != null)
				{
					// The callback is optional and receives WWW progress, from 0 to 1, each frame.
					updateCallback((double)www.progress);
				}
				yield return 1;
			}
			if (www.error != null)
			{
				// A failure leaves any existing local file untouched and only sets the error code.
				mErrorCode = ResErrorCode.res_sync_time_out;
				BJDebug.LogCG("download file:" + downloadName + " fail --" + www.error);
			}
			else
			{
               
                bytes = www.bytes;
                // Written under the local bundle root at the same relative path that followed the
                // download URL.
                FileReadWrite.Instance.WriteAllBytes(LocalBundleRootPath() + downloadName, bytes, false);
				BJDebug.LogCG("down file success:" + downloadName);
			}
		}
	}

    /**
     *
     * 获取要下载的更新文件名 必须使用本方法获取
     *
     * 本地： ResourceManager.LOCAL_RES_CONFIG_NAME
     * 其他： ResourceManager.RES_CONFIG_NAME
     *
     * */
    public string BundleName
    {
        get
        {
            return BundleName_;
        }
        set
        {
            BundleName_ = value;
        }
    }

    public string GetContentBundleName()
    {
        // Returns whatever was last set through BundleName, or null if nothing was set.
        return BundleName;
    }

    /// <summary>
    /// 请求资源列表失败
    /// </summary>
    private void OnDownloadBundleFail(JsonValue json)
    {
    }
}
