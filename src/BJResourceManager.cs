/*
 * Loads, caches and unloads Unity AssetBundles described by the local resource config. BJABManager
 * resolves an asset name to its config and turns the config path into a remote-style URL, which
 * serves as the cache key. It loads only bundles whose path starts with "precached", from local
 * storage, through BJABLoadSync or an async loader, and it loads direct dependencies first.
 * Synchronous loads and coroutine loads share the URL-keyed cache. Pending async loads are tracked
 * by config path, so a sync load of the same bundle can hand them its result. The unload methods
 * release bundles by URL, and can spare entries flagged common or keep the cache entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using ICSharpCode.SharpZipLib.Zip;



/// <summary>
/// Base for the bundle loaders: a subclass's LoadAssetbundle stores the loaded bundle in mResult,
/// and callers read it through GetResultBundle once IsFinish reports true.
/// </summary>
public abstract class BJABLoadStrategy
{
    /// <summary>
    /// Null until a load succeeds; a failed load leaves it null, so IsFinish stays false for that
    /// loader.
    /// </summary>
    protected AssetBundle mResult;
    public abstract void LoadAssetbundle(string subPath);

    /// <summary>
    /// Defaults to true and is overridden by the BJABLoadSync(bool) constructor; ReadAllBytes uses
    /// it to decide whether to pass the bytes through mBaed.
    /// </summary>
    protected bool mIsEncrypt = true;
    protected JALDERO.v1.Security.ByteArrEncryptDecrypt mBaed = new JALDERO.v1.Security.ByteArrEncryptDecrypt();
    public AssetBundle GetResultBundle()
    {
        return mResult;
    }
    public bool IsFinish()
    {
        return mResult != null;
    }

    /// <summary>
    /// Prefixes subPath with the local relative root and drops a trailing ".bytes"; for example
    /// "ui/main.bytes" becomes root + "ui/main", and "ui/main" stays root + "ui/main".
    /// </summary>
    public string GetLocalResourcePath(string subPath)
    {
        string fullPath = ResourceManager.LocalRelativePath() + subPath;
        if (fullPath.EndsWith(".bytes"))
        {
            // 6 is the length of ".bytes".
            fullPath = fullPath.Substring(0, fullPath.Length - 6);
        }
        return fullPath;
    }
}

public class BJABLoadSync : BJABLoadStrategy
{
    public BJABLoadSync()
    {

    }
    public BJABLoadSync(bool isEncrypt)
    {
        mIsEncrypt = isEncrypt;
    }
    /// <summary>
    /// Tries the local URL for subPath first and falls back to the streaming root + subPath when no
    /// file exists there; any exception is logged, leaves mResult null and skips the timing log.
    /// </summary>
    public override void LoadAssetbundle(string subPath)
    {
        float time1 = Time.realtimeSinceStartup;
        // Taken right after time1, so time2 only measures the gap between two clock reads.
        float time2 = Time.realtimeSinceStartup - time1;
        time1 = Time.realtimeSinceStartup;
        try
        {
            string abUrl = ResourceManager.GetAssetBundleUrl(DataSource.Local, subPath);
            AssetBundle ab = null;
            if (File.Exists(abUrl))
            {
                ab = BJUtility.LoadABFromFile(abUrl);
            }
            else
            {
                ab = BJUtility.LoadABFromFile(ResourceManager.StreamingBundleRootPath() + subPath);
            }
            mResult = ab;
        }
        catch (System.Exception e)
        {
            BJDebug.LogCR("loading ab have error " + e);
            mResult = null;
            return;
        }
        BJDebug.LogCR("1path 2ab 3loading -- " + subPath + " --" + (Time.realtimeSinceStartup - time1) + " --" + time2);
    }

    /// <summary>
    /// Reads the whole file and, when mIsEncrypt is set, XORs it through mBaed.EncryptBytes; the
    /// XOR is its own inverse, so the same call both encodes and restores. FileAccess.ReadWrite
    /// requires the file to be writable as well as readable.
    /// </summary>
    public byte[] ReadAllBytes(string path)
    {
        byte[] buff = null;

        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
        {
            buff = new byte[fs.Length];
            fs.Read(buff, 0, (int)fs.Length);
            if (mIsEncrypt)
            {
                buff = this.mBaed.EncryptBytes(buff);
            }
            fs.Close();
        }
        return buff;
    }
}

/// <summary>
/// MonoBehaviour singleton holding the bundle cache keyed by remote URL and the table of in-flight
/// async loads keyed by config path.
/// </summary>
public class BJABManager : MonoBehaviour
{
    /// <summary>
    /// Cache entry tying a loaded bundle to its config, its URL key and the config's hash;
    /// assetBundle becomes null after UnloadByKey with exceptRef while the entry stays.
    /// </summary>
    public class AssetBundleRef
    {
        public AssetBundle assetBundle = null;
        public UnityEngine.Object asset = null;
        public Hash128 hash = new Hash128();
        public string url = null;	//	不带版本号的URL

        public assetbundleConfig config = null;

        public AssetBundleRef(assetbundleConfig config, string strUrlIn, Hash128 hash128HashValue)
        {
            this.config = config;
            url = strUrlIn;
            hash = hash128HashValue;
        }
    };
    /// <summary>
    /// Set in Awake, so GetInstance returns null until the component has awoken; an instance that
    /// awakes later replaces it.
    /// </summary>
    static BJABManager mInstance = null;
    Dictionary<string, AssetBundleRef> mDictAssetBundleRefs;
    /// <summary>
    /// While true, GetAssetBundleASync waits frame by frame before it loads; changed only through
    /// SetUnloading.
    /// </summary>
    bool mHasUnloading;

    //AssetBundle加载异步进度
    Dictionary<string, BJABLoadASync> mLoadingAsyncMap = new Dictionary<string, BJABLoadASync>();
    BJABManager()
    {
        mDictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
    }
    void Awake()
    {
        mInstance = this;
    }

    public static BJABManager GetInstance()
    {
        return mInstance;
    }
    /// <summary>
    /// Replaces any entry whose url equals v.url, then adds v under k. Keys are collected first
    /// because removing from a Dictionary while enumerating its Keys throws. At the shown call
    /// sites k equals v.url, so the sweep also clears an existing entry under k and Add cannot hit
    /// a duplicate key; two coroutines finishing the same load therefore leave one entry.
    /// </summary>
    void AddToDict(string k, AssetBundleRef v)
    {
        if (!string.IsNullOrEmpty(k) && v != null)
        {
            List<string> removeKeys = new List<string>();
            foreach (string keyPath in mDictAssetBundleRefs.Keys)
            {
                AssetBundleRef abRef = mDictAssetBundleRefs[keyPath];
                if (v.url == abRef.url) //remove the old bundle that has same url
                {
                    removeKeys.Add(keyPath);
                }
            }
            foreach (string removeKey in removeKeys)
            {
                mDictAssetBundleRefs.Remove(removeKey);
            }
            mDictAssetBundleRefs.Add(k, v);
        }
        else
        {
            BJDebug.LogError("key and value must not be null or empty!");
        }
    }

    public void PrintABRef()
    {
        foreach (AssetBundleRef abRef in mDictAssetBundleRefs.Values)
        {
            BJDebug.Log("ab ref is " + abRef.config.bundleName + " has asset " + (abRef.assetBundle != null));
        }
    }

    /// <summary>
    /// Turns an asset name into its cache key: it lowercases the name, looks up the config and
    /// builds the remote URL from the config path; an unknown name yields GetAssetBundleUrl(Remote,
    /// null).
    /// </summary>
    string ConvertToPath(string key)
    {
        key = key.ToLower();
        var url = "";
        ResConfig resConfig = ioo.resourceManager.LocalResConfig;
        assetbundleConfig rc = GetAssetbundleConfig(resConfig, key);
        if (rc == null)
        {
            url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, null);
        }
        else
        {
            url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, rc.path);
        }
        return url;
    }

    /// <summary>
    /// Drops the entry at once but unloads the bundle a frame later with Unload(false), so objects
    /// already loaded from it stay alive.
    /// </summary>
    public void RemoveCache(string key)
    {
        var url = ConvertToPath(key);

        if (mDictAssetBundleRefs.ContainsKey(url))
        {
            StartCoroutine(DelayUnloadAssetBundle(mDictAssetBundleRefs[url].assetBundle));
            mDictAssetBundleRefs.Remove(url);
        }
    }
    public bool HasLoadingABASync()
    {
        return mLoadingAsyncMap.Count > 0;
    }
    public void PrintLoadingABAsync()
    {
        Debug.Log("print load async ab ");
        foreach (BJABLoadASync abAsync in mLoadingAsyncMap.Values)
        {
            Debug.Log(abAsync.GetPath());
        }
        Debug.Log("~print load async ab ");
    }
    public bool HasUnloading()
    {
        return mHasUnloading;
    }

    public void SetUnloading(bool hasUnloading)
    {
        mHasUnloading = hasUnloading;
    }
    /// <summary>
    /// Lookup by asset name; returns null both for uncached bundles and for entries whose bundle
    /// was unloaded with exceptRef.
    /// </summary>
    public AssetBundle GetCachedAssetBundle(string key)
    {
        var url = ConvertToPath(key);
        
        AssetBundleRef abRef = GetDictAssetBundleRefs(url);
        if (abRef != null)
        {
            return abRef.assetBundle;
        }
        return null;
    }
    /// <summary>
    /// Returns a snapshot, so callers may unload while iterating it.
    /// </summary>
    public List<AssetBundleRef> GetABRefList()
    {
        return new List<AssetBundleRef>(mDictAssetBundleRefs.Values);
    }

    AssetBundleRef GetDictAssetBundleRefs(string key)
    {
        if (mDictAssetBundleRefs.ContainsKey(key))
        {
            return mDictAssetBundleRefs[key];
        }
        return null;
    }

    #region public method

    /// <summary>
    /// Lowercases the name, then loads the direct dependencies and the bundle itself synchronously;
    /// names missing from the config are logged and give null.
    /// </summary>
    public AssetBundle GetAssetBundleIncludeDependencySyncByName(string assetName, bool isEncrypt)
    {
        assetName = assetName.ToLower();
        if (!string.IsNullOrEmpty(assetName))
        {
            ResConfig resConfig = ioo.resourceManager.LocalResConfig;
            assetbundleConfig rc = GetAssetbundleConfig(resConfig, assetName);
            if (rc != null)
            {
                string url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, rc.path);
                return GetAssetBundleIncludeDependencySync(url, rc, isEncrypt);
            }
            else
            {
                BJDebug.LogCR("there is no this asset in resconfig:" + assetName);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns dependencyList, the list the unload methods use, not the directDependencies used
    /// when loading.
    /// </summary>
    public string[] GetDependencyNames(string assetName)
    {
        assetName = assetName.ToLower();
        ResConfig resConfig = ioo.resourceManager.LocalResConfig;
        assetbundleConfig rc = GetAssetbundleConfig(resConfig, assetName);
        if (rc == null) { return null; }
        return rc.dependencyList;
    }
    /// <summary>
    /// Does not lowercase assetName, so the config lookup uses the name exactly as passed.
    /// </summary>
    public AssetBundle GetAssetBundleSyncByName(string assetName, bool isEncrypt)
    {
        if (!string.IsNullOrEmpty(assetName))
        {
            ResConfig resConfig = ioo.resourceManager.LocalResConfig;
            assetbundleConfig rc = GetAssetbundleConfig(resConfig, assetName);
            if (rc != null)
            {
                var url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, rc.path);
                return GetAssetBundleSync(url, rc, isEncrypt);
            }
            else
            {
                BJDebug.LogCR("there is no this asset in resconfig!:" + assetName + ",path:" + Path.GetFileNameWithoutExtension(assetName));
            }
        }
        return null;
    }
    #endregion

    //Sync方法会阻塞住当前主线程，使用前需要考虑这个方法是否合理
    AssetBundle GetAssetBundleIncludeDependencySync(string url, assetbundleConfig abc, bool isEncrypt)
    {
        // For each direct dependency not in the cache, this loads that dependency's own
        // dependencies recursively and then the dependency, before the requested bundle. Every
        // dependency is therefore loaded before the bundles that need it. The second call finds
        // the dependency in the cache when the first call loaded it.
        if (abc != null)
        {
            
            float totalTime = Time.realtimeSinceStartup;
            
            string[] dependencyList = abc.directDependencies;
            if (dependencyList != null && dependencyList.Length > 0)
            {
                foreach (string dependName in dependencyList)
                {
                    AssetBundle abcInner = GetCachedAssetBundle(dependName);
                    if (abcInner == null)
                    {
                        GetAssetBundleIncludeDependencySyncByName(dependName, isEncrypt);
                        GetAssetBundleSyncByName(dependName, isEncrypt);

                    }
                }
            }

            return GetAssetBundleSync(url, abc, isEncrypt);
        }
        return null;
    }
    /// <summary>
    /// A null config, or a name missing from the map, gives null.
    /// </summary>
    assetbundleConfig GetAssetbundleConfig(ResConfig resConfig, string assetName)
    {
        if (resConfig == null)
        {
            return null;
        }
        assetbundleConfig abc = null;
        resConfig.GetConfigMap().TryGetValue((assetName), out abc);
        return abc;
    }


    //Sync方法会阻塞住当前主线程，使用前需要考虑这个方法是否合理
    AssetBundle GetAssetBundleSync(string url, assetbundleConfig abc, bool isEncrypt)
    {
        // A cache hit returns the stored bundle without touching disk. On a miss only paths
        // starting with "precached" are loaded, and any other path returns null uncached. A failed
        // load is not cached either, so the next call retries.
        if (abc != null)
        {
            string subPath = abc.path;
            string keyName = url;
            //1.cache
            AssetBundleRef abRef = GetDictAssetBundleRefs(keyName);
            if (abRef != null)
            {
                return abRef.assetBundle;
            }

            AssetBundleRef abRefNew = new AssetBundleRef(abc, url, abc.Hash);
            if (subPath.StartsWith("precached"))//部分已经本地化的资源有precached开头
            {
                //2.load from local
                AssetBundle ab = GetLocalAssetBundleSync(subPath, isEncrypt);
                if (ab != null)
                {
                    abRefNew.assetBundle = ab;
                    AddToDict(keyName, abRefNew);
                }

                return ab;
            }
        }
        return null;
    }

    /// <summary>
    /// Yielding a plain value resumes the coroutine on the next frame, so the unload runs one frame
    /// after RemoveCache.
    /// </summary>
    IEnumerator DelayUnloadAssetBundle(AssetBundle ab)
    {
        yield return 1;
        ab.Unload(false);
    }

    /// <summary>
    /// Loads through a fresh BJABLoadSync; if an async load of the same subPath is registered, the
    /// result is handed to it through FinishLoading, and its map entry is left for the waiting
    /// coroutine to remove.
    /// </summary>
    AssetBundle GetLocalAssetBundleSync(string subPath, bool isEncrypt)
    {
        BJABLoadSync abLoadSync = new BJABLoadSync(isEncrypt);
        abLoadSync.LoadAssetbundle(subPath);
        if (mLoadingAsyncMap.ContainsKey(subPath))
        {	//	该AssetBundle原本在异步加载之列
            mLoadingAsyncMap[subPath].FinishLoading(abLoadSync.GetResultBundle());
        }
        return abLoadSync.GetResultBundle();
    }

    #region public method

    /// <summary>
    /// Coroutine that only makes progress when run through StartCoroutine. It lowercases the name
    /// and finishes once the dependency-aware async load has finished.
    /// </summary>
    public IEnumerator GetAssetBundleIncludeDependencyASyncByName(string assetName, bool isEncrypt)
    {
        assetName = assetName.ToLower();
        if (!string.IsNullOrEmpty(assetName))
        {
            ResConfig rc = ioo.resourceManager.LocalResConfig;
            assetbundleConfig abc = GetAssetbundleConfig(rc, assetName);
            if (abc != null)
            {
                var url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, abc.path);
                yield return StartCoroutine(GetAssetBundleIncludeDependencyASync(url, abc, isEncrypt));
            }
            else
            {
                BJDebug.LogCR("there is no this asset in resconfig:" + assetName);
            }
        }
    }
    /// <summary>
    /// Async counterpart of the sync dependency load: each uncached direct dependency is loaded,
    /// its own dependencies first, by nested coroutines awaited in order, and then the bundle
    /// itself.
    /// </summary>
    IEnumerator GetAssetBundleIncludeDependencyASync(string url, assetbundleConfig abc, bool isEncrypt)
    {
        if (abc != null)
        {
            float loadStartTime = Time.realtimeSinceStartup;
            string[] dependencyList = abc.directDependencies;
            if (dependencyList != null && dependencyList.Length > 0)
            {
                foreach (string dependName in dependencyList)
                {
                    AssetBundle abcInner = GetCachedAssetBundle(dependName);

                    if (abcInner == null)
                    {
                        yield return StartCoroutine(GetAssetBundleIncludeDependencyASyncByName(dependName, isEncrypt));
                        yield return StartCoroutine(GetAssetBundleASyncByName(dependName, isEncrypt));
                    }
                }
            }

            yield return StartCoroutine(GetAssetBundleASync(url, abc, isEncrypt));
        }
    }

    /// <summary>
    /// Like the sync by-name variant, does not lowercase assetName.
    /// </summary>
    public IEnumerator GetAssetBundleASyncByName(string assetName, bool isEncrypt)
    {
        if (!string.IsNullOrEmpty(assetName))
        {
            ResConfig rc = ioo.resourceManager.LocalResConfig;
            assetbundleConfig abc = GetAssetbundleConfig(rc, assetName);
            if (abc != null)
            {
                var url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, abc.path);
                yield return StartCoroutine(GetAssetBundleASync(url, abc, isEncrypt));
            }
            else
            {
                BJDebug.LogCR("there is no this asset in resconfig!:" + assetName + ",path:" + Path.GetFileNameWithoutExtension(assetName));
            }
        }
    }

    /// <summary>
    /// Ends at once on a cache hit. Otherwise it waits while mHasUnloading is set. Then, for
    /// "precached" paths only, it joins an in-flight loader for subPath or starts and registers
    /// one, and polls it every frame until it holds a bundle.
    /// </summary>
    IEnumerator GetAssetBundleASync(string url, assetbundleConfig abc, bool isEncrypt)
    {
        if (abc != null)
        {
            string subPath = abc.path;
            string keyName = url;
            //1.cache
            AssetBundleRef abRef = GetDictAssetBundleRefs(keyName);
            if (abRef != null)
            {
                yield break;
            }

            //2.load
            AssetBundleRef abr = new AssetBundleRef(abc, url, abc.Hash);
            while (mHasUnloading)
            {
                yield return 1;
            }
            if (subPath.StartsWith("precached"))//部分已经本地化的资源有precached开头
            {
                BJABLoadASync abLoadASync;
                if (mLoadingAsyncMap.ContainsKey(subPath))
                {	//	可能这个AssetBundle在多处被异步加载
                    abLoadASync = mLoadingAsyncMap[subPath];
                }
                else
                {
                    abLoadASync = new BJABLoadASync(this, isEncrypt);
                    abLoadASync.LoadAssetbundle(subPath);

                    // Registered by subPath so that later async requests and
                    // GetLocalAssetBundleSync find this loader.
                    mLoadingAsyncMap[subPath] = abLoadASync;
                }
                // IsFinish turns true only once the loader holds a non-null bundle.
                while (!abLoadASync.IsFinish())
                {
                    yield return 1;
                }
                AssetBundle ab = abLoadASync.GetResultBundle();
                if (ab != null)
                {
                    abr.assetBundle = ab;
                    AddToDict(keyName, abr);
                }

                // The first waiter here removes the entry; coroutines that joined the same loader
                // keep their reference and still call AddToDict, which replaces the duplicate.
                if (mLoadingAsyncMap.ContainsKey(subPath))
                {
                    mLoadingAsyncMap.Remove(subPath);
                }
            }
        }
    }

    #endregion

    #region unload-related
    //卸载内存中所有AssetBundle
    public void UnloadAllBundles()
    {
        // Works on a copy of the entries; those without config are not unloaded but are still
        // removed by the Clear below.
        List<AssetBundleRef> changes = new List<AssetBundleRef>(mDictAssetBundleRefs.Values);

        foreach (AssetBundleRef ab in changes)
        {
            var rc = ab.config;
            if (rc == null)
            {
                continue;
            }
            BJDebug.Log("remove " + rc.bundleName);
            if (ab.assetBundle != null)
                ab.assetBundle.Unload(true);        //徹底釋放模型、材質、貼圖等資源
            ab.assetBundle = null;
        }
        mDictAssetBundleRefs.Clear();
    }

    public void UnloadCacheWithoutCommon()
    {
        // Iterates a copy because UnloadByKey removes entries. The key is rebuilt from config.path
        // with the same GetAssetBundleUrl call used when caching, so it matches the stored key;
        // non-common bundles are unloaded with Unload(false) and dropped.
        List<AssetBundleRef> changes = new List<AssetBundleRef>(mDictAssetBundleRefs.Values);

        foreach (AssetBundleRef ab in changes)
        {
            var rc = ab.config;
            if (rc == null)
            {
                continue;
            }
            if (!rc.isCommon)
            {
                var url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, rc.path);
                UnloadByKey(url, false);
            }
        }
    }


    //用于删掉不属于 commons 的asset
    public void UnloadDependencyWithoutCommon(string assetName, bool allObjects)
    {
        // Acts only when the named asset itself is not common; UnloadIncludeDependencyByAssetName
        // then spares common dependencies too.
        assetbundleConfig abc = GetAssetbundleConfig(ioo.resourceManager.LocalResConfig, assetName);
        if (abc != null && !abc.isCommon)
        {
            UnloadIncludeDependencyByAssetName(assetName, allObjects);
        }
    }
    /// <summary>
    /// Unloads each non-common entry of dependencyList, then the asset itself whatever its common
    /// flag, removing each from the cache; dependencies missing from the config are skipped without
    /// a log.
    /// </summary>
    public void UnloadIncludeDependencyByAssetName(string assetName, bool allObjects)
    {
        assetbundleConfig abc = GetAssetbundleConfig(ioo.resourceManager.LocalResConfig, assetName);
        if (abc != null)
        {
            string[] dependencyList = abc.dependencyList;

            foreach (string dependName in dependencyList)
            {
                assetbundleConfig rConfig = GetAssetbundleConfig(ioo.resourceManager.LocalResConfig, dependName);
                if (rConfig != null && !rConfig.isCommon)
                {
                    UnloadByAssetName(dependName, allObjects);
                }
            }
            UnloadByAssetName(assetName, allObjects);
        }
        else
        {
            BJDebug.LogError(assetName + "there is no this asset in resconfig!");
        }
    }


    //卸载多余依赖在内存中的ab
    public void UnloadDependencyWithoutRef(string assetName, bool isCommonRemoved = false)
    {
        // Unloads the bundles in the asset's dependencyList but not the asset's own, with
        // exceptRef, so entries stay cached with a null bundle. When isCommonRemoved is true,
        // common dependencies are skipped and stay loaded.
        assetbundleConfig abc = GetAssetbundleConfig(ioo.resourceManager.LocalResConfig, assetName);
        if (abc != null)
        {
            string[] dependencyList = abc.dependencyList;

            foreach (string dependName in dependencyList)
            {
                assetbundleConfig rConfig = GetAssetbundleConfig(ioo.resourceManager.LocalResConfig, dependName);
                if (rConfig != null)
                {
                    if (isCommonRemoved && rConfig.isCommon)
                    {
                        continue;
                    }
                    UnloadByAssetName(dependName, false, true);
                }
            }
        }
        else
        {
            BJDebug.LogCR(assetName + " there is no this asset in resconfig!");
        }
    }

    //通过key从DictAssetBundleRefs取得AssetBundle
    public void UnloadByKey(string keyName, bool allObjects, bool exceptRef = false)
    {


        // A missing key does nothing. With exceptRef the entry stays with assetBundle null;
        // otherwise it is removed.
        AssetBundleRef abRef = GetDictAssetBundleRefs(keyName);
        if (abRef != null)
        {
            var time = Time.realtimeSinceStartup;
            if (abRef.assetBundle != null)
            {
                BJDebug.LogCR("time is " + time + " remove key" + keyName + " all object " + allObjects);

                abRef.assetBundle.Unload(allObjects);
                abRef.assetBundle = null;
            }
            if (!exceptRef)
            {
                mDictAssetBundleRefs.Remove(keyName);
            }
        }
    }


    /// <summary>
    /// Resolves the name to its URL key as the load paths do; unknown names are logged as errors
    /// and nothing is unloaded.
    /// </summary>
    public void UnloadByAssetName(string assetName, bool allObjects, bool exceptRef = false)
    {
        assetbundleConfig abc = GetAssetbundleConfig(ioo.resourceManager.LocalResConfig, assetName);
        if (abc != null)
        {
            var url = ResourceManager.GetAssetBundleUrl(DataSource.Remote, abc.path);
            UnloadByKey(url, allObjects, exceptRef);
        }
        else
        {
            BJDebug.LogError("there is no this asset in resconfig!");
        }
    }

    /// <summary>
    /// Unloads every cached bundle with Unload(true), then clears the cache and the pending async
    /// table; the loop only changes entry fields, so enumerating Keys does not throw.
    /// </summary>
    void OnDestroy()
    {
        foreach (var key in mDictAssetBundleRefs.Keys)
        {
            AssetBundleRef abRef = mDictAssetBundleRefs[key];

            if (abRef.assetBundle != null)
                abRef.assetBundle.Unload(true);
            abRef.assetBundle = null;
        }
        mDictAssetBundleRefs.Clear();

        mLoadingAsyncMap.Clear();

        BJDebug.Log("asset bundle manager is destroyed!");
    }
    #endregion
}

/// <summary>
/// prefab includes the leading dot, material does not.
/// </summary>
public class BundleExt
{
    public const string prefab = ".prefab";
    public const string material = "material";
}
