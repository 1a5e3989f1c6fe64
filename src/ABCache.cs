/*
 * Base asset cache that resolves named assets through a MiniABLoad instance and uses that loader's
 * GameObject dictionary as its cache. Loads check the dictionary first and fall through to the
 * loader only on a miss, and the async path skips loading when the key is already cached. Most
 * bundle-related methods here are empty or return fixed values, so they act as defaults for
 * subclasses. The add, remove and prefab lookup methods lower-case keys, while the load and
 * presence checks expect callers to pass lower-case names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ABCache
{
    const string prefab = ".prefab";
    protected bool mIsLoadCommonResFinish = false;
    protected BJABPriority mCurPiority = BJABPriority.normal;

    private MiniABLoad mMiniABLoad = new MiniABLoad();



    /// <summary>
    /// Reads the dictionary from MiniABLoad on every access; every cache read and write in this
    /// class goes through it.
    /// </summary>
    protected Dictionary<string, GameObject> mObjCache { get { return mMiniABLoad.GetObjCache(); } }
    /// <summary>
    /// Per-key count of synchronous loads, used only by LoadSynchLog.
    /// </summary>
    private Dictionary<string, int> mTestCache = new Dictionary<string, int>();


    public virtual void Init()
    {
    }
    #region AB
    public virtual T LoadObject<T>(string assetName, string extension = prefab) where T : UnityEngine.Object
    {
        // The cache shortcut applies only when T is GameObject; other types always go to the
        // loader. The key is used as given, so it must already be lower case.
        if (mObjCache.ContainsKey(assetName)
            && typeof(T) == typeof(GameObject))
        {
            // T is GameObject here, so the conversion hands back the cached object itself.
            return (T)Convert.ChangeType(mObjCache[assetName], (typeof(T)));
        }
        return mMiniABLoad.LoadObject<T>(assetName, extension);
    }

    public virtual IEnumerator LoadGameObjectAsync(string assetName)
    {
        // Finishes at once when the key is cached; otherwise waits on the loader's coroutine.
        if (IsObjCache(assetName))
            yield break;

        yield return mMiniABLoad.LoadGameObjectAsync(assetName);
    }

    public virtual IEnumerator LoadCommonBundle()
    {
        yield return 1;
    }

    public virtual IEnumerator LoadCommonResWithoutAB()
    {
        yield return 1;
    }

    public virtual void SetObjPriority(BJABPriority priority, string name)
    {
    }

    public virtual void ChangePriority(BJABPriority from, BJABPriority to)
    {
    }

    /// <summary>
    /// The base version empties the whole cache, whatever priority is passed.
    /// </summary>
    public virtual void Clear(BJABPriority priority = BJABPriority.hero)
    {
        mObjCache.Clear();
    }

    public virtual void RemoveObjInCache(string assetName)
    {
        assetName = assetName.ToLower();
        if (mObjCache.ContainsKey(assetName))
        {
            mObjCache.Remove(assetName);
        }
    }

    public virtual GameObject GetPrefab(string assetName)
    {

        // Lower-casing matches AddToCache, so mixed-case names still find their entries; a miss
        // logs and returns null.
        assetName = assetName.ToLower();
        if (mObjCache.ContainsKey(assetName))
        {
            return mObjCache[assetName];
        }
        BJDebug.LogCR("assetName is " + assetName + " could not be found");
        return null;
    }

    /// <summary>
    /// Base default: common resources always count as loaded, and the index and count below are
    /// zero.
    /// </summary>
    public virtual bool IsLoadCommonResFinish()
    {
        return true;
    }
    public virtual int GetCommonAbIndex()
    {
        return 0;
    }

    public virtual int GetCommonABCount()
    {
        return 0;
    }

    public virtual void RedirectRes()
    {
    }

    #endregion

    #region Common

    public BJABPriority GetPriority()
    {
        return mCurPiority;
    }

    public MonoBehaviour mono
    {
        // Null until AssetBundleLoad has run Awake.
        get { return AssetBundleLoad.Instance; }
    }

    public void LoadSynchLog(string assetName)
    {
        // Example: the first call for a name stores 1 and logs plainly; the third call stores 3
        // and takes the highlighted branch that shows the count.
        if (mTestCache.ContainsKey(assetName))
        {
            mTestCache[assetName] = mTestCache[assetName] + 1;
        }
        else
        {
            mTestCache[assetName] = 1;
        }
        if (mTestCache[assetName] > 1)
            Debug.Log("<color=yellow> 同步加载第<color=red>" + mTestCache[assetName] + "</color>次,Load:[Key]:" + assetName
                + "</color>");
        else
            Debug.Log("同步加载:Load:[Key]:" + assetName);
    }

    public bool IsObjCache(string assetName)
    {
        if (mObjCache.ContainsKey(assetName))
            return true;
        return false;
    }
 

    public void AddToCache(string keyName, GameObject cachedGO)
    {
        // Overwrites any existing entry with the same lower-cased key.
        keyName = keyName.ToLower();
        mObjCache[keyName] = cachedGO;
    }


    #endregion
}
