/*
 * Loads the monster table from the "GameConfigMonster" config into a map keyed by monster id and
 * answers lookups from it. The instance registers itself as the singleton in Start. Init adds it
 * to MonitorManager, fills the map and yields once. Clear unregisters it and empties the map.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterManager : MonoBehaviour, IBaseManager
{
	public void Start()
	{
		MonsterManager.instance_ = this;
	}

	public static MonsterManager GetInstance()
	{
		return MonsterManager.instance_;
	}

	public IEnumerator Init()
	{
		MonitorManager.GetInstance().Add(this);
		this.MonsterInit();
		yield return 1;
		yield break;
	}

	public void Clear()
	{
		MonitorManager.GetInstance().Remove(this);
		this.monsterMap_.Clear();
	}

	private void MonsterInit()
	{
		RootEntity<List<MonsterConfig>> rootEntity = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<MonsterConfig>>>("GameConfigMonster");
		List<MonsterConfig> root = rootEntity.root;
		// A config with no root list leaves the map empty, and the init is still logged.
		if (root != null)
		{
			for (int i = 0; i < root.Count; i++)
			{
				MonsterConfig monsterConfig = root[i];
				monsterConfig.Init();
				// Indexer assignment means a duplicate id replaces the earlier entry instead of
				// throwing.
				this.monsterMap_[monsterConfig.GetId()] = monsterConfig;
			}
		}
		BJDebug.LogCR("[MonsterManager] Init");
	}

	public Dictionary<int, MonsterConfig> GetMonsterMap()
	{
		return this.monsterMap_;
	}

	/// <summary>
	/// A missing id makes the indexer throw KeyNotFoundException; it is caught and null is
	/// returned.
	/// </summary>
	public MonsterConfig GetMonsterMapById(int id)
	{
		try
		{
			return this.monsterMap_[id];
		}
		catch
		{
		}
		return null;
	}

	private const string MONSTER_CONFIG_PATH = "GameConfigMonster";

	private static MonsterManager instance_ = null;

	private Dictionary<int, MonsterConfig> monsterMap_ = new Dictionary<int, MonsterConfig>();
}
