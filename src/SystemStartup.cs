/*
 * Boots the game from the startup scene and hands over to the loading scene. Start sets up the
 * platform, splash, SDK events, tweening, logging, config version and language. It keeps this
 * object alive across scene loads and launches StartUpImpl. That coroutine waits a frame,
 * initialises languages, polls until the SDK is ready, then calls EnterLoadScene to load LoadScene
 * asynchronously. When loading is done it fires the post hooks, reports the load finished,
 * destroys itself and unloads unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SystemStartup : MonoBehaviour 
{
    float stayTime_ = 0;

    AsyncOperation loadValue_ = null;
    
    HTScene curScene_ = null;

    HTScene nextScene_ = null;

    void Start() 
    {
        UnityEngine.Debug.Log ("[SystemStartup] Start Game");

        GamePlatform.GetInstance().Startup();
        SplashController.Create();
        MobileSDK.InvokeSDKMethod(SdkType.GameCloseSplash, string.Empty);
        StatManager.GetInstance().OnSDKEvent("enter_game_id");

        Holoville.HOTween.HOTween.Init(true);
        BJDebug.EnableDebug = PlatformMetaData.Instance.isEnableLog;
        // A changed version code is saved and the stored configs are removed, so stale configs
        // from another build are not reused.
        if (SessionManager.GetInstance().GetConfigVersion() != PlatformMetaData.Instance.versionCode)
        {
            SessionManager.GetInstance().SetConfigVersion(PlatformMetaData.Instance.versionCode);
            SessionManager.GetInstance().Save();
            BJUtility.RemoveConfigs();
        }

        LanguageManager.GetInstance().FetchLanguage();

	    // Without this, the coroutine would stop when the asynchronous load replaces the scene.
	    UnityEngine.Object.DontDestroyOnLoad(gameObject);
        // -1 is SleepTimeout.NeverSleep, so the screen stays on.
        UnityEngine.Screen.sleepTimeout = -1;

        SetSystemQuality();
        GamePlatform.GetInstance().EnableLockScreen(false);
        StartCoroutine(StartUpImpl());
    }

    IEnumerator StartUpImpl()
    {
        Shader.SetGlobalInt("_IsPositiveRimLight", -1);

        yield return 1; // 第1帧刷新画面

        yield return LanguageManager.GetInstance().Init(); // 初始化多语言支持

        // 等待SDK初始化成功
        while (!GamePlatform.GetInstance().IsInitSDK())
        {
            yield return 1;
        }
        StatManager.GetInstance().OnSDKEvent("sdk_init_end");

        EnterLoadScene();

        // Polls once per frame until the asynchronous scene load reports done.
        while (loadValue_ == null || !loadValue_.isDone)
        {
            yield return 1;
        }
        
        // The post hooks run in unload-then-load order, mirroring the pre hooks in EnterLoadScene.
        curScene_.OnPostUnLoad();

        nextScene_.OnPostLoad(curScene_);
			
		HTSceneManager.GetInstance().LoadFinished();
		        
		// Destroy takes effect at the end of the frame, so the lines below still run.
		Destroy(gameObject);

        // 卸载其它场景的资原，目的释放内存
        ApplicationManager.GetInstance().UnloadUnusedAssets();

        Debug.Log ("[SystemStartup] Destroy Startup Scene");
    }

    void EnterLoadScene()
    {
        nextScene_ = new LoadScene();
        nextScene_.Init();
        // The next scene is registered as waiting and its load is started before the current scene
        // is read and its pre hooks run.
        HTSceneManager.GetInstance().SetWaitScene(nextScene_);
        loadValue_ = Application.LoadLevelAsync(nextScene_.GetName());
        curScene_ = HTSceneManager.GetInstance().GetCurrentScene();
        curScene_.OnPreUnLoad(nextScene_);
        nextScene_.OnPreLoad();
    }


    // 设置平台相关的画质
    void SetSystemQuality()
    {
        Application.targetFrameRate = 60;
    }
}
