/*
 * Defines the serializable records of a bundle catalog: a version record, and one entry per asset
 * bundle with its hash, CRC, length and dependency names, all shallow-cloneable through
 * ShadowCloneableObject. ResConfig is the ScriptableObject that holds the version record and the
 * bundle list, and it builds a name-keyed dictionary over the list on first request.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 版本配置
/// </summary>
[Serializable]
public class versionConfig : ShadowCloneableObject
{
    public string platform;

    public string version;

    public int resVersionNumber;

    public int luaVersionNumber;

    public int csvVersionNumber;

    public string upgradeUrl;

    public bool isForceUpgrade;
}

/// <summary>
/// AB资源的配置文件
/// </summary>
[Serializable]
public class assetbundleConfig : baseConfig
{
    public bool isCommon;

    public string[] dependencyList; //打包时排除自己和在本包内有组内依赖的文件

    public string[] assetNames;

    public string hashValue;

    public string[] directDependencies;
    public bool isGo;

    public long Length;

    public assetbundleConfig(string name, string bn, bool isc, string[] ddl, string hv, string[] assetNames, string[] dd, bool isGo)
        : base(name, bn)
    {
        isCommon = isc;
        // Each dependency path is reduced to its file name without extension, for example
        // "bundles/ui/common.unity3d" becomes "common"; ddl and dd must be non-null.
        dependencyList = new string[ddl.Length];
        for (int i = 0; i < ddl.Length; i++)
        {
            dependencyList[i] = System.IO.Path.GetFileNameWithoutExtension(ddl[i]);
        }
        hashValue = hv;
        this.assetNames = assetNames;
        directDependencies = new string[dd.Length];
        for (int i = 0; i < dd.Length; i++)
        {
            directDependencies[i] = System.IO.Path.GetFileNameWithoutExtension(dd[i]);
        }
        this.isGo = isGo;
    }

    public Hash128 Hash
    {
        get
        {
            // Parsed from hashValue on every read.
            return Hash128.Parse(hashValue);
        }
    }
}

[Serializable]
public class baseConfig : ShadowCloneableObject
{
    public string bundleName;
    public string path;
    public string crc = string.Empty;

    public baseConfig(string ln, string p)
    {
        bundleName = ln;
        path = p;
    }
}

[Serializable]
public class ResConfig : ScriptableObject, ICloneable
{
    public versionConfig versionConfig; // platfrom

    [NonSerialized]
    private Dictionary<string, assetbundleConfig> assetBundleConfigMap;


    public List<assetbundleConfig> assetBundleConfigs = new List<assetbundleConfig>();

    /// <summary>
    /// Bundle entries are cloned with MemberwiseClone, so their arrays stay shared with this
    /// instance; versionConfig is copied as a reference.
    /// </summary>
    public object Clone()
    {
        ResConfig rc = ResConfig.CreateInstance<ResConfig>();
        rc.versionConfig = this.versionConfig;
        foreach (assetbundleConfig abc in assetBundleConfigs)
        {
            rc.assetBundleConfigs.Add((assetbundleConfig)abc.Clone());
        }
        return rc;
    }

    public void CopyFrom(ResConfig rc)
    {
        this.versionConfig = rc.versionConfig;
        // Shares rc's list rather than copying it.
        assetBundleConfigs = rc.assetBundleConfigs;
    }

    public Dictionary<string, assetbundleConfig> GetConfigMap()
    {
        // Built from the list on the first call and reused afterwards; with duplicate bundle names
        // the last entry wins.
        if (assetBundleConfigMap == null)
        {
            assetBundleConfigMap = new Dictionary<string, assetbundleConfig>();

            foreach (assetbundleConfig ab in assetBundleConfigs)
            {
                string key = ab.bundleName;
                assetBundleConfigMap[key] = ab;
            }
        }
        return assetBundleConfigMap;
    }

    public static assetbundleConfig GetAssetBundleConfig(string bundleName, ResConfig rc)
    {
        assetbundleConfig abc = null;
        // Searches the list linearly rather than the cached map; returns the first match or null.
        abc = rc.assetBundleConfigs.Find((a) => a.bundleName == bundleName);
        return abc;
    }
}
