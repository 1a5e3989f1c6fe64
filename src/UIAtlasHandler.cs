/*
 * Detaches NGUI sprites under this object from chosen atlases, then reattaches them at runtime.
 * Export builds a table that maps atlas names to sprites, but only for atlases named in atlases.
 * It clears those sprites' atlas references and stores the table in atlasRequestRefs. Awake calls
 * Import, which walks the stored table, loads each named atlas prefab once through AssetBundleLoad
 * and assigns its UIAtlas back to each recorded sprite. ResourcesPath is a separate helper that
 * turns a file name into an Assets-relative path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class UIAtlasHandler : MonoBehaviour
{
    /// <summary>
    /// Written by Export and read by Import; each entry pairs an atlas name with the sprite objects
    /// that must get that atlas back.
    /// </summary>
    public AtlasRef[] atlasRequestRefs;
    public string[] atlases = new string[0];

    /// <summary>
    /// Lookup built from atlases at the start of Export; only its keys are used.
    /// </summary>
    private Dictionary<string, bool> mAtlasMap = new Dictionary<string, bool>();

    public void Export()
    {
        mAtlasMap.Clear();
        foreach (var atlas in atlases)
        {
            // Indexer assignment, so a name listed twice in atlases just overwrites its own entry
            // instead of throwing.
            mAtlasMap[atlas] = true;
        }

        Dictionary<string, List<GameObject>> atlasDic = new Dictionary<string, List<GameObject>>();
        // Passing true also collects sprites on inactive children.
        var sprites = gameObject.GetComponentsInChildren<UISprite>(true);
        foreach (var sprite in sprites)
        {
            if (sprite.atlas == null)
            {
                Debug.Log("null atlas name is " + sprite.gameObject.name);
                continue;
            }
            var atlasName = sprite.atlas.gameObject.name;
            // A sprite is recorded only if its atlas name is already a key or appears in atlases;
            // all other sprites keep their atlas untouched.
            if (atlasDic.ContainsKey(atlasName))
            {
                atlasDic[atlasName].Add(sprite.gameObject);
                // The reference is cleared only after the sprite is recorded, so Import can
                // restore it by name.
                sprite.atlas = null;
            }
            else if(mAtlasMap.ContainsKey(atlasName))
            {
                var tmpList = new List<GameObject>();
                tmpList.Add(sprite.gameObject);
                atlasDic[atlasName] = tmpList;
                sprite.atlas = null;
            }
        }
        var exportAtlasRefs = new List<AtlasRef>();
        foreach (var kv in atlasDic)
        {
            var tmpRef = new AtlasRef();
            tmpRef.atlasName = kv.Key;
            tmpRef.atlasRequestGOs = kv.Value.ToArray();
            exportAtlasRefs.Add(tmpRef);
        }
        atlasRequestRefs = exportAtlasRefs.ToArray();
    }

    public void Import()
    {
        Dictionary<string, UIAtlas> tmpAtlasDic = new Dictionary<string, UIAtlas>();
        foreach (var atlasRef in atlasRequestRefs)
        {
            foreach (var go in atlasRef.atlasRequestGOs)
            {
                UIAtlas tmpAtlas = null;
                // Caches the lookup per atlas name, so each atlas prefab is loaded at most once
                // per Import; a failed load is cached as null and not retried.
                if (!tmpAtlasDic.ContainsKey(atlasRef.atlasName))
                {
                    GameObject atlasGO = null;
                    // With no AssetBundleLoad instance atlasGO stays null, and no atlas is
                    // assigned.
                    if (AssetBundleLoad.Instance == null)
                    {
                    }
                    else
                    {
                        atlasGO = AssetBundleLoad.Instance.LoadObject<GameObject>(atlasRef.atlasName, ".prefab");
                    }
                    tmpAtlasDic[atlasRef.atlasName] = atlasGO != null ? atlasGO.GetComponent<UIAtlas>() : null;
                }
                tmpAtlas = tmpAtlasDic[atlasRef.atlasName];
                // A null cached atlas is assigned as well, which leaves the sprite without an
                // atlas.
                go.GetComponent<UISprite>().atlas = tmpAtlas;
                NGUITools.SetDirty(go.GetComponent<UISprite>());
            }
        }
    }

    IEnumerator DelayActive(GameObject go)
    {
        yield return 1;
    }

    public string ResourcesPath(string path, string name)
    {
        // Searches path and all its subfolders; the number of matches decides the result.
        string[] fullpaths = Directory.GetFiles(path, name, SearchOption.AllDirectories);
        if (fullpaths.Length == 0)
        {
            // A miss under a path containing "/Res/" retries once under Assets/Resources, which
            // normally stops the recursion since "/Resources/" does not contain "/Res/".
            if (path.IndexOf("/Res/") != -1)
            {
                return ResourcesPath(Application.dataPath + "/Resources/", name);
            }
            BJDebug.LogCR("读取错误，不存在" + name + "资源,请检查文件命名！");
            return string.Empty;
        }
        // Several matches count as ambiguous: each one is logged and an empty string is returned,
        // the same as for no match.
        if (fullpaths.Length > 1)
        {
            BJDebug.LogCR("读取错误，存在相同名字的" + name);
            foreach (var p in fullpaths)
            {
                BJDebug.Log(p);
            }
            return string.Empty;
        }
        // Example: dataPath "/proj/Assets" and match "/proj/Assets/UI/a.png" give "/UI/a.png",
        // then "Assets/UI/a.png".
        string res = fullpaths[0].Replace(Application.dataPath, string.Empty);
        res = "Assets" + res;
        return res;
    }

    void Awake()
    {
        // Atlases are reassigned as soon as the object wakes, from the table Export stored.
        Import();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
