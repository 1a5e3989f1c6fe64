/*
 * Scene-level MonoBehaviour singleton that owns the active ABCache and forwards load, lookup and
 * priority calls to it, lower-casing asset names on the load paths. Awake registers the instance
 * and builds the cache, so nothing here works before Awake has run. It also keeps a separate table
 * of objects that survive scene loads. When bundles are in use, it preloads a scene's bundle
 * before starting that scene's load.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AssetBundleLoad : MonoBehaviour
{
    const string prefab = ".prefab";
    static AssetBundleLoad mInstance;

    public UIFont[] fonts = new UIFont[0];
    private ABCache mABCache;
    /// <summary>
    /// Objects here are kept alive across scene loads and are destroyed only by RemoveSpeicalObj.
    /// </summary>
    private Dictionary<string, GameObject> mSpecialCache = new Dictionary<string, GameObject>();

    public ABCache GetABCache() { return this.mABCache; }

    void Awake()
    {
        mInstance = this;
        // isResBinder takes precedence over isUseAssetBundle; only bundle mode without resBinder
        // gets ABLoad, and every other case gets ABLoadResources.
        if (PlatformMetaData.Instance.isResBinder)
        {
            mABCache = new ABLoadResources();
        }
        else if (PlatformMetaData.Instance.isUseAssetBundle)
        {
            mABCache = new ABLoad();
        }
        else
        {
            mABCache = new ABLoadResources();
        }
        // Init runs once, here, for whichever implementation was chosen.
        mABCache.Init();
    }

    #region common
    public static AssetBundleLoad Instance
    {
        get
        {
            return mInstance;
        }

    }

    public GameObject GetSpecialObj(string pathName)
    {
        if (mSpecialCache.ContainsKey(pathName))
            return mSpecialCache[pathName];
        return null;
    }

    public void AddSpecialObj(string pathName, GameObject go)
    {
        DontDestroyOnLoad(go);
        // A second add with the same path replaces the entry without destroying the earlier
        // object.
        mSpecialCache[pathName] = go;
    }

    public void RemoveSpeicalObj(string pathName)
    {
        if (mSpecialCache.ContainsKey(pathName))
        {
            // Destroys the object as well as dropping it from the table.
            Destroy(mSpecialCache[pathName]);
            mSpecialCache.Remove(pathName);

        }
    }

    public void UnloadCachedObjects(BJABPriority priority = BJABPriority.hero)
    {
        mABCache.Clear(priority);

    }

    public void ChangePriority(BJABPriority from, BJABPriority to)
    {
        mABCache.ChangePriority(from, to);
    }

    public void RemoveObjInCache(string name)
    {
        mABCache.RemoveObjInCache(name);
    }

    public GameObject GetPrefab(string assetName)
    {
        return mABCache.GetPrefab(assetName);
    }


    public IEnumerator LoadGameObjectAsync(string assetName)
    {
        // Runs the cache's coroutine on this component and waits for it to finish, so callers can
        // yield on this method.
        yield return StartCoroutine(mABCache.LoadGameObjectAsync(assetName.ToLower()));
    }

    public T LoadObject<T>(string assetName, string extension = prefab) where T : UnityEngine.Object
    {
        // This lower-casing is what lets the key lookups in ABCache.LoadObject match.
        return mABCache.LoadObject<T>(assetName.ToLower(), extension);
    }

    //预先加载关卡请求
    public AsyncOperation LoadLevelAsync(string name)
    {
        // With bundles enabled, the scene's bundle and its dependencies are fetched synchronously
        // and all their assets loaded before the async scene load starts. A missing bundle is only
        // logged, and the scene load still proceeds.
        if (PlatformMetaData.Instance.isUseAssetBundle)
        {
            AssetBundle ab = BJABManager.GetInstance().GetAssetBundleIncludeDependencySyncByName(name, PlatformMetaData.Instance.isEncryptAB);
            if (ab != null)
            {
                BJDebug.LogCR("have ab found and load" + name);
                ab.LoadAllAssets();
            }
            else
            { BJDebug.LogCR("no ab found " + name); }
        }
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);

        return async;
    }

    public GameObject CreateGameObject(string assetName)
    {
        float time = Time.realtimeSinceStartup;
        GameObject prefabObj = null;
        // Goes through LoadObject, so the lookup uses the lower-cased name, but the instance keeps
        // the name as passed.
        prefabObj = LoadObject<GameObject>(assetName, prefab);

        if (prefabObj == null)
        {
            // A missing prefab yields null instead of an instance.
            return null;
        }
        float launchTime = Time.realtimeSinceStartup - time;
        time = Time.realtimeSinceStartup;
        GameObject instance_ = GameObject.Instantiate(prefabObj);
        instance_.name = assetName;

        return instance_;
    }

    /// <summary>
    /// 加载通用的bundle，包括cocos和前端公用的res
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadCommonBundle()
    {
        // Delegates to the chosen cache; the base ABCache version only yields once.
        yield return StartCoroutine(mABCache.LoadCommonBundle());
    }

    public void SetObjPriority(BJABPriority priority, string name)
    {
        mABCache.SetObjPriority(priority, name);
    }

    public BJABPriority GetPriority()
    {
        return mABCache.GetPriority();
    }

    #endregion
}
