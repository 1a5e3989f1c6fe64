/*
 * Keeps one persistent factory that maps unit names to container prefabs and hands out unit
 * objects taken from those containers. The name-to-container map comes from two parallel inspector
 * arrays. Containers are loaded from asset bundles on first need, either synchronously or as a
 * coroutine. Both the containers and the objects they return are cached until cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitFactory : MonoBehaviour
{
	private static UnitFactory instance_;

	public string[] unitNames = new string[0];

	public string[] containerNames = new string[0];

	private Dictionary<string, string> unitMap = new Dictionary<string, string>();

	private Dictionary<string, GoContainer> containerMap = new Dictionary<string, GoContainer>();

	private Dictionary<string, GameObject> unitGoCache = new Dictionary<string, GameObject>();

	public static UnitFactory GetInstance()
	{
		return UnitFactory.instance_;
	}

	public static UnitFactory CreateUnitFactory()
	{
		// Destroys any earlier factory before instantiating a new one; the new object's Awake sets
		// instance_ again.
		if (UnitFactory.instance_ != null)
		{
			UnityEngine.Object.Destroy(UnitFactory.instance_.gameObject);
			UnitFactory.instance_ = null;
		}
		GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("UnitFactory");
		return gameObject.GetComponent<UnitFactory>();
	}

	public void Awake()
	{
		UnitFactory.instance_ = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.Init();
	}

	public void Clear()
	{
		// Works on the static instance rather than necessarily on this object; the unit cache is
		// cleared before the containers.
		UnitFactory.instance_.ClearUnitCache();
		UnitFactory.instance_.ClearUnitContainers();
	}

	public void Init()
	{
		for (int i = 0; i < this.unitNames.Length; i++)
		{
			// containerNames is indexed in step with unitNames, so it must be at least as long; a
			// repeated unit name keeps the last container.
			this.unitMap[this.unitNames[i]] = this.containerNames[i];
		}
	}

	public GameObject CreateUnit(string name)
	{
		// Unknown names give null, and a cached name returns the same cached object on every call.
		if (!this.unitMap.ContainsKey(name))
		{
			return null;
		}
		if (this.unitGoCache.ContainsKey(name))
		{
			return this.unitGoCache[name];
		}
		string containerName = this.unitMap[name];
		if (this.containerMap.ContainsKey(containerName))
		{
			this.unitGoCache[name] = this.containerMap[containerName].GetPrefab(name);
			return this.unitGoCache[name];
		}
		GameObject containerGo = AssetBundleLoad.Instance.LoadObject<GameObject>(containerName, ".prefab");
		this.containerMap[containerName] = containerGo.GetComponent<GoContainer>();
		this.unitGoCache[name] = this.containerMap[containerName].GetPrefab(name);
		return this.unitGoCache[name];
	}

	public IEnumerator CreateUnitAsync(string name)
	{
		if (!this.unitMap.ContainsKey(name))
		{
			yield break;
		}
		if (this.unitGoCache.ContainsKey(name))
		{
			yield break;
		}
		string containerName = this.unitMap[name];
		if (this.containerMap.ContainsKey(containerName))
		{
			this.unitGoCache[name] = this.containerMap[containerName].GetPrefab(name);
			yield break;
		}
		// Only fills the cache and hands nothing back to the caller; after it finishes, CreateUnit
		// finds the object in unitGoCache.
		yield return base.StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(containerName));
		GameObject contianerGo = AssetBundleLoad.Instance.GetPrefab(containerName);
		this.containerMap[containerName] = contianerGo.GetComponent<GoContainer>();
		this.unitGoCache[name] = this.containerMap[containerName].GetPrefab(name);
		yield return 0;
		yield break;
	}

	public void ClearUnitCache()
	{
		this.unitGoCache.Clear();
	}

	public void ClearUnitContainers()
	{
		Dictionary<string, GoContainer>.Enumerator enumerator = this.containerMap.GetEnumerator();
		while (enumerator.MoveNext())
		{
			GoContainer value = enumerator.Current.Value;
			// Drops each container from the bundle loader's cache under its lowercased object name
			// before the map is emptied; unitGoCache is left as it is.
			AssetBundleLoad.Instance.RemoveObjInCache(value.gameObject.name.ToLower());
		}
		this.containerMap.Clear();
	}
}
