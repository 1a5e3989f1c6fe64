/*
 * Lazily created singleton for the two fish scenes. It loads their configs from JSON, keeps a
 * refresh timestamp and reads the player's saved fish log for a scene. Scene ids 1 and 2 map to
 * array indexes 0 and 1.
 */
using UnityEngine;

public class FishRankManager : MonoBehaviour
{
	private static string INFO_KEY = "infos";

	private static string REWARDS_KEY = "rewards";

	private static string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";

    private static FishRankManager instance_;

    public static FishRankManager GetInstance()
    {
		if (instance_ == null) 
		{
			// The first call creates a GameObject that hosts the instance.
			instance_ = new GameObject("FishRankManager").AddComponent<FishRankManager>();
		}

		return instance_;
    }

	private long lastRefreshTime_ = 0;

	private bool[] fishSceneRunnings_ = new bool[2];

	private FishSceneConfig[] fishSceneConfigs_ = new FishSceneConfig[2];

    /// <summary>
    /// Start also calls this to reset the timestamp and config array before loading.
    /// </summary>
    public void OnDestroy()
	{
		lastRefreshTime_ = 0;

		fishSceneConfigs_ = new FishSceneConfig[2];
    }

    public void RequireRefreshTime()
    {
    	lastRefreshTime_ = 0;
    }

	public void Start()
	{
		this.OnDestroy();

		JsonValue json = BJUtility.LoadJsonConfig(FISH_SCENE_CONFIG_PATH).Get("root");

		// Reads exactly two entries from root. Each is stored at its own sceneId − 1, so the ids
		// must be 1 or 2.
		for (int i = 0; i < 2; i++)
		{
			JsonValue itemJson = json.Get(i);

			FishSceneConfig config = new FishSceneConfig();

			config.Init(itemJson);

			int id = config.id_;

			fishSceneConfigs_[GetSceneIndexById(id)] = config;
		}
	}

	public FishInfo GetFishInfoById(int sceneId)
	{
		string path = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetGpId(), sceneId);

		// The log is read only when the MD5 check passes. Null is returned if that check fails, if
		// root is missing or null, or if the stored scene differs from the one asked for.
		if (ConfigFileManager.GetInstance().IsEqualMd5(path))
		{
			JsonValue json = BJUtility.ReadJsonFromFile(path);

			if (JsonUtility.IsNull(json) || json.Get("root") == null || json.Get("root").IsNull())
			{
				return null;
			}

			FishInfo info = new FishInfo();

			info.Load(json.Get("root"));

			if (info.GetSceneId() != sceneId)
			{
				return null;
			}

			return info;
		}
		return null;
	}

	public void Refresh(JsonValue json)
	{
	    // The json argument is ignored; only the refresh time is stamped.
	    lastRefreshTime_ = GameManager.GetInstance().GetCurrentTime();
	}

	public JsonValue GetContinueJson(int sceneId)
	{
		// Unlike GetFishInfoById, this reads the log without the MD5 check and returns the raw
		// root object.
		string path = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetGpId(), sceneId);

		JsonValue infoJson = BJUtility.ReadJsonFromFile(path);

		if (JsonUtility.IsNull(infoJson) || infoJson.Get("root") == null || infoJson.Get("root").IsNull())
		{
			return null;
		}

		if (infoJson.Get("root").Get("sceneId").GetInt() != sceneId)
		{
			return null;
		}

		return infoJson.Get("root");
	}

	public bool GetIsRunning(int sceneId)
	{
		return fishSceneRunnings_[GetSceneIndexById(sceneId)];
	}

	public bool IsRequireRefresh()
	{
	    long currentTime = GameManager.GetInstance().GetCurrentTime();
	    
	    // True once more than FishRefreshMaxTime has elapsed since the last Refresh.
	    // RequireRefreshTime zeroes the stamp to force this.
	    return currentTime - lastRefreshTime_ > GlobalConfig.FishRefreshMaxTime;
	}

	public FishSceneConfig[] GetFishSceneConfigs()
	{
		return fishSceneConfigs_;
	}

	//获取场景索引by id
	private int GetSceneIndexById(int id)
	{
		// Example: scene id 1 gives index 0.
		return id - 1;
	}

	//获取场景id by 索引
	private int GetSceneIdByIndex(int index)
	{
		return index + 1;
	}
}
