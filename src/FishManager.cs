/*
 * Drives a fishing round: Init must come first, loading the scene config, every fish config and
 * the scene's cannon config; StartGame or ContinueGame then fills the FishInfo and starts running.
 * Each unpaused Update counts down time, commits when FishInfo reports no time or a finish, and
 * otherwise spawns a fish group every generateTime seconds. Shots and catches update FishInfo and
 * the panel, and the commit saves a log file with its MD5 before sending the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Runs one fishing game in the fish scene: the run's FishInfo, the fish and cannon configs, fish
/// groups sent along the scene's paths every generateTime seconds, the countdown, and the commit
/// when bullets or time run out. The scene object carries it with its holders and prefabs.
/// </summary>
public class FishManager : MonoBehaviour
{
	private const string FISH_CONFIG_PATH = "GameConfigFish";
	private const string FISH_CANNON_CONFIG_PATH = "GameConfigFishCannon";
	private const string CANNON_RATE_KEY = "cannonRate";

	public static string firstRankName = string.Empty;
	public static long firstRankScore = 0;

	private static FishManager instance_;

	public Transform fishHolder_;
	public Transform toolHolder_;
	public Camera camera_;
	public GameObject preFishTipEffect_;
	public FishGroupManager fishGroupManager_;
	public FishPathManager fishPathManager_;

	public FishPanelController fishController_;

	private FishInfo fishInfo_ = new FishInfo();
	private FishSceneConfig fishSceneConfig_;
	private FishCannonConfig fishCannonConfig_ = new FishCannonConfig();
	private Dictionary<int, FishConfig> fishConfigs_ = new Dictionary<int, FishConfig>();
	private string userId_ = string.Empty;
	private string checkValue_ = string.Empty;
	private float generateTimer_;
	private bool isRunning_;
	private bool isPause_;

	public static FishManager GetInstance()
	{
		return instance_;
	}

	void Awake()
	{
		instance_ = this;
	}

	void OnDestroy()
	{
		if (instance_ == this)
		{
			instance_ = null;
		}
	}

	public void Init(int sceneId, string userId)
	{
		userId_ = userId;
		fishSceneConfig_ = FishConfigManager.GetInstance().GetSceneConfig(sceneId);

		fishConfigs_.Clear();
		JsonValue fishs = BJUtility.LoadJsonConfig(FISH_CONFIG_PATH).Get("root");
		for (int i = 0; i < fishs.GetLength(); i++)
		{
			FishConfig config = new FishConfig();
			config.Init(fishs.Get(i));
			// Keyed by id; a later entry with the same id replaces the earlier one.
			fishConfigs_[config.id_] = config;
		}

		JsonValue cannons = BJUtility.LoadJsonConfig(FISH_CANNON_CONFIG_PATH).Get("root");
		for (int i = 0; i < cannons.GetLength(); i++)
		{
			// Only the first cannon entry for this scene is used; with none, fishCannonConfig_
			// keeps whatever it held before.
			if (cannons.Get(i).Get("sceneId").GetInt() == sceneId)
			{
				fishCannonConfig_.Init(cannons.Get(i));
				break;
			}
		}
	}

	public void StartGame(JsonValue json)
	{
		// A null cannonRate value means rate 1.
		float cannonRate = json.Get(CANNON_RATE_KEY).IsNull() ? 1f : json.Get(CANNON_RATE_KEY).GetFloat();
		fishInfo_.Init(fishSceneConfig_, json.Get("id").GetString(), cannonRate);
		BeginRun();
	}

	public void ContinueGame(JsonValue json)
	{
		fishInfo_.Load(json);
		BeginRun();
	}

	private void BeginRun()
	{
		// Timer at 0 spawns the first group on the first running Update.
		generateTimer_ = 0;
		isPause_ = false;
		isRunning_ = true;
		if (fishController_ != null)
		{
			fishController_.StartGame();
		}
	}

	void Update()
	{
		if (!isRunning_ || isPause_)
		{
			return;
		}

		// Cut before the end check, so the check sees this frame's remaining time.
		fishInfo_.CutDownTime(Time.deltaTime);
		if (fishController_ != null)
		{
			fishController_.AssignTime();
		}

		if (fishInfo_.IsNoTime() || fishInfo_.IsFinish())
		{
			CommitImpl();
			return;
		}

		generateTimer_ -= Time.deltaTime;
		if (generateTimer_ <= 0)
		{
			// Reset rather than added to, so overshoot is dropped: with generateTime 2 and a timer
			// at -0.05 the next spawn is 2 seconds away.
			generateTimer_ = fishSceneConfig_.generateTime_;
			GenerateGroup();
		}
	}

	/// <summary>
	/// Picks a fish by its genRate weight and sends one of its group models along a scene path.
	/// </summary>
	private void GenerateGroup()
	{
		int fishId = SelectFish();
		// Nothing spawns when no fish has positive weight or a manager is unset.
		if (fishId < 0 || fishGroupManager_ == null || fishPathManager_ == null)
		{
			return;
		}
		GameObject groupObj = fishGroupManager_.GetGroup(fishId);
		FishGroup group = groupObj.GetComponent<FishGroup>();
		if (group == null)
		{
			// An object without FishGroup is destroyed instead of left in the scene.
			Destroy(groupObj);
			return;
		}
		groupObj.transform.parent = fishHolder_;
		// Swims from offset 0 at the scene speed rate.
		group.StartSwim(fishPathManager_.GetPath(), 0f, fishSceneConfig_.sceneSpeedRate_);
	}

	private int SelectFish()
	{
		float total = 0;
		foreach (FishConfig config in fishConfigs_.Values)
		{
			total += config.genRate_;
		}
		if (total <= 0)
		{
			return -1;
		}
		// Weighted pick in dictionary order: weights 1 and 3 give total 4, and a roll of 2.5
		// passes the first (1.5 left) and ends in the second (-1.5).
		float value = Random.Range(0f, total);
		foreach (FishConfig config in fishConfigs_.Values)
		{
			value -= config.genRate_;
			if (value <= 0)
			{
				return config.id_;
			}
		}
		// Reached only if rounding leaves the roll above zero after every weight.
		return -1;
	}

	public void Shoot()
	{
		fishInfo_.DecBullets();
	}

	/// <summary>
	/// Counts the fish for the run and adds its score, times the cannon rate.
	/// </summary>
	public void CaughtFish(Fish fish)
	{
		fishInfo_.IncFishCount(fish.id_);
		FishConfig config = GetFishConfig(fish.id_);
		// Truncated: score 15 at rate 1.5 gives 22.
		int add = (int)(config.score_ * fishInfo_.GetCannonRate());
		int start = fishInfo_.GetScore();
		fishInfo_.AddScore(add);
		if (fishController_ != null)
		{
			// The panel gets the score before the gain along with the gain.
			fishController_.AddCoin(start, add);
		}
	}

	public void GenCheckValue()
	{
		// Save writes whatever this last computed, so call it before Save for the check to match
		// the current FishInfo.
		checkValue_ = ConfigFileManager.GetMd5(Encoding.UTF8.GetBytes(fishInfo_.GetCheckInfo()));
	}

	public void Save()
	{
		string path = GlobalConfig.GetFishLogPath(userId_, fishInfo_.GetSceneId());
		JsonValue json = new JsonValue();
		json.Add("root", fishInfo_.Save());
		json.Add("check", checkValue_);
		BJUtility.WriteJsonToFile(json, path);
		// Records the log's MD5 so ConfigFileManager.IsEqualMd5 can later tell whether the file
		// changed.
		ConfigFileManager.GetInstance().AddMd5File(path);
	}

	public void CommitImpl()
	{
		// Repeated calls do nothing once the round has stopped.
		if (!isRunning_)
		{
			return;
		}
		isRunning_ = false;
		isPause_ = false;
		Save();
		FishCommitHelper helper = new FishCommitHelper(fishInfo_, userId_);
		helper.SetFinishCallback(OnCommitFinish);
		helper.Send();
	}

	private void OnCommitFinish(JsonValue json)
	{
		// Shows the result panel with the server's score and coin.
		FishTipPanelController.Create(json.Get("score").GetInt(), json.Get("coin").GetInt(), FishTipPanelController.panelType.result);
	}

	public void Pause(bool isPause)
	{
		// While paused, Update skips both the countdown and spawning.
		isPause_ = isPause;
	}

	public int GetRemainTime()
	{
		return fishInfo_.GetRemainTime();
	}

	public FishInfo GetFishInfo()
	{
		return fishInfo_;
	}

	public FishSceneConfig GetFishSceneConfig()
	{
		return fishSceneConfig_;
	}

	public FishCannonConfig GetFishCannonConfig()
	{
		return fishCannonConfig_;
	}

	public FishConfig GetFishConfig(int id)
	{
		// An unknown id throws KeyNotFoundException.
		return fishConfigs_[id];
	}

	public float GetSceneRate()
	{
		return fishSceneConfig_.sceneDampFactor_;
	}

	public int GetSceneId()
	{
		return fishInfo_.GetSceneId();
	}

	public Camera GetCamera()
	{
		return camera_;
	}

	public Transform GetFishHolder()
	{
		return fishHolder_;
	}

	public Transform GetToolHolder()
	{
		return toolHolder_;
	}

	public GameObject GetPreFishTipEffect()
	{
		return preFishTipEffect_;
	}

	/// <summary>
	/// Shows the tip for a failed start: the status code's lower-case name is its text key.
	/// </summary>
	public static void ErrorCodeOperate(JsonValue json)
	{
		int code = NetUtility.GetStatusCode(json);
		string key = null;
		if (code == NetStatusCode.FISH_GAME_COUNT_NOT_ENOUGH)
		{
			key = "fish_game_count_not_enough";
		}
		else if (code == NetStatusCode.FISH_STATE_RUNNING)
		{
			key = "fish_state_running";
		}
		else if (code == NetStatusCode.FISH_LOG_ID_ERROR)
		{
			key = "fish_log_id_error";
		}
		// Other status codes show no tip.
		if (key != null)
		{
			BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(key), true);
		}
	}
}
