/*
 * Keeps per-player material counts in a JSON log whose path comes from the player's id. Every
 * method reads or writes that file directly, with no cached copy between calls. AddMaterial reads
 * the count stored for an id and writes back one more under the id's decimal string key. GetData
 * turns the positive numeric entries into an int-keyed map. LoadConfig fills a
 * FishMaterialRewardConfig from the same file, and its Save writes named keys beside the numeric
 * ones. Awake registers the instance that GetInstance returns, and a later Awake replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 渔具
/// </summary>

public class FishMaterialConfigManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until some component's Awake runs, so GetInstance before that returns null.
    /// </summary>
    static FishMaterialConfigManager instance_;
    /// <summary>
    /// GetData clears and refills this one dictionary, so a map returned earlier changes on the
    /// next GetData call.
    /// </summary>
    Dictionary<int, int> materialCountMap_ = new Dictionary<int, int>(); 
    static string MATERIAL_CONFIG_PATH = "GameConfigMaterial";
    
    Dictionary<RewardInfo, int> materialInfoMap_ = new Dictionary<RewardInfo, int>();
 
    /// <summary>
    /// LoadConfig swaps in a freshly loaded object; until then this holds an unloaded object whose
    /// counts are all zero.
    /// </summary>
    FishMaterialRewardConfig materialConfig_ = new FishMaterialRewardConfig();
    
    void Awake()
    {
        // A second instance only logs a message; it still takes over as the registered instance.
        if (instance_ != null)
        {
            BJDebug.Log("twice");
        }
        instance_ = this;
    }

    public static FishMaterialConfigManager GetInstance()
    {
        return instance_;
    }

    public void InitConfig()
    {
        JsonValue info = BJUtility.LoadJsonConfig(MATERIAL_CONFIG_PATH).Get("root");
		FishMaterialRewardConfig mrc = new FishMaterialRewardConfig();
        // Init zeroes all nine counters and writes them into this player's saved material log.
        mrc.Init();
    }

    public void LoadConfig()
    {
        JsonValue info = BJUtility.LoadJsonConfig(MATERIAL_CONFIG_PATH).Get("root");
        FishMaterialRewardConfig mrc = new FishMaterialRewardConfig();
        mrc.Load();
        // Assigned only after Load has finished, so materialConfig_ never holds a half-filled
        // config.
        materialConfig_ = mrc;
    }

    public void SetMaterialNull()
    { 
        // An empty JsonValue is written, so numeric-id entries and the named counts are both
        // wiped.
        JsonValue result = new JsonValue();
        string path = GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId());
        BJUtility.WriteJsonToFile(result, path);
    }

    public void AddMaterial(int materialId)
    {       
		JsonValue result = BJUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
        // The count comes from a second read of the same file, not from result.
        int materialCount = GetMaterialCountByType(materialId);
        string tmpType = materialId + "";
        // The key is the id in decimal; with 3 stored under "2001", AddMaterial(2001) stores 4
        // under "2001".
        result.Add(tmpType, materialCount + 1);
        BJUtility.WriteJsonToFile(result, GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
    }
        
	public void AddMaterialInfo(RewardInfo info)
	{
        JsonValue result = BJUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
		BJUtility.WriteJsonToFile(result, GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
	}

    public int GetMaterialCountByType(int materialId)
    {
        JsonValue result = BJUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
        string tmpType = materialId + "";
        int count = result.Get(tmpType).GetInt();
        return count;
    }

    public Dictionary<RewardInfo, int> GetRewardInfo() 
    {
        JsonValue result = BJUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
        // A missing or JSON-null log gives null rather than an empty map, so callers must check
        // for null.
        if (result == null || result.IsNull())
        {
            return null;
        }
        for (int i = 0; i < result.GetLength(); ++i)
        {
        }
        return materialInfoMap_;
    }

	public Dictionary<int , int> GetData()
	{
        // Cleared first so that entries from an earlier call do not survive into this result.
        materialCountMap_.Clear();
        JsonValue result = BJUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
        BJDebug.Log(PlayerInfo.GetInstance().GetGpId());
        if (result == null || result.IsNull())
		{
			return null;
		}			

        string[] keys = new string[result.GetLength()];
        keys = result.GetKeys();
        for (int i = 0; i < result.GetLength(); ++i)
		{
            // Zero and negative counts are skipped, so the map holds only materials the player
            // has.
            if (result.Get(keys[i]).GetInt() <= 0)
            {
                continue;
            }
            try
            {
                // Named keys such as "PetEgg" with a positive value make int.Parse throw, and a
                // duplicate key makes Add throw. Either way the entry is dropped, an error is
                // logged, and the loop goes on.
                materialCountMap_.Add(int.Parse(keys[i]), result.Get(keys[i]).GetInt());
            }
            catch (System.Exception)
            {
                BJDebug.LogError("这里的逻辑可能有问题，要检查，没问题的话记得把这个log删掉");
            }
        }
		return materialCountMap_;
	}

}
