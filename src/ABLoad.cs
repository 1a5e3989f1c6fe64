/*
 * Loads game prefabs, NGUI atlases and fonts from asset bundles or from Resources, and keeps the
 * loaded objects in name-keyed caches. ABLoad and ABLoadResources expose the same ABCache API.
 * Each asks the base cache first, then falls back to a BJABCache or to Resources. BJABCache stores
 * each loaded prefab under its lower-cased name with a priority, follows the atlases and fonts it
 * references, and queues bundle names in a set that UnloadImmediate drains. MiniABLoad loads a
 * single asset from a bundle file and then unloads the bundle. AssetBundleUnLoad is a short-lived
 * GameObject that runs cache cleanup and then destroys itself. BJABLoadASync fetches a bundle from
 * a local file URL inside a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Security.Cryptography;

/// <summary>
/// Bundle-backed cache that asks the base ABCache first and only then asks abPreCache, which may
/// load the bundle. Init must run before any load so that atlas links are in abPreCache's table.
/// </summary>
public class ABLoad : ABCache
{

    private const string prefab = ".prefab";
    public ResConfig resConfig;
    /// <summary>
    /// Handed to abPreCache in Init. Each atlas name inside an entry maps back to that entry, so
    /// caching one atlas also pulls in the atlases linked with it.
    /// </summary>
    public ABAtlasLink[] atlasNamesTypes = new ABAtlasLink[0];
    BJABCache abPreCache = new BJABCache();
    /// <summary>
    /// Common bundle configs for the current LoadCommonBundle run. mLoadingAbIndex is the next
    /// index a pipe will claim, and mLoadingFinishAb counts finished entries; the wait loop ends
    /// when that count reaches the list size.
    /// </summary>
    List<assetbundleConfig> mAbConfigs = new List<assetbundleConfig>();
    int mLoadingAbIndex;
    int mLoadingFinishAb;
    /// <summary>
    /// Number of LoadCommonPipe coroutines started together. With 1, common bundles load one after
    /// another in config order.
    /// </summary>
    const int MaxAsyncLoadingCount = 1;

    /// <summary>
    /// Objects whose UIAtlas is pointed at the cached atlas of the same name when RedirectRes runs.
    /// </summary>
    public GameObject[] preRedirectGos = new GameObject[0];
    public override void Init()
    {
        abPreCache.SetAtlasLink(atlasNamesTypes);
    }
    public override T LoadObject<T>(string assetName, string extension = prefab)
    {
        var obj = base.LoadObject<T>(assetName, extension);
        if (obj != null)
        {
            return obj;
        }

        return abPreCache.LoadObject<T>(assetName);
    }
    public override IEnumerator LoadGameObjectAsync(string assetName)
    {
        yield return mono.StartCoroutine(base.LoadGameObjectAsync(assetName));
        if (IsObjCache(assetName))
        {
            yield break;
        }

        yield return mono.StartCoroutine(abPreCache.LoadGameObjectAsync(assetName));
    }
    /// <summary>
    /// Immediate removal is off during this run, so dependency bundles stay loaded while common
    /// bundles arrive; it is turned back on at the end. The current priority is common for the
    /// whole run and normal afterwards.
    /// </summary>
    public override IEnumerator LoadCommonBundle()
    {
        mIsLoadCommonResFinish = false;
        mCurPiority = BJABPriority.common;
        abPreCache.SetIsRemoveImmediate(false);
        var startTime = Time.realtimeSinceStartup;
        mAbConfigs.Clear();
        mLoadingAbIndex = 0;
        mLoadingFinishAb = 0;
        resConfig = ioo.resourceManager.LocalResConfig;
        // Atlases from the common_atlas bundle are cached first. The finish flag is raised once
        // they are in, before the remaining common bundles load.
        yield return mono.StartCoroutine(abPreCache.SetCommonRes());
        mIsLoadCommonResFinish = true;
        // Drains any bundles already queued for unloading before the pipe loads start.
        yield return mono.StartCoroutine(UnloadUnusedAssets());
        foreach (var item in ioo.resourceManager.LocalResConfig.assetBundleConfigs)
        {
            if (item.isCommon)
            {
                mAbConfigs.Add(item);
            }
        }

        // All pipes share mAbConfigs, the index and the counter. Coroutines run on the main
        // thread, so a pipe's read-then-increment of the index is never split by another pipe.
        for (int i = 0; i < MaxAsyncLoadingCount; i++)
        {
            BJABManager.GetInstance().StartCoroutine(LoadCommonPipe(i));
        }
        // Polls once per frame. With no common configs the condition is false at once and the
        // method goes straight on.
        while (mLoadingFinishAb < mAbConfigs.Count)
        {
            yield return 0;
        }

        BJDebug.LogCR(" offset dependency time is " + (Time.realtimeSinceStartup - startTime));

        abPreCache.SetIsRemoveImmediate(true);
        mCurPiority = BJABPriority.normal;
        // The spawned object's Start unloads cached objects of common priority and non-common
        // bundle caches.
        AssetBundleUnLoad.Create(BJABPriority.common);
    }
    public override void SetObjPriority(BJABPriority priority, string name)
    {
        abPreCache.SetObjPriority(priority, name);
    }
    public override int GetCommonAbIndex()
    {
        return 0;
    }

    public override int GetCommonABCount()
    {
        return 0;
    }

    public override GameObject GetPrefab(string assetName)
    {
        return abPreCache.GetPrefab(assetName);
    }
    public override void ChangePriority(BJABPriority from, BJABPriority to)
    {
        abPreCache.ChangePriority(from, to);
    }

    /// <summary>
    /// Lower-cased to match abPreCache's keys.
    /// </summary>
    public override void RemoveObjInCache(string name)
    {
        name = name.ToLower();
        abPreCache.RemoveObjInCache(name);
    }

    /// <summary>
    /// Drops abPreCache entries whose priority compares greater than the given one. Only removeAll
    /// also clears the common-loaded flag.
    /// </summary>
    public override void Clear(BJABPriority priority = BJABPriority.hero)
    {
        abPreCache.ClearCache(priority);
        if (priority == BJABPriority.removeAll)
        {
            mIsLoadCommonResFinish = false;
        }
    }

    public override void RedirectRes()
    {
        foreach (var go in preRedirectGos)
        {
            if (go != null)
            {
                abPreCache.RedirectGo(go);
            }
        }
    }

    /// <summary>
    /// Unloads the queued bundles, then waits until BJABManager reports no async bundle load in
    /// flight. Only then does it unload unused Unity assets and run a GC, waiting one frame between
    /// steps.
    /// </summary>
    IEnumerator UnloadUnusedAssets()
    {
        abPreCache.UnloadImmediate();
        yield return 1;
        while (BJABManager.GetInstance().HasLoadingABASync())
        {
            yield return 1;
        }
        Resources.UnloadUnusedAssets();
        yield return 1;
        GC.Collect();
        yield return 1;
    }
    /// <summary>
    /// Worker loop. Each pass claims the next config, loads it and counts it as finished.
    /// GameObject bundles go through abPreCache. Other bundles are loaded straight into
    /// BJABManager, except names containing common_atlas.
    /// </summary>
    IEnumerator LoadCommonPipe(int id)
    {
        while (mLoadingAbIndex < mAbConfigs.Count)
        {
            var item = mAbConfigs[mLoadingAbIndex];
            mLoadingAbIndex++;
            BJDebug.LogCG(item.bundleName + " id is " + id + " is Go " + item.isGo);
            if (item.isGo)
            {
                yield return mono.StartCoroutine(abPreCache.LoadGameObjectAsync(item.bundleName));
                // The index is already incremented and is shared across pipes. With one pipe, a
                // cleanup pass runs after the 10th, 20th and later claimed entries when those are
                // GameObject bundles.
                if (mLoadingAbIndex % 10 == 0)
                {
                    yield return mono.StartCoroutine(UnloadUnusedAssets());
                }
            }
            else if (!item.bundleName.Contains("common_atlas"))
            {
                yield return mono.StartCoroutine(BJABManager.GetInstance().GetAssetBundleASyncByName(item.bundleName, PlatformMetaData.Instance.isEncryptAB));

            }

            // Skipped common_atlas entries are also counted here, so the wait loop in
            // LoadCommonBundle can still reach the list size.
            mLoadingFinishAb++;
        }
        // A final cleanup after this pipe runs out of entries, then the bundle reference table is
        // logged.
        yield return mono.StartCoroutine(UnloadUnusedAssets());

        BJABManager.GetInstance().PrintABRef();
    }
}
/// <summary>
/// Resources-backed ABCache. An asset name is first mapped to a Resources path by ResBinderManage,
/// and only GameObjects are added to the cache.
/// </summary>
public class ABLoadResources : ABCache
{

    private const string prefab = ".prefab";

    public override T LoadObject<T>(string assetName, string extension = prefab)
    {
        T obj = base.LoadObject<T>(assetName, extension);
        if (obj != null)
        {
            return obj;
        }
        // A null mapping means the name is unknown, so null is returned without touching
        // Resources.
        string newName = ResBinderManage.GetResBinderManage(assetName);
        if (newName == null)
        {
            return null;
        }
        obj = Resources.Load<T>(newName);
        if (obj == null)
        {
            BJDebug.Log("【assetName】:" + assetName + ",【t】:" + newName);
        }
        if (typeof(T) == typeof(GameObject))
        {
            if (obj != null)
            {
                // The object is already a GameObject here, so ChangeType returns it as it is; it
                // is cached under the requested asset name, not the Resources path.
                GameObject go = (GameObject)Convert.ChangeType(obj, typeof(GameObject));
                AddToCache(assetName, go);
            }
        }

        return obj;
    }
    public override IEnumerator LoadGameObjectAsync(string assetName)
    {
        yield return mono.StartCoroutine(base.LoadGameObjectAsync(assetName));
        if (IsObjCache(assetName))
        {
            yield break;
        }

        string res = ResBinderManage.GetResBinderManage(assetName);
        if (res == null)
        {
            yield break;
        }
        // Polls the request once per frame until Unity finishes the load.
        var callback = Resources.LoadAsync(res);
        while (!callback.isDone)
        {
            yield return 1;
        }
        if (callback.asset != null)
        {
            var go = callback.asset as GameObject;
            AddToCache(assetName, go);

        }
    }
    public override bool IsLoadCommonResFinish()
    {
        return mIsLoadCommonResFinish;
    }
    public override IEnumerator LoadCommonBundle()
    {
        // The flag is raised before any binder prefab is loaded, so IsLoadCommonResFinish reports
        // true while SetCommonResBinder is still running.
        mIsLoadCommonResFinish = true;
        var startTime = Time.realtimeSinceStartup;

        yield return mono.StartCoroutine(SetCommonResBinder());
    }


    /// <summary>
    /// Waits one frame, then loads every binder entry marked common with a .prefab extension, one
    /// at a time, into the cache.
    /// </summary>
    public IEnumerator SetCommonResBinder()
    {
        yield return null;
        var resMap = ResBinderManage.GetResMap();
        foreach (var item in resMap.Keys)
        {
            if (resMap[item].isCommon && resMap[item].assetExtension.Equals(prefab))
            {
                yield return mono.StartCoroutine((LoadGameObjectAsync(item)));
            }
        }
    }

}

/// <summary>
/// Loads one asset from the bundle file that ABConfigFileManager names, with no cache of its own in
/// use. GameObjects go into AssetBundleLoad's ABCache keyed by the bundle's full name, not by the
/// asset name.
/// </summary>
public class MiniABLoad
{
    protected Dictionary<string, GameObject> mObjCache
        = new Dictionary<string, GameObject>();

    private const string prefab = ".prefab";

    public Dictionary<string, GameObject> GetObjCache()
    {
        return mObjCache;
    }


    public T LoadObject<T>(string assetName, string extension = prefab) where T : UnityEngine.Object
    {
        var item = ABConfigFileManager.GetABConfigFileItem(assetName);
        if (item != null)
        {
            string name = item.GetFullName();
            var ab = MiniAssetBundleLoad.LoadFromFile(name);
            if (ab == null)
            {
                Debug.Log("ABConfigFileManager null is " + name);
                return null;
            }
            var obj = ab.LoadAsset<T>(assetName);
            // Unload(false) frees the bundle but keeps the asset just loaded, so obj stays usable
            // after this line.
            ab.Unload(false);
            ab = null;
            if (typeof(T) == typeof(GameObject))
            {
                if (obj != null)
                {
                    GameObject go = (GameObject)Convert.ChangeType(obj, typeof(GameObject));
                    AssetBundleLoad.Instance.GetABCache().AddToCache(name, go);
                }
            }
            return obj;
        }
        return null;
    }

    public IEnumerator LoadGameObjectAsync(string assetName)
    {
        var item = ABConfigFileManager.GetABConfigFileItem(assetName);
        if (item != null)
        {
            string abName = item.GetFullName();
            // The check uses the bundle full name, the same key AddToCache uses below.
            if (AssetBundleLoad.Instance.GetABCache().IsObjCache(abName))
            {
                yield break;
            }
            GameObject result = null;
            MiniABLoadObjectASync abLoadASync = new MiniABLoadObjectASync();
            yield return abLoadASync.LoadABObjectAsync(abName, mono);
            result = abLoadASync.GetObject<GameObject>();
            if (result != null)
            {
                AssetBundleLoad.Instance.GetABCache().AddToCache(abName, result);
            }
        }
    }
    /// <summary>
    /// Coroutine host for this class, taken from the AssetBundleLoad singleton.
    /// </summary>
    public MonoBehaviour mono
    {
        get
        {
            return AssetBundleLoad.Instance;
        }
    }
}

/// <summary>
/// Temporary cleanup object. Create only adds the component; the work starts in Start, which Unity
/// calls before the object's first frame update.
/// </summary>
public class AssetBundleUnLoad : MonoBehaviour
{
    public BJABPriority priority;
    public static AssetBundleUnLoad Create(BJABPriority priority)
    {
        GameObject go = new GameObject();
        AssetBundleUnLoad ab = go.AddComponent<AssetBundleUnLoad>();
        ab.priority = priority;
        return ab;
    }

    void Start()
    {
        // Kept across scene loads so that a scene change cannot cut the cleanup short before
        // Destroy runs.
        DontDestroyOnLoad(gameObject);
        AssetBundleLoad.Instance.UnloadCachedObjects(priority);
        BJABManager.GetInstance().UnloadCacheWithoutCommon();
        UnloadUnusedAssets();

    }
    public void UnloadUnusedAssets()
    {
        StartCoroutine(UnloadUnusedAssetsCallback());
    }
    IEnumerator UnloadUnusedAssetsCallback()
    {
        yield return StartCoroutine(ApplicationManager.GetInstance().UnloadUnusedAssetsCallback());
        Destroy(gameObject);
    }
}
/// <summary>
/// Cache of bundle-loaded prefabs, atlases and fonts keyed by lower-cased object name. It also
/// keeps a set of bundle names waiting to be unloaded.
/// </summary>
public class BJABCache
{
    class ABPrefabRef
    {
        public string keyName;
        public GameObject go;
        public ABPrefabType abType;
        public BJABPriority priority = BJABPriority.normal;

    }
    enum ABPrefabType
    {
        go,
        atlas,
        font,
    }
    private const string COMMON_ATLAS_NAME = "common_atlas";
    private const string COMMON_ATLAS_RES = "common_atlas_res";
    Dictionary<string, ABPrefabRef> mObjCache = new Dictionary<string, ABPrefabRef>();
    Dictionary<string, ABAtlasLink> mAtlasLinkTable = new Dictionary<string, ABAtlasLink>();
    /// <summary>
    /// When true, each load that registers objects drains the unload queue at once. When false,
    /// names pile up in mReadyToRemoveList until UnloadImmediate is called.
    /// </summary>
    bool mIsRemoveImmediate = true;
    /// <summary>
    /// A set, so a bundle shared by several prefabs is queued once.
    /// </summary>
    HashSet<string> mReadyToRemoveList = new HashSet<string>();
    /// <summary>
    /// Lower-cases the key, so lookups ignore case.
    /// </summary>
    public GameObject GetPrefab(string keyName)
    {
        var newName = keyName.ToLower();

        if (mObjCache.ContainsKey(newName))
        {
            return mObjCache[newName].go;
        }
        return null;

    }
    /// <summary>
    /// A later link that lists the same atlas name overwrites the earlier one.
    /// </summary>
    public void SetAtlasLink(ABAtlasLink[] links)
    {
        foreach (var item in links)
        {
            foreach (var atlasName in item.atlasNames)
            {
                mAtlasLinkTable[atlasName] = item;
            }
        }
    }


    public void RemoveObjInCache(string name)
    {
        if (mObjCache.ContainsKey(name))
        {
            mObjCache.Remove(name);
        }
    }
    public void ChangePriority(BJABPriority from, BJABPriority to)
    {
        foreach (var item in mObjCache.Values)
        {
            if (item.priority == from)
            {
                item.priority = to;
            }
        }
    }
    /// <summary>
    /// Removes entries ranked above scene, using ClearCache.
    /// </summary>
    public void ClearNormalCache()
    {
        ClearCache(BJABPriority.scene);
    }

    /// <summary>
    /// Removes entries ranked above player, using ClearCache.
    /// </summary>
    public void ClearSceneCache()
    {
        ClearCache(BJABPriority.player);
    }
    /// <summary>
    /// Keeps entries whose priority is less than or equal to the argument in enum order and removes
    /// the rest. Matches are gathered first because removing from the dictionary while enumerating
    /// its Values would throw.
    /// </summary>
    public void ClearCache(BJABPriority priority)
    {
        List<ABPrefabRef> list = new List<ABPrefabRef>();
        foreach (var item in mObjCache.Values)
        {
            if (item.priority > priority)
            {
                BJDebug.LogCR("remove the gameObject " + item.keyName);
                list.Add(item);
            }
        }
        foreach (var item in list)
        {
            mObjCache.Remove(item.keyName);
        }
    }
    public void SetObjPriority(BJABPriority priority, string name)
    {
        name = name.ToLower();
        if (mObjCache.ContainsKey(name))
        {
            mObjCache[name].priority = priority;
        }
    }
    /// <summary>
    /// Returns at once if the prefab is cached. Otherwise it loads the bundle and its dependencies,
    /// then loads the asset asynchronously. While waiting it checks the cache each frame, because
    /// another coroutine or a sync LoadObject may cache the same prefab first; in that case it
    /// stops without registering its own copy.
    /// </summary>
    public IEnumerator LoadGameObjectAsync(string assetName)
    {
        var result = GetPrefab(assetName);
        if (result != null)
        {
            yield break;
        }

        yield return BJABManager.GetInstance().StartCoroutine(BJABManager.GetInstance().GetAssetBundleIncludeDependencyASyncByName(assetName, PlatformMetaData.Instance.isEncryptAB));
        var ab = BJABManager.GetInstance().GetCachedAssetBundle(assetName);

        if (ab != null)
        {
            var abr = ab.LoadAssetAsync<GameObject>(assetName);
            while (!abr.isDone)
            {
                result = GetPrefab(assetName);
                if (result != null)
                {
                    yield break;
                }
                yield return 0;
            }
            result = GetPrefab(assetName);
            if (result != null || ab == null)
            {
                yield break;
            }
            // Handle registers the prefab and its atlases and fonts, and queues their bundles for
            // unloading.
            result = (GameObject)abr.asset;
            Handle(result);
            if (mIsRemoveImmediate)
            {
                UnloadImmediate();
            }
        }
        else
        {
            BJDebug.Log("null ab async loading " + assetName);
        }
    }
    /// <summary>
    /// Unloads every queued bundle name through BJABManager with both flags false, then empties the
    /// queue.
    /// </summary>
    public void UnloadImmediate()
    {

        foreach (var item in mReadyToRemoveList)
        {
            var priority = AssetBundleLoad.Instance.GetPriority();

            BJABManager.GetInstance().UnloadByAssetName(item,false,false);
        }
        mReadyToRemoveList.Clear();
    }
    public void SetIsRemoveImmediate(bool isRemoveImmediate)
    {
        mIsRemoveImmediate = isRemoveImmediate;
    }
    /// <summary>
    /// Only objects with a UIAtlas are redirected. The replacement is the cached atlas of the same
    /// name, matched without case.
    /// </summary>
    public void RedirectGo(GameObject go)
    {
        var atlas = go.GetComponent<UIAtlas>();
        if (atlas != null)
        {
            if (mObjCache.ContainsKey(go.name.ToLower()))
            {

                atlas.replacement = GetPrefab(go.name).GetComponent<UIAtlas>();
            }
            else
            {
                BJDebug.LogCR("could not find the res " + go.name);
            }
        }
    }
    /// <summary>
    /// Loads the common_atlas bundle and its dependencies synchronously. It then loads each asset
    /// in it one at a time, polling each frame, and registers it. Finally it unloads the bundle
    /// named common_atlas_res.
    /// </summary>
    public IEnumerator SetCommonRes()
    {
        var myAb = BJABManager.GetInstance().GetAssetBundleIncludeDependencySyncByName(COMMON_ATLAS_NAME, PlatformMetaData.Instance.isEncryptAB);
        var ans = myAb.GetAllAssetNames();
        foreach (var item in ans)
        {
            BJDebug.LogCR("asset name is " + item);
            var abr = myAb.LoadAssetAsync<GameObject>(item);
            while (!abr.isDone)
            {
                yield return 0;
            }
            var go = (GameObject)abr.asset;
            Handle(go);

        }
        BJABManager.GetInstance().UnloadByAssetName(COMMON_ATLAS_RES.ToLower(),false,false);
    }
    /// <summary>
    /// Cached GameObjects are returned directly. Otherwise the bundle named after the asset is
    /// loaded synchronously. Non-GameObject types are loaded from it without caching; GameObjects
    /// are registered and their bundles queued or unloaded.
    /// </summary>
    public T LoadObject<T>(string assetName) where T : UnityEngine.Object
    {
        if (typeof(T) == typeof(GameObject))
        {
            GameObject go = GetPrefab(assetName);
            if (go != null)
            {
                return Convert.ChangeType(go, typeof(T)) as T;
            }
        }
        var ab = BJABManager.GetInstance().GetAssetBundleIncludeDependencySyncByName(assetName, PlatformMetaData.Instance.isEncryptAB);
        if (ab == null)
        {
            BJDebug.LogCR("ab:" + assetName + "is null");
            return null;
        }
        if (!typeof(T).Equals(typeof(GameObject)))
        {
            return ab.LoadAsset<T>(assetName);
        }
        var result = LoadAsset(ab, assetName);

        Handle(result);
        if (mIsRemoveImmediate)
        {
            UnloadImmediate();
        }
        return Convert.ChangeType(result, typeof(T)) as T;
    }

    /// <summary>
    /// Loads the bundle named assetName and the asset of the same name from it; used to fetch
    /// linked atlases.
    /// </summary>
    private GameObject CreateGoFromLoadedAB(string assetName)
    {
        var ab = BJABManager.GetInstance().GetAssetBundleIncludeDependencySyncByName(assetName, PlatformMetaData.Instance.isEncryptAB);
        if (ab == null)
        {
            BJDebug.LogCR("error when CreateGoFromLoadedAB ");
            return null;
        }
        return LoadAsset(ab, assetName);
    }

    /// <summary>
    /// Lists the bundle's asset names for logging, then loads the named GameObject and logs how
    /// long that took.
    /// </summary>
    private GameObject LoadAsset(AssetBundle ab, string assetName)
    {
        float startTime = Time.realtimeSinceStartup;
        var strs = ab.GetAllAssetNames();
        foreach (var item in strs)
        {
            BJDebug.LogCR("name is " + assetName);
        }
        GameObject result = ab.LoadAsset<GameObject>(assetName);
        BJDebug.LogCR(Time.realtimeSinceStartup + assetName + " load time is " + (Time.realtimeSinceStartup - startTime));
        return result;
    }

    /// <summary>
    /// Re-resolves each material's shader by name. Names are read first, then each shader is
    /// reassigned: names containing InternalErrorShader get the player/player in battle shader, and
    /// the rest get Shader.Find on their own name.
    /// </summary>
    void DoReApplyShaders(GameObject go)
    {
        var myHelper = go.GetComponentsInChildren<Renderer>();
        var playerShader = Shader.Find("player/player in battle");
        foreach (var item in myHelper)
        {
            var mat = item.sharedMaterials;
            string[] shaderNames = new string[mat.Length];
            for (int i = 0; i < mat.Length; i++)
            {
                shaderNames[i] = mat[i].shader.name;
            }
            for (int i = 0; i < mat.Length; i++)
            {
                if (shaderNames[i].Contains("InternalErrorShader"))
                {
                    Debug.Log("InternalShaderError report it " + mat[i].name);
                    mat[i].shader = playerShader;
                }
                else
                {
                    mat[i].shader = Shader.Find(shaderNames[i]);
                }

            }
        }
    }
    /// <summary>
    /// Sorts an object into one of three paths. A UIAtlas is registered as an atlas, a UIFont as a
    /// font, and anything else as a prefab unless its name is already cached. Every path queues
    /// bundles through UnloadRes.
    /// </summary>
    void Handle(GameObject go)
    {
        var atlas = go.GetComponent<UIAtlas>();
        if (atlas != null)
        {
            List<UIAtlas> atlasList = new List<UIAtlas>();
            atlasList.Add(atlas);
            var refIds = HandleEachSpecial(atlasList, ABPrefabType.atlas);
            UnloadRes(refIds);
            return;
        }
        var font = go.GetComponent<UIFont>();
        if (font != null)
        {
            List<UIFont> fontList = new List<UIFont>();
            fontList.Add(font);
            var refIds = HandleEachSpecial(fontList, ABPrefabType.font);
            UnloadRes(refIds);
            return;
        }
        if (GetPrefab(go.name) == null)
        {
            HandleGo(go);
        }
    }
    /// <summary>
    /// Finds a font in AssetBundleLoad.Instance.fonts by name, ignoring case; returns null when
    /// none matches.
    /// </summary>
    UIFont GetFontByName(string name)
    {
        foreach (var item in AssetBundleLoad.Instance.fonts)
        {
            var itemName = item.name.ToLower();
            if (itemName.Equals(name.ToLower()))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Registers the prefab at the current AssetBundleLoad priority, overwriting any entry with the
    /// same name. It then registers the atlases its UISprites use and the bitmap fonts its UILabels
    /// use, and queues the bundles of all of them.
    /// </summary>
    void HandleGo(GameObject go)
    {
        float startTime = Time.realtimeSinceStartup;
        ABPrefabRef aBPrefabRef = new ABPrefabRef();
        aBPrefabRef.keyName = go.name.ToLower();
        aBPrefabRef.go = go;
        aBPrefabRef.abType = ABPrefabType.go;
        aBPrefabRef.priority = AssetBundleLoad.Instance.GetPriority();
        mObjCache[aBPrefabRef.keyName] = aBPrefabRef;
        ICollection<UIAtlas> alist = GetAtlasList(aBPrefabRef.go);
        ICollection<UIFont> flist = GetFontList(aBPrefabRef.go);
        var refList = HandleEachSpecial(alist, ABPrefabType.atlas);
        var refList1 = HandleEachSpecial(flist, ABPrefabType.font);
        // The prefab's own ref is added so that its bundle and dependencies are queued too.
        refList.Add(aBPrefabRef);
        UnloadRes(refList);
        UnloadRes(refList1);
    }
    /// <summary>
    /// Names that must never be queued for unloading: common_atlas, common_shader, and any cached
    /// object holding a UIAtlas or UIFont. A name that is not cached counts as not an atlas.
    /// </summary>
    bool IsAtlas(string assetName)
    {
        if (assetName == COMMON_ATLAS_NAME)
        {
            return true;
        }
        if (assetName == "common_shader")
        {
            return true;
        }
        var obj = GetPrefab(assetName);
        if (obj == null)
        {
            return false;
        }
        if (obj.GetComponent<UIAtlas>() != null)
        {
            return true;
        }
        if (obj.GetComponent<UIFont>() != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// For each ref, queues its dependency bundles and then its own keyName as a bundle name,
    /// skipping names IsAtlas protects. Example: a prefab hero_a depending on common_atlas and
    /// tex_x queues tex_x and hero_a.
    /// </summary>
    void UnloadRes(ICollection<ABPrefabRef> myList)
    {
        if (myList == null)
        {
            return;
        }
        foreach (var item in myList)
        {

            var dependstRes = BJABManager.GetInstance().GetDependencyNames(item.keyName);
            if (dependstRes != null)
            {
                foreach (var resItem in dependstRes)
                {
                    if (IsAtlas(resItem))
                    {
                        continue;
                    }
                    mReadyToRemoveList.Add(resItem);
                }
            }
            if (IsAtlas(item.keyName))
            {
                continue;
            }
            mReadyToRemoveList.Add(item.keyName);
        }


    }
    /// <summary>
    /// Registers each atlas or font not yet cached and returns the new refs. A font with no dynamic
    /// font takes the dynamic font and material of the same-named font in AssetBundleLoad. Linked
    /// atlases are then loaded and handled recursively.
    /// </summary>
    List<ABPrefabRef> HandleEachSpecial<T>(ICollection<T> myList, ABPrefabType abType) where T : MonoBehaviour
    {
        List<ABPrefabRef> refList = new List<ABPrefabRef>();
        foreach (var item in myList)
        {
            if (GetPrefab(item.gameObject.name) != null)
            {
                continue;
            }
            ABPrefabRef aBPrefabRef = new ABPrefabRef();
            aBPrefabRef.go = item.gameObject;
            aBPrefabRef.abType = abType;
            aBPrefabRef.priority = AssetBundleLoad.Instance.GetPriority();
            aBPrefabRef.keyName = aBPrefabRef.go.name.ToLower();
            if (abType == ABPrefabType.font)
            {
                UIFont font = (UIFont)Convert.ChangeType(item, typeof(UIFont));
                if (font.dynamicFont == null)
                {
                    UIFont originalFont = GetFontByName(font.gameObject.name.ToLower());
                    if (originalFont != null)
                    {
                        font.dynamicFont = originalFont.dynamicFont;
                        font.material = originalFont.material;
                    }
                }
            }
            // The entry is stored before its links are followed, so a cycle of linked atlases ends
            // when the recursion finds this name already cached.
            mObjCache[aBPrefabRef.keyName] = aBPrefabRef;

            refList.Add(aBPrefabRef);
            if (mAtlasLinkTable.ContainsKey(aBPrefabRef.keyName))
            {
                var myAtlasLink = mAtlasLinkTable[aBPrefabRef.keyName];
                foreach (var atlasItem in myAtlasLink.atlasNames)
                {
                    BJDebug.LogCG("atlas name is " + atlasItem);
                    var atlasGo = CreateGoFromLoadedAB(atlasItem);
                    // Refs created by this nested Handle are queued there and do not join the list
                    // returned here.
                    Handle(atlasGo);
                }
            }


        }
        return refList;
    }

    /// <summary>
    /// Includes inactive children. The HashSet keeps an atlas shared by many sprites only once.
    /// </summary>
    ICollection<UIAtlas> GetAtlasList(GameObject go)
    {
        var list = go.GetComponentsInChildren<UISprite>(true);
        HashSet<UIAtlas> refList = new HashSet<UIAtlas>();
        foreach (var item in list)
        {
            if (item.atlas == null)
            {
                continue;
            }
            refList.Add(item.atlas);
        }
        return refList;
    }
    /// <summary>
    /// Collects the distinct bitmap fonts of all UILabels, including inactive ones; labels without
    /// a bitmap font are skipped.
    /// </summary>
    ICollection<UIFont> GetFontList(GameObject go)
    {
        var list = go.GetComponentsInChildren<UILabel>(true);
        HashSet<UIFont> refList = new HashSet<UIFont>();
        foreach (var item in list)
        {
            if (item.bitmapFont == null)
            {
                continue;
            }
            refList.Add(item.bitmapFont);
        }
        return refList;
    }
}

/// <summary>
/// Bundle load strategy that starts a WWW read of the local bundle file on mMono and fills mResult
/// when the read succeeds. LoadAssetbundle returns before the bundle is ready.
/// </summary>
public class BJABLoadASync : BJABLoadStrategy
{
    MonoBehaviour mMono;
    byte[] mBuff;
    string mPath;
    public BJABLoadASync(MonoBehaviour mono)
    {
        mMono = mono;
    }
    public BJABLoadASync(MonoBehaviour mono, bool isEncrypt)
    {
        mMono = mono;
        mIsEncrypt = isEncrypt;
    }
    public string GetPath()
    {
        return mPath;
    }
    /// <summary>
    /// Clears the previous result so a caller can tell when this load has finished. The finish log
    /// measures only the start of the coroutine.
    /// </summary>
    public override void LoadAssetbundle(string subPath)
    {
        float time = Time.realtimeSinceStartup;
        mPath = subPath;
        mResult = null;
        BJDebug.LogCR("time is " + time + "sub path is " + subPath);
        mMono.StartCoroutine(LoadAssetbundleImpl(subPath));
        BJDebug.LogCR("finish time is " + (Time.realtimeSinceStartup - time));
    }
    /// <summary>
    /// Lets a caller supply the bundle directly. LoadAssetbundleImpl checks for this after the
    /// download and then keeps the supplied bundle.
    /// </summary>
    public void FinishLoading(AssetBundle abResult)
    {
        mResult = abResult;
    }
    IEnumerator LoadAssetbundleImpl(string subPath)
    {
        WWW www = new WWW("file://" + ResourceManager.GetAssetBundleUrl(DataSource.Local, subPath));
        yield return www;
        if (mResult != null)
        {
            yield break;
        }
        if (www.error == null)
        {
            mResult = www.assetBundle;
        }
        else
        {
            BJDebug.LogError(www.error);
        }

    }
    /// <summary>
    /// Opens the file, starts an async read of its full length into mBuff and polls each frame
    /// until it completes. When the encrypt flag is set, the buffer is replaced by the result of
    /// mBaed.EncryptBytes. The length is cast to int, so the read size is limited to int range.
    /// </summary>
    public IEnumerator ReadAllBytes(string path)
    {

        using (var fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
        {
            mBuff = new byte[fs.Length];
            IAsyncResult abc = fs.BeginRead(mBuff, 0, (int)fs.Length, null, this);
            while (!abc.IsCompleted)
            {
                yield return 0;
            }
            if (mIsEncrypt)
            {
                mBuff = mBaed.EncryptBytes(mBuff);
            }
            fs.Close();
        }
    }

}
