// *************************************
//      场景管理类
//		主要是跟场景相关的切换
// *************************************
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HTSceneManager : MonoBehaviour
{
	/// <summary>
	/// Scene names compared against HTScene.GetName: sceneStartup names the placeholder made in
	/// Awake, sceneLoading is added additively on indirect loads, and a move from sceneLoadScene to
	/// sceneMain marks the start of a game.
	/// </summary>
	public const string sceneStartup = "StartupScene";
	public const string sceneLoading = "TestLoading";
	public const string sceneLoadScene = "TestLoadScene";
	public const string sceneMain = "MainScene";
	public const string chatScene = "ChatScene";
	public const string sceneVisit = "VisitScene";
	public const string sceneFish = "Fish";

	protected static HTSceneManager instance_;

	private HTScene curScene_ = null; 	// 当前场景
	private HTScene sceneToWait_ = null; // 载入的场景
	private bool isLoadingScene_ = false;   // 是否正在对场景进行读取
	/// <summary>
	/// Set by JudgeIsStarGameToLoadScene and cleared only through SetIsStartGame.
	/// </summary>
	private bool isStartGameLoadScene_ = false;
	public static HTSceneManager GetInstance()
	{
		return instance_;
	}

	public void Awake()
	{
		// systemMemorySize is in megabytes: below 550 picks quality level 0, below 1050 level 1,
		// otherwise level 2, so a 1024 MB device gets level 1.
		if ( SystemInfo.systemMemorySize < 550 )
		{
			QualitySettings.SetQualityLevel( 0, true );
		}
		else if ( SystemInfo.systemMemorySize < 1050 )
		{
			QualitySettings.SetQualityLevel( 1, true );
		}
		else
		{
			QualitySettings.SetQualityLevel( 2, true );
		}

		instance_ = this;
		// A placeholder so curScene_ is set before the first load reads its name and calls its
		// hooks.
		HTScene scene = new HTScene();
		scene.Init(sceneStartup);
		curScene_ = scene;
		// The manager outlives scene loads, keeping its coroutines and scene state across them.
		DontDestroyOnLoad(gameObject);
		isLoadingScene_ = false;
	}

	public void Start()
	{
	}

	public bool IsScene(string name)
	{
		HTScene scene = GetCurrentScene();
		if (scene == null)
		{
			return false;
		}

		return scene.GetName() == name;
	}

	// 检查是否正在读取场景 
	public bool IsLoadingScene()
	{
		return isLoadingScene_;
	}

	public void SetLoadingScene(bool val)
	{
		isLoadingScene_ = val;
	}

	public HTScene GetCurrentScene()
	{
		// During a load the target scene counts as current, so IsScene and IsBattleScene already
		// answer for the scene being entered.
		if (isLoadingScene_)
			return sceneToWait_;
		return curScene_;
	}

	public HTScene GetLoadingScene()
	{
		// Returns curScene_, which until LoadFinished runs is the scene being left.
		return curScene_;
	}

	public void SetWaitScene(HTScene scene)
	{
		sceneToWait_ = scene;
	}

	public HTScene GetWaitScene()
	{
		return sceneToWait_;
	}

	public void LoadFinished()
	{
		// Must run before curScene_ is replaced, as it compares the old scene's name with the new
		// one.
		JudgeIsStarGameToLoadScene();
		curScene_ = sceneToWait_;
		SetLoadingScene(false);

		BJDebug.LogCR("******scene start *****");
		EventNotificationCenter.GetInstance().Broadcast("start_new_scene1");
		EventNotificationCenter.GetInstance().Broadcast("start_new_scene2");
	}

	private void JudgeIsStarGameToLoadScene ()
	{
		// Example: leaving TestLoadScene for MainScene sets the flag; any other pair leaves it as
		// it was.
		if(curScene_.GetName() == sceneLoadScene && sceneToWait_.GetName() == sceneMain){
			isStartGameLoadScene_ = true;
		}
	}

	public bool GetIsStartGame()
	{
		return isStartGameLoadScene_;
	}

	public bool IsBattleScene()
	{
		HTScene scene = GetCurrentScene();
		return scene.IsBattleScene();
	}

	public void SetIsStartGame(bool val)
	{
		isStartGameLoadScene_ = val;
	}

	public bool IsBackToMain()
	{
		// Reads the current scene's state; any value not listed returns false.
		switch (curScene_.GetSceneBackUIState ()) {
		case SceneBackUIState.removeManager:
			return false;
		case SceneBackUIState.removeContent:
		case SceneBackUIState.storeContent:
			return true;
		}

		return false;
	}

	private LoadingMaskLayerController waitMask_;
	public void LoadScene(HTScene scene)
	{
		// A loading mask is created and parented under the 2D UI camera before either load path
		// starts.
		waitMask_ = LoadingMaskLayerController.Create();
		NGUIUtility.SetParent(waitMask_.gameObject, UIManager.GetInstance().camera2D.gameObject);

		sceneToWait_ = scene;
		// Indirect scenes go through LoadSceneImpl, which preloads with the additive loading scene
		// and waits for bundle loads but does not itself start LoadSceneAsync.
		if (!scene.IsLoadDirect())
		{
			StartCoroutine(LoadSceneImpl(scene));
			return;
		}

		PreLoadScene(scene);
		StartCoroutine(LoadSceneAsync(scene));
	}

	private void PreLoadScene(HTScene scene, bool isLoad = false)
	{
		// 设置载入
		SetLoadingScene(true);

		// 先执行清理工作
		EventNotificationCenter.GetInstance().Broadcast<HTScene>("end_scene", scene);
		// Branches on the target scene's state: storeContent keeps the UI manager alive and
		// switches it to battle mode, removeContent clears all UI but keeps the manager, and
		// removeManager destroys the UI root one frame later.
		switch (scene.GetSceneBackUIState())
		{
		case SceneBackUIState.storeContent:
			DontDestroyOnLoad(UIManager.GetInstance().gameObject);
			if (isLoad)
			{
				SceneManager.LoadScene(sceneLoading, LoadSceneMode.Additive);
			}
			UIManager.GetInstance().ChangeToBattleScene();
			break;
		case SceneBackUIState.removeContent:
			UIManager.GetInstance().CloseAllUI(false, true);
			UIManager.GetInstance().RemoveAllUI();
			DontDestroyOnLoad(UIManager.GetInstance().gameObject);
			if (isLoad)
			{
				SceneManager.LoadScene(sceneLoading, LoadSceneMode.Additive);
			}
			break;
		case SceneBackUIState.removeManager:
			if (isLoad)
			{
				SceneManager.LoadScene(sceneLoading, LoadSceneMode.Additive);
			}
			StartCoroutine(DelayDestroyUIRoot());
			break;
		}
	}

	IEnumerator DelayDestroyUIRoot()
	{
		// Waits one frame, then destroys the UI root if it still exists.
		yield return 0;

		if (UIManager.GetInstance() != null)
		{
			Destroy(UIManager.GetInstance().gameObject);
		}
	}

	IEnumerator LoadSceneImpl(HTScene scene)
	{
		PreLoadScene(scene, true);

		// Do-while, so at least one frame passes even with no pending bundle loads; pending loads
		// are logged each frame.
		do
		{
			if (BJABManager.GetInstance().HasLoadingABASync())
			{
				BJABManager.GetInstance().PrintLoadingABAsync();
			}
			yield return 1;
		}
		while (BJABManager.GetInstance().HasLoadingABASync());

		float startTime = Time.realtimeSinceStartup;
		StartCoroutine(ApplicationManager.GetInstance().UnloadUnusedAssetsCallback());
		BJDebug.Log("the time is " + (Time.realtimeSinceStartup - startTime) + " " + Time.time);
	}

	// 异步读取场景
	public IEnumerator LoadSceneAsync(HTScene scene)
	{
		// The outgoing scene is told about its successor first, then the incoming scene prepares.
		curScene_.OnPreUnLoad(scene);
		scene.OnPreLoad();
        
		sceneToWait_ = scene;
		AsyncOperation isDone = null;

		// Cached hero assets and non-common bundle caches are dropped before the new scene loads.
		AssetBundleLoad.Instance.UnloadCachedObjects(BJABPriority.hero);
		BJABManager.GetInstance().UnloadCacheWithoutCommon();

		BJDebug.LogCR(scene.GetName() + " load scene from ab " + scene.IsLoadFromAsset());
		if (scene.IsLoadFromAsset())
		{
			isDone = AssetBundleLoad.Instance.LoadLevelAsync(scene.GetName());
		}
		else
		{
			isDone = SceneManager.LoadSceneAsync(scene.GetName());
		}
		
		// Yielding an AsyncOperation resumes the coroutine only after the load completes.
		yield return isDone;

		StartCoroutine(OnPostLoad());
	}
	
	public void StoreUIContext()
	{
	}
	
	public void RecoveryUIContext()
	{
		UIManager.GetInstance().RecoveryMainSceneUI();
	}

	public IEnumerator OnPostLoad()
	{
		// These hooks must run before LoadFinished, which makes curScene_ the new scene;
		// afterwards the old scene is no longer reachable here.
		curScene_.OnPostUnLoad();
		sceneToWait_.OnPostLoad(curScene_);
		
		LoadFinished();
        
		BJDebug.Log("[HTSceneManager] UnloadUnusedAssets Begin");
		while (BJABManager.GetInstance().HasLoadingABASync())
		{
			yield return 1;
		}

		BJDebug.Log("[HTSceneManager] UnloadUnusedAssets .....");
		
		Resources.UnloadUnusedAssets();

		// One more frame passes between unloading unused assets and the forced garbage collection.
		yield return 2;

		GC.Collect();

		BJDebug.Log("[HTSceneManager] UnloadUnusedAssets End");
	}

	public void OnBackgroundImpl(bool isBackground)
	{
		BJDebug.Log("[HTSceneManager] Enter Background");
		if (isBackground)
		{
			// Pause and lock-screen handling happen on every call, before the model-finished check
			// below.
			GamePlatform.GetInstance().Pause();
			GamePlatform.GetInstance().EnableLockScreen(true);
		}
		else
		{
			GamePlatform.GetInstance().EnableLockScreen(false);
		}

		// Socket handling is skipped until GameManager reports the model finished.
		if (!GameManager.GetInstance().IsModelFinished())
		{
			return;
		}

		if(isBackground)
		{
		    BJDebug.Log("[HTSceneManager] Enter Background");
		    SocketManager.GetInstance().OnEnterBackground();
		}
		else
		{
		    BJDebug.Log("[HTSceneManager] Recovery from Background");
		    SocketManager.GetInstance().OnRecoveryFromBackground();
		    if (!GameManager.GetInstance().IsInPause())
		    {
		        // Recovery is locked here and unlocked in SyncBasicOver when the login reply
		        // arrives.
		        GameManager.GetInstance().LockRecoveryFromBackground();

		        SyncBasicData();
		    }
		}
	}

	// 从后台恢复后同步基础数据
	public void SyncBasicData()
	{
		SocketNetCommand sndCmd = new SocketNetCommand(this, NetProtocol.ON_LOGIN, SyncBasicOver);
		sndCmd.SetIsConfigRequest(true);
		SocketManager.GetInstance().Send(sndCmd);
	}
	
	public void SyncBasicOver(JsonValue json)
	{
		// A reply without exist counts as 1.
		int exist = JsonUtility.GetInt(json, "exist", 1);
		if (exist == 1)
		{
			BJDebug.LogCR("back from" + Time.realtimeSinceStartup);
			EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info",  json.Get("gameProfile"));
			BJDebug.LogCR("back to" + Time.realtimeSinceStartup);
		}
		
		// Runs whether or not profile data was broadcast, so the lock set on resume is released
		// whenever a reply comes.
		GameManager.GetInstance().UnLockRecoveryFromBackground();
	}

	public void OnApplicationPause (bool pause)
	{
		OnBackgroundImpl(pause);
	}

	public void OnApplicationQuit ()
	{
		// Quitting is handled as entering the background.
		OnBackgroundImpl (true);
	}

	public void Logout()
	{
        ConfigFileManager.GetInstance().isLoginOut = true;
		GameModuleManager.GetInstance ().Clear ();
		StatManager.GetInstance().OnStat(StatType.LogoutGame, null);
		
		// Logout reuses the normal scene load with a new LoadScene instance.
		LoadScene scene = new LoadScene();
		scene.Init(); // 通过配置加载
		LoadScene(scene);
		
		// 关闭camera， 不然UI_ROOT会被销毁
		foreach (Camera curCamera in Camera.allCameras)
		{
			// Only camera2D stays enabled; when no UI manager exists no camera is disabled.
			if (UIManager.GetInstance () != null && UIManager.GetInstance ().camera2D != curCamera) {
				curCamera.enabled = false;
			}
		}

		UIManager.GetInstance().RemoveAllUI();
		StartCoroutine(DelayRemoveAll());
	}

	IEnumerator DelayRemoveAll()
	{
		// Three frames pass before the logout event is broadcast.
		yield return 1;
		yield return 1;
		yield return 1;
		Debug.Log("remove all UI now dddddddd");
		EventNotificationCenter.GetInstance().Broadcast("logout");
	}
}
